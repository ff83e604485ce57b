/*
 * Runs Program.Main on a background STA thread inside the test process and gives a test access to
 * its window. Window finds the form, and On, Do, Field, State and Label then run through
 * Form.Invoke on the app's thread. Exit joins the thread to get Main's return value. Window must
 * be called before any of the Form-based calls.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace BriviLia.Tests
{
    /// <summary>One start of Program.Main on its own STA thread, as a user's start runs it.</summary>
    sealed class AppRun
    {
        static readonly MethodInfo Main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        readonly Thread thread;
        int exit = -1;
        public Form Form;

        public AppRun(params string[] args)
        {
            // Main's boxed int is unboxed into exit, so exit stays -1 until Main returns.
            thread = new Thread(() => exit = (int)Main.Invoke(null, new object[] { args }));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Checks done every 100 ms and fails with the caller's line number once the time is up,
        /// which is about 200 checks with the default 20 seconds.
        /// </summary>
        public static void Until(Func<bool> done, int seconds = 20, [CallerLineNumber] int line = 0)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > end) Assert.Fail("timed out, line " + line);
                Thread.Sleep(100);
            }
        }

        /// <summary>Waits for the first open form whose type is T.</summary>
        public AppRun Window<T>() where T : Form
        {
            Until(() => (Form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.IsHandleCreated)) != null);
            return this;
        }

        public T On<T>(Func<T> f) { return (T)Form.Invoke(f); }

        public void Do(Action a) { Form.Invoke(a); }

        public T Field<T>(string name)
        {
            // If no private instance field has this name, GetField returns null and GetValue
            // throws.
            return On(() => (T)Form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form));
        }

        public State State { get { return Field<State>("state"); } }

        public string Label(string name) { return On(() => Field<Control>(name).Text); }

        public int Exit()
        {
            Assert.IsTrue(thread.Join(15000), "the app did not end");
            return exit;
        }
    }
}
