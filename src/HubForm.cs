/*
 * Runs a small window and tray icon that start a bundled Node service from the program folder,
 * watch whether it answers on a loopback port, and offer an in-app update. The constructor builds
 * the controls, starts the service and a 1.5 second timer. Each tick, and each exit of the service
 * process, calls CheckHealth, which probes the port off the UI thread and hands the result to
 * Apply, which maps it to a State through SetState. When the service started here is alive and six
 * hours have passed, CheckUpdate asks it for a newer version, ShowUpdate reveals the update panel,
 * and UpdateNow downloads and launches the setup, then quits. Worker threads hand results back
 * only through BeginInvoke, so fields such as state, service and updateBusy are changed on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace BriviLia
{
    /// <summary>
    /// Owns the service process for its whole life: closing the form, the tray menu and a finished
    /// update download all end in Quit, which kills the service.
    /// </summary>
    class HubForm : Form
    {
        static readonly Color Back = Color.FromArgb(14, 14, 14);
        static readonly Color Panel = Color.FromArgb(26, 26, 26);
        static readonly Color Gold = Color.FromArgb(245, 196, 0);
        static readonly Color Muted = Color.FromArgb(176, 176, 176);
        /// <summary>
        /// Minimum gap between update checks. lastUpdateCheck starts at DateTime.MinValue, so the
        /// first healthy probe of the service started here checks at once.
        /// </summary>
        static readonly TimeSpan UpdateInterval = TimeSpan.FromHours(6);

        /// <summary>
        /// Used only in OnHandleCreated for the dark title bar; a nonzero return is an HRESULT
        /// failure, which triggers the fallback attribute.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("dwmapi.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int value, int size);

        readonly string mode;
        /// <summary>
        /// Localized strings indexed by the Texts constants; every visible label, button and
        /// balloon text is read from here.
        /// </summary>
        readonly string[] t;
        readonly Label dot, status, hint;
        readonly Button openHub, toTray, restart, quit;
        readonly NotifyIcon tray;
        readonly System.Windows.Forms.Timer timer;
        /// <summary>
        /// Named event shared with later starts of the program through Program.ShowEventName.
        /// </summary>
        readonly EventWaitHandle showEvent;
        Process service;
        State state;
        /// <summary>
        /// Either 0 or 1, swapped with Interlocked so at most one health probe is in flight; it is
        /// cleared on the UI thread right before the result is applied.
        /// </summary>
        int checking;
        /// <summary>
        /// openedHub limits the automatic browser launch to once per run, trayInfoShown does the
        /// same for the tray balloon, and quitting makes Quit and the checks ignore later calls.
        /// </summary>
        bool openedHub, trayInfoShown, quitting;
        DateTime startedAt;
        /// <summary>
        /// 64 hex characters made once per run; passed to the service through its environment and
        /// sent back in the header of every AppUpdate request.
        /// </summary>
        readonly string appToken;
        readonly Panel updatePanel;
        readonly Label updateLabel;
        readonly Button updateButton;
        readonly LinkLabel footer;
        DateTime lastUpdateCheck = DateTime.MinValue;
        /// <summary>
        /// Same one-in-flight guard as checking, for update checks.
        /// </summary>
        int updateChecking;
        /// <summary>
        /// True from the click on the update button until the download or the installer launch
        /// fails; while set, no new check runs and ShowUpdate does nothing.
        /// </summary>
        bool updateBusy;

        public HubForm(string mode, string[] t)
        {
            this.mode = mode;
            this.t = t;
            appToken = NewToken();
            Text = "BriviLia";
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96, 96);
            // Layout is fixed in 96 DPI units and scaled by AutoScaleMode.Dpi; ShowUpdate grows
            // the height to 592 to make room for the update panel.
            ClientSize = new Size(460, 534);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Back;
            ForeColor = Color.White;
            Font = UiFont(9.5f, FontStyle.Regular);
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

            AddImage("waschbaer.png", new Rectangle(166, 18, 128, 128));
            AddImage("wortmarke.png", new Rectangle(30, 152, 400, 80));
            Controls.Add(new Label { BackColor = Gold, Bounds = new Rectangle(30, 244, 400, 2) });

            dot = new Label
            {
                Text = "●",
                Font = UiFont(13, FontStyle.Bold),
                Bounds = new Rectangle(28, 260, 26, 40),
                ForeColor = Gold,
                TextAlign = ContentAlignment.MiddleCenter
            };
            status = new Label
            {
                Font = UiFont(11, FontStyle.Bold),
                Bounds = new Rectangle(56, 256, 376, 48),
                TextAlign = ContentAlignment.MiddleLeft
            };
            hint = new Label
            {
                ForeColor = Muted,
                Bounds = new Rectangle(30, 308, 400, 74)
            };
            Controls.Add(dot);
            Controls.Add(status);
            Controls.Add(hint);

            // restart and toTray share one rectangle; SetState makes exactly one of them visible.
            openHub = MakeButton(t[Texts.OpenHub], new Rectangle(30, 388, 400, 46), true);
            toTray = MakeButton(t[Texts.ToTray], new Rectangle(30, 442, 196, 46), false);
            restart = MakeButton(t[Texts.Restart], new Rectangle(30, 442, 196, 46), false);
            quit = MakeButton(t[Texts.Quit], new Rectangle(234, 442, 196, 46), false);
            restart.Visible = false;

            openHub.Click += (s, e) => OpenUrl("https://hub.example/manager");
            toTray.Click += (s, e) => HideToTray();
            restart.Click += (s, e) => StartService();
            quit.Click += (s, e) => Quit();

            footer = new LinkLabel
            {
                Text = "hub.example  ·  BriviLia 1.4.0",
                Bounds = new Rectangle(30, 502, 400, 22),
                TextAlign = ContentAlignment.MiddleCenter,
                LinkColor = Muted,
                ActiveLinkColor = Gold,
                VisitedLinkColor = Muted,
                LinkBehavior = LinkBehavior.HoverUnderline
            };
            footer.LinkClicked += (s, e) => OpenUrl("https://hub.example");
            Controls.Add(footer);

            // Hidden until ShowUpdate has a version to offer.
            updatePanel = new Panel
            {
                Bounds = new Rectangle(30, 498, 400, 54),
                BackColor = Color.FromArgb(40, 34, 6),
                Visible = false
            };
            updateLabel = new Label
            {
                Bounds = new Rectangle(10, 0, 236, 54),
                ForeColor = Gold,
                Font = UiFont(9.5f, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleLeft
            };
            updateButton = new Button
            {
                Bounds = new Rectangle(252, 7, 140, 40),
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                UseVisualStyleBackColor = false,
                BackColor = Gold,
                ForeColor = Color.Black,
                Text = t[Texts.UpdateNow]
            };
            updateButton.Font = UiFont(9, FontStyle.Bold);
            updateButton.AccessibleName = updateButton.Text;
            updateButton.AccessibleRole = AccessibleRole.PushButton;
            updateButton.FlatAppearance.BorderSize = 0;
            updateButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 214, 51);
            updateButton.Click += (s, e) => UpdateNow();
            updatePanel.Controls.Add(updateLabel);
            updatePanel.Controls.Add(updateButton);
            Controls.Add(updatePanel);

            var menu = new ContextMenuStrip();
            menu.Items.Add(t[Texts.Show], null, (s, e) => ShowFromTray());
            menu.Items.Add(t[Texts.OpenHub], null, (s, e) => OpenUrl("https://hub.example/manager"));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(t[Texts.Quit], null, (s, e) => Quit());

            tray = new NotifyIcon
            {
                Icon = Icon,
                Text = "BriviLia",
                ContextMenuStrip = menu,
                Visible = true
            };
            tray.DoubleClick += (s, e) => ShowFromTray();

            // A second start (Desktop icon while the app runs) passes "show" and
            // gets the open window back.
            showEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Program.ShowEventName);
            // Blocks on the named event; with AutoReset each Set wakes one wait and resets, so
            // each second start shows the window once. BeginInvoke throws once the form handle is
            // gone, which ends the loop, and IsBackground keeps the thread from holding the
            // process open.
            var listener = new Thread(() =>
            {
                while (true)
                {
                    showEvent.WaitOne();
                    try { BeginInvoke(new MethodInvoker(ShowFromTray)); } catch { break; }
                }
            });
            listener.IsBackground = true;
            listener.Start();

            // Polls every 1.5 s, the same span as the probe timeout in Alive.
            timer = new System.Windows.Forms.Timer { Interval = 1500 };
            timer.Tick += (s, e) => CheckHealth();

            // Minimizing hides the window to the tray instead of the taskbar.
            Resize += (s, e) => { if (WindowState == FormWindowState.Minimized) HideToTray(); };
            // Closing the window ends the whole app together with the service, unlike the tray
            // button.
            FormClosing += (s, e) => Quit();

            // Fills the labels before StartService, which may still switch to Missing.
            SetState(State.Starting);
            StartService();
            timer.Start();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Dark title bar; older Windows 10 builds know the attribute as 19.
            try
            {
                int on = 1;
                if (DwmSetWindowAttribute(Handle, 20, ref on, 4) != 0)
                {
                    DwmSetWindowAttribute(Handle, 19, ref on, 4);
                }
            }
            catch { }
        }

        // Bahnschrift is the house typeface; where it is missing, Segoe UI
        // takes its place.
        static Font UiFont(float size, FontStyle style)
        {
            // When the requested family is not installed, GDI+ substitutes another one, so the
            // test font's Name tells whether Bahnschrift exists.
            using (var test = new Font("Bahnschrift", size, style))
            {
                if (test.Name == "Bahnschrift") return new Font("Bahnschrift", size, style);
            }
            return new Font("Segoe UI", size, style);
        }

        void AddImage(string file, Rectangle bounds)
        {
            // A missing image file leaves its area empty without error.
            string path = Path.Combine(Program.Dir, file);
            if (!File.Exists(path)) return;
            try
            {
                Image image;
                using (var fs = File.OpenRead(path))
                {
                    // Copies into a new Bitmap because an image made by Image.FromStream needs its
                    // stream open for its whole life; the copy lets the file be closed.
                    image = new Bitmap(Image.FromStream(fs));
                }
                Controls.Add(new PictureBox
                {
                    Image = image,
                    SizeMode = PictureBoxSizeMode.Zoom,
                    Bounds = bounds,
                    BackColor = Color.Transparent
                });
            }
            catch { }
        }

        /// <summary>
        /// Primary buttons are large, gold-filled and borderless; the others are dark with a 1 px
        /// gold border. The button is added to the form here.
        /// </summary>
        Button MakeButton(string text, Rectangle bounds, bool primary)
        {
            var b = new Button
            {
                Text = text,
                Bounds = bounds,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                UseVisualStyleBackColor = false,
                AccessibleName = text,
                AccessibleRole = AccessibleRole.PushButton
            };
            b.Font = UiFont(primary ? 11.5f : 9f, FontStyle.Bold);
            b.BackColor = primary ? Gold : Panel;
            b.ForeColor = primary ? Color.Black : Color.White;
            b.FlatAppearance.BorderColor = Gold;
            b.FlatAppearance.BorderSize = primary ? 0 : 1;
            b.FlatAppearance.MouseOverBackColor = primary ? Color.FromArgb(255, 214, 51) : Color.FromArgb(44, 40, 20);
            Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Needs node.exe and startdienst.cjs in Program.Dir; without them the state becomes
        /// Missing and nothing is started.
        /// </summary>
        void StartService()
        {
            string node = Path.Combine(Program.Dir, "node.exe");
            string entry = Path.Combine(Program.Dir, "startdienst.cjs");
            if (!File.Exists(node) || !File.Exists(entry))
            {
                SetState(State.Missing);
                return;
            }
            // A service that still runs but no longer answers is ended first.
            if (service != null && !service.HasExited)
            {
                try
                {
                    service.Kill();
                    service.WaitForExit(3000);
                }
                catch { }
            }
            SetState(State.Starting);
            startedAt = DateTime.UtcNow;
            // The entry path is quoted so a folder name with spaces stays one argument.
            var psi = new ProcessStartInfo(node, "\"" + entry + "\"")
            {
                WorkingDirectory = Program.Dir,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            // The service accepts updater control requests only with this
            // per-run token. The value lives in the process environment, not
            // in a file the manager could read.
            psi.EnvironmentVariables["BRIVILIA_APP_TOKEN"] = appToken;
            try
            {
                var p = new Process { StartInfo = psi, EnableRaisingEvents = true };
                // Both redirected streams are read and discarded; reading keeps full pipe buffers
                // from blocking the service.
                p.OutputDataReceived += (s, e) => { };
                p.ErrorDataReceived += (s, e) => { };
                // Exited is raised on a pool thread; marshalling CheckHealth to the UI thread
                // shows a crash at once instead of on the next tick.
                p.Exited += (s, e) =>
                {
                    try { BeginInvoke(new MethodInvoker(CheckHealth)); } catch { }
                };
                p.Start();
                Job.Attach(p);
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // Stored only after Start succeeded; a failed start goes to Missing.
                service = p;
            }
            catch
            {
                SetState(State.Missing);
            }
        }

        /// <summary>
        /// In the Missing state no probe runs and the restart button stays hidden, so that state
        /// stays until the program starts again.
        /// </summary>
        void CheckHealth()
        {
            if (quitting) return;
            if (state == State.Missing) return;
            // Exchange returns the old value; 1 means a probe is already running, so this call is
            // dropped.
            if (Interlocked.Exchange(ref checking, 1) == 1) return;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Blocks up to the 1.5 s timeouts, which is why it runs on the thread pool.
                bool ok = Alive();
                // BeginInvoke throws once the form is disposed; the flag is cleared in that case
                // too.
                try
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Interlocked.Exchange(ref checking, 0);
                        Apply(ok);
                    }));
                }
                catch { Interlocked.Exchange(ref checking, 0); }
            });
        }

        /// <summary>
        /// True only for status 200 with the expected marker text in the body; refusals, timeouts
        /// and other status codes, which GetResponse throws as WebException, all give false.
        /// </summary>
        static bool Alive()
        {
            try
            {
                // The health check on 127.0.0.1 is loopback and never uses a
                // proxy.
                var req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:18765/");
                req.Proxy = null;
                req.Timeout = 1500;
                req.ReadWriteTimeout = 1500;
                using (var resp = (HttpWebResponse)req.GetResponse())
                {
                    using (var sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    {
                        return resp.StatusCode == HttpStatusCode.OK && sr.ReadToEnd().Contains("TORRIZO");
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// exited is true when no process was started here or it has ended. A live port with exited
        /// means another process answers on it (External). Example: the service started 25 s ago,
        /// still runs, probe fails, so Stopped; at 10 s it stays Starting.
        /// </summary>
        void Apply(bool alive)
        {
            if (quitting) return;
            bool exited = service == null || service.HasExited;
            if (alive) SetState(exited ? State.External : State.Running);
            // Only the service started here holds appToken, so updates are checked only against
            // it; the return skips the failure branches, which cannot apply while alive.
            if (alive && !exited && !updateBusy && DateTime.UtcNow - lastUpdateCheck > UpdateInterval)
            {
                // Only on the service that was started here.
                CheckUpdate();
                return;
            }
            if (alive) return;
            if (!exited)
            {
                // A running process gets 20 seconds to start answering before it counts as
                // stopped.
                if ((DateTime.UtcNow - startedAt).TotalSeconds > 20) SetState(State.Stopped);
                return;
            }
            // ExitCode is readable here because the process has exited; exit code 1 is shown as a
            // busy port.
            SetState(service != null && service.ExitCode == 1 ? State.PortBusy : State.Stopped);
        }

        /// <summary>
        /// The initial values of c, st and hintText serve State.Starting.
        /// </summary>
        void SetState(State s)
        {
            state = s;
            Color c = Gold;
            string st = t[Texts.Starting];
            string hintText = t[Texts.Hint];
            switch (s)
            {
                case State.Running:
                    c = Color.FromArgb(76, 217, 100);
                    st = t[Texts.Running];
                    break;
                case State.External:
                    c = Color.FromArgb(76, 217, 100);
                    st = t[Texts.Running];
                    hintText = t[Texts.Foreign];
                    break;
                case State.PortBusy:
                    c = Color.FromArgb(255, 69, 58);
                    st = t[Texts.Stopped];
                    hintText = t[Texts.PortBusy];
                    break;
                case State.Stopped:
                    c = Color.FromArgb(255, 69, 58);
                    st = t[Texts.Stopped];
                    break;
                case State.Missing:
                    c = Color.FromArgb(255, 69, 58);
                    st = t[Texts.Stopped];
                    hintText = t[Texts.Missing];
                    break;
            }
            dot.ForeColor = c;
            status.Text = st;
            hint.Text = hintText;
            // Restart is offered only in PortBusy and Stopped; Missing cannot be fixed by starting
            // again.
            bool canRestart = s == State.PortBusy || s == State.Stopped;
            restart.Visible = canRestart;
            toTray.Visible = !canRestart;
            // NotifyIcon.Text rejects more than 63 characters on .NET Framework, so longer status
            // text is cut.
            tray.Text = st.Length > 63 ? st.Substring(0, 63) : st;
            // In "start" mode the browser opens once, at the first state that reports the service
            // running.
            if ((s == State.Running || s == State.External) && mode == "start" && !openedHub)
            {
                openedHub = true;
                OpenUrl("https://hub.example/manager");
            }
        }

        /// <summary>
        /// 32 bytes from the cryptographic generator become 64 lowercase hex characters; a byte
        /// 0x0A, for example, is written as "0a".
        /// </summary>
        static string NewToken()
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(bytes);
            var sb = new StringBuilder(64);
            foreach (var b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Sends a GET to the loopback service with the action and the per-run token and returns
        /// the reply's JSON object. It throws when no reply arrives at all or the body is not valid
        /// JSON.
        /// </summary>
        Dictionary<string, object> AppUpdate(string action, int timeoutMs)
        {
            var req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:18765/app-update?action=" + action);
            req.Proxy = null;
            req.Timeout = timeoutMs;
            req.ReadWriteTimeout = timeoutMs;
            req.Headers["X-TORRIZO-App"] = appToken;
            HttpWebResponse resp;
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException ex)
            {
                // An error reply still carries the JSON envelope.
                resp = ex.Response as HttpWebResponse;
                // No reply at all (refused connection, timeout) goes up to the caller, which
                // treats it as failure.
                if (resp == null) throw;
            }
            using (resp)
            using (var sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(sr.ReadToEnd());
            }
        }

        /// <summary>
        /// A missing key or null value gives "". JSON booleans arrive as bool and Convert.ToString
        /// makes them "True" or "False", which is why callers compare with "True".
        /// </summary>
        static string Str(Dictionary<string, object> d, string k)
        {
            object o;
            if (d == null || !d.TryGetValue(k, out o) || o == null) return "";
            return Convert.ToString(o);
        }

        void CheckUpdate()
        {
            if (Interlocked.Exchange(ref updateChecking, 1) == 1) return;
            // Set before the request, so a failed check also waits the full six hours.
            lastUpdateCheck = DateTime.UtcNow;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                string version = null;
                try
                {
                    var r = AppUpdate("check", 30000);
                    // Accepts only three numeric parts of up to three digits: "1.5.0" passes,
                    // "1.5" or "1.5.0-beta" does not.
                    if (Str(r, "available") == "True" && Regex.IsMatch(Str(r, "version"), @"^\d{1,3}\.\d{1,3}\.\d{1,3}$")) version = Str(r, "version");
                }
                catch { }
                try
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        Interlocked.Exchange(ref updateChecking, 0);
                        if (version != null) ShowUpdate(version);
                    }));
                }
                catch { Interlocked.Exchange(ref updateChecking, 0); }
            });
        }

        void ShowUpdate(string version)
        {
            if (quitting || updateBusy) return;
            // Re-checks every six hours call this again; announce is true only the first time the
            // panel appears.
            bool announce = !updatePanel.Visible;
            updateLabel.Text = string.Format(t[Texts.UpdateAvailable], version);
            updateButton.Visible = true;
            updateButton.Enabled = true;
            updatePanel.Visible = true;
            // The window grows by 58 px and the footer moves below the panel, which would
            // otherwise cover it.
            ClientSize = new Size(460, 592);
            footer.Top = 560;
            // Once - the 6 h re-check would otherwise remind in the tray again.
            if (announce && !Visible) tray.ShowBalloonTip(6000, "BriviLia", updateLabel.Text, ToolTipIcon.Info);
        }

        /// <summary>
        /// Two parallel arrays with matching indexes: "fr" is found at index 2 and gives "1036"; an
        /// unknown code gives "1033".
        /// </summary>
        static string Lcid(string lang)
        {
            var codes = new string[]{"de","en","fr","pl","nl","es","it","pt-BR","pt-PT","ru","uk","tr","cs","ro","zh-CN","ja"};
            var lcid = new string[]{"1031","1033","1036","1045","1043","1034","1040","1046","2070","1049","1058","1055","1029","1048","2052","1041"};
            int i = Array.IndexOf(codes, lang);
            return i >= 0 ? lcid[i] : "1033";
        }

        void UpdateNow()
        {
            if (updateBusy) return;
            updateBusy = true;
            updateButton.Enabled = false;
            updateLabel.Text = t[Texts.UpdateLoading];
            ThreadPool.QueueUserWorkItem(_ =>
            {
                string file = null;
                string code = "ERROR";
                try
                {
                    // 900000 ms allows up to 15 minutes for the download.
                    var r = AppUpdate("download", 900000);
                    string path = Str(r, "file");
                    // The trailing separator keeps a sibling folder such as UPDATE2 from passing
                    // the prefix test.
                    string root = Path.GetFullPath(Path.Combine(Program.Dir, "UPDATE")) + Path.DirectorySeparatorChar;
                    // The path counts only after resolving to a full path inside UPDATE, with a
                    // setup name of three version parts, and when the file exists; a path like
                    // "..\x.exe" resolves outside root and is rejected. Otherwise the server's
                    // code replaces "ERROR" when given.
                    if (Str(r, "ok") == "True" && path.Length > 0 && Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase) && Regex.IsMatch(Path.GetFileName(path), @"^BriviLia-Setup-\d{1,3}\.\d{1,3}\.\d{1,3}\.exe$") && File.Exists(path)) file = Path.GetFullPath(path);
                    else if (Str(r, "code").Length > 0) code = Str(r, "code");
                }
                catch { code = "NETWORK"; }
                try
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        // code is "ERROR", the server's code, or "NETWORK" when AppUpdate threw;
                        // the user can press the button again.
                        if (file == null)
                        {
                            updateBusy = false;
                            updateButton.Enabled = true;
                            updateLabel.Text = string.Format(t[Texts.UpdateFailed], code);
                            return;
                        }
                        updateLabel.Text = t[Texts.UpdateInstalling];
                        updateButton.Visible = false;
                        try
                        {
                            // The installer gets the LCID of the current language and Program.Dir
                            // on its command line.
                            Process.Start(new ProcessStartInfo(file, "/S /LANG=" + Lcid(Program.Language()) + " /AFGRESTART /D=" + Program.Dir) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(file) });
                        }
                        catch
                        {
                            updateBusy = false;
                            updateButton.Visible = true;
                            updateButton.Enabled = true;
                            updateLabel.Text = string.Format(t[Texts.UpdateFailed], "START");
                            return;
                        }
                        // A fresh start of this gui, without its running processes:
                        // a process must never overwrite its own executable.
                        var later = new System.Windows.Forms.Timer { Interval = 1500 };
                        later.Tick += (s, e) => { later.Stop(); Quit(); };
                        later.Start();
                    }));
                }
                catch { }
            });
        }

        /// <summary>
        /// Shell execution opens the URL with the default handler; a failure is ignored.
        /// </summary>
        static void OpenUrl(string url)
        {
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); } catch { }
        }

        void HideToTray()
        {
            Hide();
            // The balloon explaining the tray appears only on the first hide per run.
            if (!trayInfoShown)
            {
                trayInfoShown = true;
                tray.ShowBalloonTip(4000, "BriviLia", t[Texts.TrayInfo], ToolTipIcon.Info);
            }
        }

        void ShowFromTray()
        {
            Show();
            // Restores a minimized window, since Show alone leaves it minimized.
            if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
            Activate();
        }

        /// <summary>
        /// Application.Exit raises FormClosing, which calls Quit again; the quitting flag turns
        /// that second call into a no-op.
        /// </summary>
        void Quit()
        {
            if (quitting) return;
            quitting = true;
            timer.Stop();
            // The service must not outlive the app.
            try
            {
                if (service != null && !service.HasExited)
                {
                    service.Kill();
                    service.WaitForExit(3000);
                }
            }
            catch { }
            // Disposing the icon removes it from the notification area at once instead of leaving
            // it there after exit.
            tray.Visible = false;
            tray.Dispose();
            Application.Exit();
        }
    }
}
