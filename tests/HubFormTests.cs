/*
 * Starts the whole app through AppRun and checks HubForm: the service process it launches, the
 * states and German labels for a free, foreign-held or blocked port and for missing files, its
 * tray handling, and the update offer. SetUp selects German and points BRIVILIA_UPDATE_SOURCE at a
 * fresh temporary directory, which Offer fills before the app starts. TearDown closes leftover
 * windows and waits until no startdienst.cjs process remains, so the next test finds the port
 * free.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Forms;
using NUnit.Framework;

namespace BriviLia.Tests
{
    /// <summary>
    /// The window's jobs against the stand-ins beside the test exe: stubs/node.exe and
    /// stubs/startdienst.cjs, and stubs/BriviLia-Setup.sh in an update source of each test's own.
    /// </summary>
    public class HubFormTests
    {
        static readonly string[] De = Texts.All["de"];
        string source;

        [SetUp]
        public void SetUp()
        {
            File.WriteAllText(Path.Combine(Program.Dir, "sprache.txt"), "de");
            source = Path.Combine(Path.GetTempPath(), "brivilia-source-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(source);
            // The app runs on a thread of this same process, so it reads this variable.
            Environment.SetEnvironmentVariable("BRIVILIA_UPDATE_SOURCE", source);
        }

        [TearDown]
        public void TearDown()
        {
            // ToArray takes a snapshot because closing a form removes it from OpenForms, and each
            // Close runs on the form's own thread through Invoke.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.IsHandleCreated).ToArray()) f.Invoke(new Action(f.Close));
            Process.Start("pkill", "-f startdienst.cjs").WaitForExit();
            // pgrep exits with 0 while any match exists, so this waits until every matching
            // process is gone.
            AppRun.Until(() => { var left = Process.Start("pgrep", "-f startdienst.cjs"); left.WaitForExit(); return left.ExitCode != 0; });
            Directory.Delete(source, true);
        }

        void Offer(string version, bool rightSum)
        {
            string setup = Path.Combine(Program.Dir, "BriviLia-Setup.sh");
            File.Copy(setup, Path.Combine(source, "setup.sh"));
            string sum;
            // BitConverter gives pairs like AB-CD, and removing the dashes leaves upper-case hex
            // such as ABCD.
            using (var sha = SHA256.Create()) sum = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(setup))).Replace("-", "");
            // When rightSum is false, the first two hex digits become 00 and the rest of the real
            // hash is kept.
            File.WriteAllText(Path.Combine(source, "manifest.json"), "{\"version\":\"" + version + "\",\"file\":\"setup.sh\",\"sha256\":\"" + (rightSum ? sum : "00" + sum.Substring(2)) + "\"}");
        }

        static AppRun Running(params string[] args)
        {
            var app = new AppRun(args).Window<HubForm>();
            AppRun.Until(() => app.State == State.Running);
            return app;
        }

        [Test]
        public void StartRunsTheServiceAndOpensTheHubOnlyForAPlainStart()
        {
            var app = Running();
            Assert.AreEqual(De[Texts.Running], app.Label("status"));
            var service = app.Field<Process>("service");
            Assert.IsTrue(app.Field<bool>("openedHub"));
            // Closing the window of a plain start ends Main with 0 and ends the service process
            // with it.
            app.Do(app.Form.Close);
            Assert.AreEqual(0, app.Exit());
            Assert.IsTrue(service.HasExited);

            // Neither an --updated start nor a protocol start may open the hub, and the quit
            // button ends these runs with 0.
            foreach (var args in new[] { new[] { "--updated" }, new[] { "--protocol", "torrizo://start" } })
            {
                app = Running(args);
                Assert.IsFalse(app.Field<bool>("openedHub"));
                app.Do(() => app.Field<Button>("quit").PerformClick());
                Assert.AreEqual(0, app.Exit());
            }
        }

        [Test]
        public void AnotherTorrizoServiceOnThePortIsUsed()
        {
            // A separate node process runs the service script before the app starts, so the port
            // is already serving it.
            var other = Process.Start(new ProcessStartInfo("node", "\"" + Path.Combine(Program.Dir, "startdienst.cjs") + "\"") { UseShellExecute = false });
            try
            {
                // Calls HubForm's private static Alive until it returns true, so the app starts
                // only after the other service answers.
                AppRun.Until(() => (bool)typeof(HubForm).GetMethod("Alive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null));
                var app = new AppRun().Window<HubForm>();
                AppRun.Until(() => app.State == State.External);
                // The app's own service process must have ended with exit code 1 here.
                Assert.AreEqual(1, app.Field<Process>("service").ExitCode);
                Assert.AreEqual(De[Texts.Foreign], app.Label("hint"));
            }
            finally { other.Kill(); }
        }

        [Test]
        public void PortTakenByAnotherProgramAsksForRestart()
        {
            // A plain TcpListener holds Program.Port on loopback, so the port is taken by
            // something other than the service.
            var listener = new TcpListener(IPAddress.Loopback, Program.Port);
            listener.Start();
            var app = new AppRun().Window<HubForm>();
            AppRun.Until(() => app.State == State.PortBusy);
            Assert.AreEqual(De[Texts.Stopped], app.Label("status"));
            Assert.AreEqual(De[Texts.PortBusy], app.Label("hint"));
            Assert.IsTrue(app.On(() => app.Field<Button>("restart").Visible && !app.Field<Button>("toTray").Visible));
            // Freeing the port before the click lets the restart reach Running and hide the
            // restart button again.
            listener.Stop();
            app.Do(() => app.Field<Button>("restart").PerformClick());
            AppRun.Until(() => app.State == State.Running);
            Assert.IsFalse(app.On(() => app.Field<Button>("restart").Visible));
        }

        [Test]
        public void ServiceEndingShowsStoppedWithRestart()
        {
            var app = Running();
            // Kill is called from the test thread, and the window then has to move to Stopped.
            app.Field<Process>("service").Kill();
            AppRun.Until(() => app.State == State.Stopped);
            Assert.AreEqual(De[Texts.Stopped], app.Label("status"));
            Assert.IsTrue(app.On(() => app.Field<Button>("restart").Visible));
        }

        [Test]
        public void MissingServiceFilesShowMissing()
        {
            string node = Path.Combine(Program.Dir, "node.exe");
            // node.exe is renamed so the service cannot start, and the finally puts it back for
            // later tests.
            File.Move(node, node + ".away");
            try
            {
                var app = new AppRun().Window<HubForm>();
                // Checked without waiting, so the state must already be Missing once the window
                // has a handle.
                Assert.AreEqual(State.Missing, app.State);
                Assert.AreEqual(De[Texts.Missing], app.Label("hint"));
            }
            finally { File.Move(node + ".away", node); }
        }

        [Test]
        public void HidesToTheTrayAndComesBackFromIt()
        {
            var app = Running("--updated");
            var tray = app.Field<NotifyIcon>("tray");
            int balloons = 0;
            app.Do(() => tray.BalloonTipShown += (s, e) => balloons++);
            var toTray = app.Field<Button>("toTray");
            app.Do(toTray.PerformClick);
            Assert.IsFalse(app.On(() => app.Form.Visible));
            // The first menu item shows the window again, and later the fourth item ends the app.
            app.Do(() => tray.ContextMenuStrip.Items[0].PerformClick());
            Assert.IsTrue(app.On(() => app.Form.Visible));
            app.Do(toTray.PerformClick);
            // OnDoubleClick is protected, so reflection is used to raise the tray's double-click.
            app.Do(() => typeof(NotifyIcon).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tray, new object[] { EventArgs.Empty }));
            Assert.IsTrue(app.On(() => app.Form.Visible));
            // Minimising needs the window manager that the test command starts.
            app.Do(() => app.Form.WindowState = FormWindowState.Minimized);
            // The window hides some time after being minimised, so this polls instead of asserting
            // at once.
            AppRun.Until(() => !app.On(() => app.Form.Visible));
            // Exactly one balloon is expected across the two button hides and the minimise
            // together.
            Assert.AreEqual(1, balloons);
            var service = app.Field<Process>("service");
            app.Do(() => tray.ContextMenuStrip.Items[3].PerformClick());
            Assert.AreEqual(0, app.Exit());
            Assert.IsTrue(service.HasExited);
        }

        [Test]
        public void UpdateDownloadsAndStartsTheInstaller()
        {
            Offer("1.5.0", true);
            var app = Running("--updated");
            // The panel appears some time after Running is reached, so this polls for it.
            AppRun.Until(() => app.On(() => app.Field<Panel>("updatePanel").Visible));
            Assert.AreEqual(string.Format(De[Texts.UpdateAvailable], "1.5.0"), app.Label("updateLabel"));
            Assert.AreEqual(592, app.On(() => app.Form.ClientSize.Height));
            string args = Path.Combine(Program.Dir, "installer-args.txt");
            File.Delete(args);
            app.Do(() => app.Field<Button>("updateButton").PerformClick());
            Assert.AreEqual(0, app.Exit());
            // Main has already returned 0, and the installer it started writes this file on its
            // own schedule.
            AppRun.Until(() => File.Exists(args));
            // The stand-in would start the app again once this test process ends.
            Process.Start("pkill", "-f BriviLia-Setup-1.5.0.exe").WaitForExit();
            // The installer must have received exactly these arguments, ending with the program's
            // own folder.
            Assert.AreEqual("/S /LANG=1031 /AFGRESTART /D=" + Program.Dir, File.ReadAllText(args).Trim());
        }

        [Test]
        public void UpdateWithABadChecksumFails()
        {
            Offer("1.5.0", false);
            var app = Running("--updated");
            AppRun.Until(() => app.On(() => app.Field<Panel>("updatePanel").Visible));
            app.Do(() => app.Field<Button>("updateButton").PerformClick());
            // The failure text has CHECKSUM in its placeholder, and the test waits until the label
            // shows it.
            AppRun.Until(() => app.Label("updateLabel") == string.Format(De[Texts.UpdateFailed], "CHECKSUM"));
            Assert.IsTrue(app.On(() => app.Field<Button>("updateButton").Enabled));
        }
    }
}
