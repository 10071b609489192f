// Test helpers: run the program's forms on a UI thread of their own, answer its dialogs and message boxes as a
// user would, reset what a run leaves behind, and run a test in a process of its own where the job ends or
// restarts the program.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoursePlayer.Tests
{
    /// <summary>
    /// Owns a background STA thread that pumps messages for a hidden host form; Do and WaitFor run
    /// code there through the host's Invoke, and a 50 ms timer answers dialogs as they appear.
    /// </summary>
    public sealed class App : IDisposable
    {
        /// <summary>
        /// Text of each message box the timer answers, in the order seen.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Exceptions from the UI thread; Dispose fails the test when any were caught.
        /// </summary>
        public readonly List<Exception> Errors = new List<Exception>();
        /// <summary>
        /// Tried in order against each unanswered visible form; the first rule that returns true is
        /// removed, and a rule that returns false stays for later forms.
        /// </summary>
        public readonly List<Func<Form, bool>> Answers = new List<Func<Form, bool>>();
        public DialogResult MessageAnswer = DialogResult.OK;
        /// <summary>
        /// A form is handled once, so one still visible on the next tick is not answered again.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private Form host;
        private volatile bool disposed;  // ends the UI thread: Mono's X11 driver breaks when old UI threads keep running

        public App()
        {
            Reset();
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                Application.ThreadException += (s, e) => Errors.Add(e.Exception);
                host = new Form { ShowInTaskbar = false };
                // Reading Handle creates the host's window on this thread, which Invoke from other
                // threads needs.
                IntPtr handle = host.Handle;
                // A WinForms timer ticks on this thread, also inside the loop of a modal dialog,
                // so Answer runs while the program waits on ShowDialog.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += Answer;
                timer.Start();
                // The constructor returns only after this, once the host and timer exist.
                ready.Set();
                // DoEvents in a loop, instead of Application.Run, lets the thread end when
                // disposed is set.
                while (!disposed)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                timer.Dispose();
                host.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            // Background, so a thread left running cannot keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        public static string Dir { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        /// <summary>Deletes what earlier runs wrote: courses, remembered login, settings, registry key.</summary>
        public static void Reset()
        {
            // Relative paths the program uses then resolve beside the test assembly.
            Environment.CurrentDirectory = Dir;
            foreach (string dir in new[] { "Courses", "Courses_Series_Definition" })
                if (Directory.Exists(Path.Combine(Dir, dir))) Directory.Delete(Path.Combine(Dir, dir), true);
            File.Delete(Path.Combine(Dir, "logininfo.xml"));
            // false: no error when the key is missing.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Jallatra\\CoursePlayer", false);
            // MainForm's statics outlive a window, so they are cleared for each App.
            MainForm.CourseNumList.Clear();
            MainForm.IsAccess = MainForm.IsOffline = CommonConst.IS_TRIAL = false;
            MainForm.CurriculumName = "";
        }

        public T Do<T>(Func<T> f) { return (T)host.Invoke(f); }

        public void Do(Action a) { host.Invoke(a); }

        /// <summary>
        /// Polls every 100 ms, running the condition on the UI thread; on timeout the exception
        /// lists the messages and errors collected so far.
        /// </summary>
        public void WaitFor(Func<bool> condition, int seconds = 30)
        {
            for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < seconds; Thread.Sleep(100))
                if (Do(condition)) return;
            throw new TimeoutException("condition not met; messages: " + string.Join(" | ", Messages) + "; errors: " + string.Join(" | ", Errors));
        }

        public T Open<T>() where T : Form { return Do(() => Application.OpenForms.OfType<T>().FirstOrDefault()); }

        /// <summary>Answers the next dialog of type T with the given action, run on the UI thread.</summary>
        public void When<T>(Action<T> action) where T : Form
        {
            // The rule skips forms of other types; the action runs from Answer, on the UI thread.
            Answers.Add(f => { if (!(f is T)) return false; action((T)f); return true; });
        }

        private void Answer(object sender, EventArgs e)
        {
            // Copied first, because answering a dialog can close it while the open forms are
            // walked.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form == host || !form.Visible || answered.Contains(form)) continue;
                // Mono's message box is recognised by its type name; its text comes from the
                // private msgbox_text, and setting DialogResult closes it with MessageAnswer.
                if (form.GetType().Name == "MessageBoxForm")
                {
                    answered.Add(form);
                    Messages.Add((string)Field(form, "msgbox_text"));
                    form.DialogResult = MessageAnswer;
                    continue;
                }
                // FirstOrDefault calls each rule in turn until one returns true, so an accepting
                // rule's action has already run, and a rule that returns false can still act.
                Func<Form, bool> rule = Answers.FirstOrDefault(r => r(form));
                if (rule != null)
                {
                    answered.Add(form);
                    Answers.Remove(rule);
                }
            }
        }

        public void Dispose()
        {
            // Runs on the UI thread: the tray icon and every program form are disposed before the
            // loop is told to end.
            Do(() =>
            {
                MainForm.notifyIcon?.Dispose();
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList())
                    form.Dispose();
                disposed = true;
            });
            Assert.Empty(Errors);
        }

        /// <summary>Shows the main window as Program.Main does; the login dialog is answered with the account of
        /// the stand-in server's data, and the curriculum center (when it opens) with its first series.</summary>
        public MainForm Start(string user = "teacher01", string password = "Demo1234", bool chooseSeries = true)
        {
            // Both rules are registered before the main window is made, so they are ready for the
            // dialogs that follow.
            When<LoginForm>(f =>
            {
                Text(f, "txtUserName", user);
                Text(f, "txtPassword", password);
                Text(f, "txtCosNum", "5");
                Click(f, "btnOK");
            });
            if (chooseSeries)
                When<CurriculumCenterForm>(f => { ((ListBox)Field(f, "listBoxSeries")).SelectedIndex = 0; Click(f, "btnOK"); });
            return Do(() => { MainForm form = new MainForm(); form.Show(); return form; });
        }

        public static void Click(object form, string button)
        {
            object control = Field(form, button);
            // Buttons and tool strip or menu items are clicked; any other control throws on the
            // cast.
            if (control is Button) ((Button)control).PerformClick(); else ((ToolStripItem)control).PerformClick();
        }

        public static void Text(object form, string control, string text)
        {
            ((Control)Field(form, control)).Text = text;
        }

        public static object Field(object target, string name)
        {
            // Instance fields only, looked up on the object's runtime type, so a private field
            // declared in a base class is not found.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            // The overload is chosen by the arguments' runtime types, so a null argument throws
            // before any call.
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }
    }

    /// <summary>Runs a public static method of a test class in a new process (the test assembly is an exe).</summary>
    public static class Isolated
    {
        /// <summary>
        /// Entry point for Run's child process: args hold the type's full name and a public static
        /// method name; it exits with 0 on success, or with 1 after writing the error to standard
        /// error.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                Type type = typeof(Isolated).Assembly.GetType(args[0]);
                type.GetMethod(args[1]).Invoke(null, null);
                return 0;
            }
            catch (Exception ex)
            {
                // InnerException unwraps the TargetInvocationException that Invoke puts around the
                // method's own failure.
                Console.Error.WriteLine(ex.InnerException ?? ex);
                return 1;
            }
        }

        /// <summary>Runs with language.xml beside the program set as given, and puts the file back afterwards.</summary>
        public static void WithSettings(string language, string verification, Action run)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "language.xml");
            string saved = File.ReadAllText(file);
            try
            {
                // Replaced before the run and put back in finally, even when run throws.
                File.WriteAllText(file, "<LangSettings><CurrentLanguage>" + language + "</CurrentLanguage><Verification>" + verification + "</Verification></LangSettings>");
                run();
            }
            finally
            {
                File.WriteAllText(file, saved);
            }
        }

        public static void Run(Type type, string method, int seconds = 120)
        {
            // Starts mono on this test assembly, with the working directory set beside it.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(Isolated).Assembly.Location + "\" " + type.FullName + " " + method)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                WorkingDirectory = App.Dir
            };
            using (Process process = Process.Start(info))
            {
                // Standard error is read asynchronously before waiting, so a full pipe cannot
                // stall the child.
                System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
                bool ended = process.WaitForExit(seconds * 1000);
                // Killed when it outlives the timeout, then reported as not ended; otherwise a
                // nonzero exit fails the test with the child's error output.
                if (!ended) process.Kill();
                Assert.True(ended, method + " did not end");
                Assert.True(process.ExitCode == 0, method + ": " + error.Result);
            }
        }
    }
}
