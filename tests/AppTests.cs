/*
 * Calls Program's entry points in-process to check the self-test output, the warning and exit code
 * for a rejected protocol link, and reading the language from sprache.txt in Program.Dir.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace BriviLia.Tests
{
    public class AppTests
    {
        static readonly string Sprache = Path.Combine(Program.Dir, "sprache.txt");

        [Test]
        public void SelfTestPrintsTheStartModes()
        {
            var output = new StringWriter();
            var stdout = Console.Out;
            // Output is captured by swapping Console.Out, and the finally puts it back even when
            // Main throws.
            Console.SetOut(output);
            try
            {
                var main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                Assert.AreEqual(0, main.Invoke(null, new object[] { new[] { "--selftest" } }));
            }
            finally { Console.SetOut(stdout); }
            Assert.AreEqual("start\nprotocol-start\nprotocol-start\nprotocol-start\ninvalid\ninvalid\ninvalid\ninvalid\nupdated\nlanguages=16\n", output.ToString());
        }

        [Test]
        public void InvalidStartWarnsAndExitsWith2()
        {
            File.WriteAllText(Sprache, "de");
            // Window<Form> takes whichever form gets a handle first, here the warning.
            var app = new AppRun("--protocol", "torrizo://install?url=x").Window<Form>();
            var box = app.Form;
            // Passes if any private field of the warning form holds the German invalid-start text.
            Assert.IsTrue(box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Any(f => Equals(f.GetValue(box), Texts.All["de"][Texts.Invalid])));
            app.Do(box.Close);
            Assert.AreEqual(2, app.Exit());
        }

        [Test]
        public void LanguageComesFromSpracheTxtElseEnglish()
        {
            // The trailing CRLF is ignored.
            File.WriteAllText(Sprache, "pt-BR\r\n");
            Assert.AreEqual("pt-BR", Program.Language());
            // Case matters: lower-case pt-br is not accepted and falls back to en, as a missing
            // file does.
            File.WriteAllText(Sprache, "pt-br");
            Assert.AreEqual("en", Program.Language());
            File.Delete(Sprache);
            Assert.AreEqual("en", Program.Language());
        }
    }
}
