/*
 * Creates a named mutex owned by this process, enables visual styles and runs MainForm as the main
 * window on an STA thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace CoursePlayer
{
    static class Program
    {
        public static Mutex mutex;

        [STAThread]
        static void Main()
        {
            mutex = new Mutex(true, "CoursePlayer");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
