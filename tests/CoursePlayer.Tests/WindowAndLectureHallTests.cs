// Jobs J15-J20: downloads of the platform's installers, version checks, About, closing the window, File -> Exit and
// the lecture-hall tab.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CoursePlayer.Tests
{
    /// <summary>
    /// Each test drives the real program through an App helper: calls run on its UI thread through
    /// app.Do, dialogs are answered by handlers registered with app.When or app.Answers before the
    /// step that opens them, and message-box texts are read back from app.Messages in the order
    /// shown.
    /// </summary>
    public class WindowAndLectureHallTests
    {
        /// <summary>
        /// Reads a field of a form or control by name through App.Field and casts it to T, so a
        /// field of another type fails here with an InvalidCastException rather than later in the
        /// test.
        /// </summary>
        internal static T F<T>(object o, string name) { return (T)App.Field(o, name); }

        /// <summary>
        /// The click runs inside app.Do, so the item's handler runs on the UI thread as a user's
        /// click would; the item is named by its MainForm field name.
        /// </summary>
        internal static void Menu(App app, MainForm form, string item) { app.Do(() => F<ToolStripMenuItem>(form, item).PerformClick()); }

        /// <summary>Answers the next save dialog (Mono's FileDialog form) with the given path, as a user typing it, and the
        /// given button.</summary>
        internal static void SaveAs(App app, string path, string button = "openSaveButton")
        {
            // Deleting first means the later check of the file's bytes can only see what this
            // run's download wrote, not a file left by an earlier run.
            File.Delete(path);
            // The answer is offered each form that opens; it returns false for any form that is
            // not the file dialog, so only that one is handled.
            app.Answers.Add(f =>
            {
                // Mono shows the file dialog as a form of type DialogForm, whose owner field holds
                // the FileDialog object itself.
                if (f.GetType().Name != "DialogForm") return false;
                object dialog = App.Field(f, "owner");
                // The combo box and buttons are private fields of Mono's FileDialog, so they are
                // reached by reflection; an unknown name makes GetField return null and the call
                // then fails.
                Func<string, object> field = n => typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((ComboBox)field("fileNameComboBox")).Text = path;
                ((Button)field(button)).PerformClick();
                // Returning true tells App that this form has been answered.
                return true;
            });
        }

        /// <summary>Runs the program's Main on the UI thread, the dialogs answered as App.Start answers them, and waits
        /// until it ends: for the jobs that end the program while the window loads.</summary>
        internal static void RunMain(App app)
        {
            // The answers are registered before Main runs, so they are in place when Main shows
            // the login and curriculum forms modally.
            app.When<LoginForm>(f =>
            {
                App.Text(f, "txtUserName", "teacher01");
                App.Text(f, "txtPassword", "Demo1234");
                App.Text(f, "txtCosNum", "5");
                App.Click(f, "btnOK");
            });
            // Takes the first series in the list and confirms.
            app.When<CurriculumCenterForm>(f => { F<ListBox>(f, "listBoxSeries").SelectedIndex = 0; App.Click(f, "btnOK"); });
            // Main is looked up as a non-public static method of CoursePlayer.Program, since the
            // test cannot call it directly.
            MethodInfo main = typeof(MainForm).Assembly.GetType("CoursePlayer.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Main runs inside app.Do on the UI thread, but the wait sits on a pool task so the
            // test thread can give up after 60 seconds; Wait then returns false and the assertion
            // fails, while an exception from Main comes out of Wait.
            Assert.True(System.Threading.Tasks.Task.Run(() => app.Do(() => main.Invoke(null, null))).Wait(60000), "the program did not end");
        }

        /// <summary>Waits until the window is gone, after the program ended itself.</summary>
        internal static void WaitClosed(MainForm form)
        {
            // Polls IsDisposed every 100 ms and fails once 30 seconds have passed with the window
            // still not disposed.
            for (Stopwatch w = Stopwatch.StartNew(); !form.IsDisposed; Thread.Sleep(100))
                Assert.True(w.Elapsed.TotalSeconds < 30, "the main window is still open");
        }

        /// <summary>Relays requests to the stand-in server and holds back the second half of each answer until Release.</summary>
        sealed class SlowProxy : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free loopback port; the constructor reads the chosen
            /// one back.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// The proxy in place before this one, used for the relay's own upstream fetch so it
            /// does not loop back into itself, and put back by Dispose.
            /// </summary>
            readonly IWebProxy saved = WebRequest.DefaultWebProxy;
            /// <summary>
            /// Set by the test to let the held second half of every answer go out.
            /// </summary>
            public readonly ManualResetEvent Release = new ManualResetEvent(false);

            public SlowProxy()
            {
                listener.Start();
                // From here on every WebRequest that uses the default proxy connects to this
                // listener.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                new Thread(() =>
                {
                    try
                    {
                        // Connections are served one at a time: the next is accepted only after
                        // the current answer, including its wait on Release, has been written.
                        while (true)
                            using (TcpClient client = listener.AcceptTcpClient())
                            {
                                Stream s = client.GetStream();
                                byte[] body = new WebClient { Proxy = saved }.DownloadData(new StreamReader(s).ReadLine().Split(' ')[1]);
                                // Content-Length gives the whole body, so the client keeps waiting
                                // for the rest after the first half arrives.
                                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                                s.Write(head, 0, head.Length);
                                // Integer halving: a 1001-byte body sends 500 bytes now and the
                                // other 501 after Release.
                                s.Write(body, 0, body.Length / 2);
                                // After 30 seconds without Release the rest is sent anyway.
                                Release.WaitOne(30000);
                                // An IOException here means the client has gone, as after a
                                // cancelled download; it is ignored and the next connection is
                                // accepted.
                                try { s.Write(body, body.Length / 2, body.Length - body.Length / 2); } catch (IOException) { }
                            }
                    }
                    catch (Exception) { } // stopped
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Restores the proxy, sets Release so a held answer finishes, then stops the listener,
            /// which makes AcceptTcpClient throw and ends the relay thread through its catch.
            /// </summary>
            public void Dispose() { WebRequest.DefaultWebProxy = saved; Release.Set(); listener.Stop(); }
        }

        /// <summary>
        /// While the proxy holds the download at half, the progress box must be shown in place of
        /// the course tree with its title; after release the box hides, the success message appears
        /// and the saved file is a zip.
        /// </summary>
        [Fact]
        public void J15_ThinkingPlatformDownloadShowsProgressThenSavesTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "tc_thinking_platform.zip");
            using (App app = new App())
            {
                MainForm form = app.Start();
                GroupBox box = F<GroupBox>(form, "groupBoxDownload");
                using (SlowProxy proxy = new SlowProxy())
                {
                    SaveAs(app, file);
                    Menu(app, form, "下载蜂堡未来思维互动平台ToolStripMenuItem1");
                    // The bar only moves once the first half has arrived, so the checks that
                    // follow see the download midway.
                    app.WaitFor(() => F<ProgressBar>(form, "progressBar1").Value > 0);
                    Assert.True(app.Do(() => box.Visible && !F<TreeView>(form, "treeViewCourses").Visible));
                    Assert.Equal("正在下载蜂堡未来思维互动平台", app.Do(() => box.Text));
                    proxy.Release.Set();
                    app.WaitFor(() => !box.Visible && app.Messages.Any(m => m.StartsWith("文件下载成功！解压缩之后无需安装")));
                }
                // Every zip file begins with the two bytes "PK".
                Assert.Equal("PK", Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 2));
            }
        }

        /// <summary>
        /// A cancelled download and a failed one must both hide the progress box and never show the
        /// success message.
        /// </summary>
        [Fact]
        public void J15_CancellingOrFailingADownloadHidesItsProgressWithoutSuccess()
        {
            using (App app = new App())
            {
                MainForm form = app.Start();
                using (new SlowProxy())
                {
                    SaveAs(app, Path.Combine(Path.GetTempPath(), "tc_cancelled.zip"));
                    Menu(app, form, "下载蜂堡未来思维互动平台ToolStripMenuItem1");
                    app.WaitFor(() => F<ProgressBar>(form, "progressBar1").Value > 0);
                    // Yes answers the program's question whether to cancel.
                    app.MessageAnswer = DialogResult.Yes;
                    app.Do(() => F<Button>(form, "btnCancelDownload").PerformClick());
                    // Cancelling must bring the course tree back as well as hide the progress box.
                    app.WaitFor(() => !F<GroupBox>(form, "groupBoxDownload").Visible && F<TreeView>(form, "treeViewCourses").Visible);
                    Assert.Equal("是否要取消下载？", app.Messages.Last());
                }
                // The save-dialog answer is registered before the network is cut off, since the
                // dialog still opens first.
                SaveAs(app, Path.Combine(Path.GetTempPath(), "tc_failed.zip"));
                using (new NoNetwork())
                {
                    Menu(app, form, "下载蜂堡未来思维互动平台ToolStripMenuItem1");
                    // With the proxy port refused, the download fails and the last message must
                    // start with the error prefix.
                    app.WaitFor(() => !F<GroupBox>(form, "groupBoxDownload").Visible && app.Messages.Last().StartsWith("下载出错："));
                }
                Assert.DoesNotContain(app.Messages, m => m.StartsWith("文件下载成功！"));
            }
        }

        /// <summary>
        /// The cloud-disk item lives only on the lecture-hall tab; its download must show progress
        /// there and save to the path given in the save dialog.
        /// </summary>
        [Fact]
        public void J15_CloudDiskInstallerShowsProgressOnTheLectureHallTabAndIsSavedWhereTheUserChose()
        {
            string file = Path.Combine(Path.GetTempPath(), "tc_cloud_disk.zip");
            using (App app = new App())
            {
                MainForm form = Hall(app); // the menu item is shown with the lecture-hall tab only
                GroupBox box = F<GroupBox>(form, "groupBoxDownload");
                SaveAs(app, file);
                // read in the same turn of the UI thread as the click, before the download's end can hide it; Visible counts the parents
                Assert.True(app.Do(() =>
                {
                    F<ToolStripMenuItem>(form, "下载蜂堡云盘ToolStripMenuItem1").PerformClick();
                    return box.Visible && F<ProgressBar>(form, "progressBar1").Visible && F<Button>(form, "btnCancelDownload").Visible;
                }));
                // The box's title is set when the download starts and stays after it hides, so
                // both together show that this download ran and ended.
                app.WaitFor(() => box.Text == "正在下载蜂堡云盘" && !box.Visible);
                Assert.Equal("PK", Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 2));
            }
        }

        /// <summary>
        /// With the server App starts by default, the version check must report that no new version
        /// exists.
        /// </summary>
        [Fact]
        public void J16_CheckForNewVersionWithTheServerAtTheSameVersion()
        {
            using (App app = new App())
            {
                MainForm form = app.Start();
                Menu(app, form, "检测是否有新版本ToolStripMenuItem");
                Assert.Equal("没有发现新版本！", app.Messages.Last());
            }
        }

        /// <summary>
        /// The refused update ends the program, so the body runs through Isolated.Run by method
        /// name, as the other tests here that end the program do.
        /// </summary>
        [Fact]
        public void J16_ForcedUpdateRefusedAtStartEndsTheProgram() { Isolated.Run(typeof(WindowAndLectureHallTests), nameof(ForcedUpdateRefused)); }

        public static void ForcedUpdateRefused()
        {
            // A server version of 2.0.0 against the program's 1.0.0 brings up the
            // compulsory-update question, which No declines.
            using (new VersionServer("2.0.0"))
            {
                App app = new App { MessageAnswer = DialogResult.No };
                // under Mono the load goes on after Application.Exit and meets the disposed window: the program ends all the same
                Record.Exception(() => RunMain(app));
                // The exact compulsory wording must have been shown, not the optional question.
                Assert.Contains("发现新版本！请下载并安装，否则系统无法使用。现在立即开始下载吗？", app.Messages);
                // Any MainForm still listed in OpenForms must already be disposed.
                Assert.All(Application.OpenForms.Cast<Form>().OfType<MainForm>(), f => Assert.True(f.IsDisposed));
            }
        }

        [Fact]
        public void J16_OptionalUpdateAcceptedAtStartDownloadsTheInstallerAndEnds() { Isolated.Run(typeof(WindowAndLectureHallTests), nameof(OptionalUpdateAccepted)); }

        /// <summary>
        /// Version 1.1.0 is a newer minor version, which brings the optional question; Yes starts
        /// the download, and the program then closes itself.
        /// </summary>
        public static void OptionalUpdateAccepted()
        {
            string file = Path.Combine(Path.GetTempPath(), "tc_platform_installer.zip");
            using (new VersionServer("1.1.0"))
            {
                App app = new App { MessageAnswer = DialogResult.Yes };
                // a returning user, whose course series was chosen before: no curriculum center is open when the download ends
                Directory.CreateDirectory(Path.Combine(App.Dir, "Courses"));
                // An empty JSON object, encrypted, as the stored course list the returning user
                // already has.
                File.WriteAllText(Path.Combine(App.Dir, "Courses", "courses.json"), EncryptStringHelper.Encrypt("{}", "YOUR_PASSWORD"));
                SaveAs(app, file);
                // app.Start hands back the window, and WaitClosed waits for the program to close
                // it once the installer is saved.
                WaitClosed(app.Start());
                Assert.Contains("发现新版本！是否立即下载并安装？", app.Messages);
                Assert.Contains(app.Messages, m => m.StartsWith("文件下载成功！解压缩后双击目录下的‘蜂堡课程平台安装程序.exe’"));
                Assert.Equal("PK", Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 2));
            }
        }

        /// <summary>
        /// About must show the assembly version, and the about-this-computer item must report
        /// whether the operating system is 64-bit.
        /// </summary>
        [Fact]
        public void J17_AboutShowsTheVersionAndAboutThisComputerTheBitness()
        {
            using (App app = new App())
            {
                MainForm form = app.Start();
                string version = null;
                // The handler reads the label and then closes About, so the modal dialog returns
                // and the menu click after it can go on.
                app.When<About>(f => { version = F<Label>(f, "lblVersion").Text; App.Click(f, "btnOK"); });
                Menu(app, form, "关于蜂堡课程平台ToolStripMenuItem");
                Assert.Equal("版本 1.0.0.0", version);
                Menu(app, form, "关于本电脑ToolStripMenuItem");
                // The expected text depends on the machine running the test and is only a prefix
                // of the message.
                Assert.StartsWith(Environment.Is64BitOperatingSystem ? "当前电脑为64位系统" : "当前电脑为32位系统", app.Messages.Last());
            }
        }

        /// <summary>
        /// Closing the window asks for a close option: Cancel keeps it, OK hides it to the tray,
        /// and the tray menu's first item shows it again.
        /// </summary>
        [Fact]
        public void J18_CloseCancelKeepsTheWindowTrayHidesItAndTheTrayMenuShowsIt()
        {
            using (App app = new App())
            {
                MainForm form = app.Start();
                app.When<CloseOptionForm>(f => App.Click(f, "btnCancel"));
                app.Do(() => form.Close());
                Assert.True(app.Do(() => form.Visible));
                app.When<CloseOptionForm>(f => App.Click(f, "btnOK")); // minimise to the tray is the preset choice
                app.Do(() => form.Close());
                Assert.False(app.Do(() => form.Visible));
                // notifyIcon is static on MainForm; its menu must have exactly two items, the
                // first to open and the second to exit.
                ToolStripItemCollection tray = MainForm.notifyIcon.ContextMenuStrip.Items;
                Assert.Equal(new[] { "打开蜂堡课程平台", "退出" }, tray.Cast<ToolStripItem>().Select(i => i.Text));
                app.Do(() => tray[0].PerformClick());
                Assert.True(app.Do(() => form.Visible)); // (maximised too, which Xvfb without a window manager does not report)
            }
        }

        [Fact]
        public void J18_ExitChosenOnCloseAndExitFromTheTrayEndTheProgram()
        {
            // Both paths end the program, so each runs through Isolated.Run.
            Isolated.Run(typeof(WindowAndLectureHallTests), nameof(ExitChosenOnClose));
            Isolated.Run(typeof(WindowAndLectureHallTests), nameof(ExitFromTray));
        }

        /// <summary>Starts the program with a decrypted temp file left over, which ending the program deletes.</summary>
        static string StartWithTempFile(App app, out MainForm form)
        {
            // The temp file is written after start, so its absence later can only come from the
            // clean-up the program runs as it ends.
            form = app.Start();
            string temp = Path.Combine(MainForm.AppTempFolder, "tc_decrypt.tmp");
            File.WriteAllText(temp, "x");
            return temp;
        }

        public static void ExitChosenOnClose()
        {
            App app = new App();
            string temp = StartWithTempFile(app, out MainForm form);
            // The exit choice is selected before OK, so closing ends the program instead of hiding
            // it.
            app.When<CloseOptionForm>(f => { F<RadioButton>(f, "rbExit").Checked = true; App.Click(f, "btnOK"); });
            app.Do(() => form.Close());
            WaitClosed(form);
            Assert.False(File.Exists(temp));
        }

        public static void ExitFromTray()
        {
            App app = new App();
            string temp = StartWithTempFile(app, out MainForm form);
            // Index 1 is the tray menu's exit item.
            app.Do(() => MainForm.notifyIcon.ContextMenuStrip.Items[1].PerformClick());
            WaitClosed(form);
            Assert.False(File.Exists(temp));
        }

        /// <summary>
        /// Exiting while the progress label shows a percentage must ask first; Cancel keeps the
        /// program running.
        /// </summary>
        [Fact]
        public void J19_ExitWhileDownloadingAskedAndCancelledKeepsTheProgram()
        {
            using (App app = new App())
            {
                MainForm form = app.Start();
                Assert.Equal(1, app.Do(() => F<TabControl>(form, "tabControl1").TabPages.Count)); // no lecture hall without its licence
                // Only the label's text is set and no download runs; the question that follows
                // shows the exit handler judges by this label.
                app.Do(() => F<Label>(form, "lblProgress").Text = "下载进度：40%");
                // Cancel answers the exit question.
                app.MessageAnswer = DialogResult.Cancel;
                Menu(app, form, "退出ToolStripMenuItem");
                Assert.Equal("有文件在下载中，继续退出将停止下载。您确定要继续吗？", app.Messages.Last());
                Assert.True(app.Do(() => form.Visible));
            }
        }

        [Fact]
        public void J19_ExitWhileDownloadingConfirmedEndsTheProgram() { Isolated.Run(typeof(WindowAndLectureHallTests), nameof(ExitWhileDownloading)); }

        /// <summary>
        /// MessageAnswer keeps App's default, which this test expects to confirm the exit, after
        /// which the window closes and the temp file is gone.
        /// </summary>
        public static void ExitWhileDownloading()
        {
            App app = new App();
            string temp = StartWithTempFile(app, out MainForm form);
            app.Do(() => F<Label>(form, "lblProgress").Text = "下载进度：40%");
            Menu(app, form, "退出ToolStripMenuItem");
            WaitClosed(form);
            Assert.Contains("有文件在下载中，继续退出将停止下载。您确定要继续吗？", app.Messages);
            Assert.False(File.Exists(temp));
        }

        // ---- J20 the lecture-hall tab ----

        /// <summary>Logs in with the lecture-hall licence (which the stand-in licence server never grants) and opens the tab.</summary>
        static MainForm Hall(App app)
        {
            // The program looks for emptypdf.pdf beside the base directory, which in the test runner is the runner's.
            string pdf = Path.Combine(App.Dir, "emptypdf.pdf");
            // The file is copied from the folder of the program's assembly only when it is not
            // already there.
            if (!File.Exists(pdf)) File.Copy(Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "emptypdf.pdf"), pdf);
            MainForm.CA = "1"; // the program starts in activity mode
            // The login answer also adds a course number to MainForm.CourseNumList; the
            // right-click test later finds its downloads in a folder of that name.
            app.When<LoginForm>(f =>
            {
                App.Text(f, "txtUserName", "teacher01");
                App.Text(f, "txtPassword", "Demo1234");
                App.Text(f, "txtCosNum", "5");
                App.Click(f, "btnOK");
                MainForm.CourseNumList.Add("NORMERO5");
            });
            MainForm form = app.Start();
            // tabPage2 is the lecture-hall tab; selecting it on the UI thread loads its class list
            // and tree.
            app.Do(() => F<TabControl>(form, "tabControl1").SelectedTab = F<TabPage>(form, "tabPage2"));
            // Messages from start-up are cleared, so tests can compare the exact list of what the
            // tab shows.
            app.Messages.Clear();
            return form;
        }

        /// <summary>
        /// Returns the first node, in depth-first order, whose text matches; First throws
        /// InvalidOperationException when none does.
        /// </summary>
        static TreeNode Node(App app, TreeView tree, string text)
        {
            return app.Do(() => Flatten(tree.Nodes).First(n => n.Text == text));
        }

        static System.Collections.Generic.IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            // Pre-order walk, lazily: for A with children B and C, then D, it yields A, B, C, D;
            // Node enumerates it inside app.Do, on the UI thread.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes)));
        }

        /// <summary>
        /// Only the direct children in the given collection, not their descendants.
        /// </summary>
        static string[] Texts(TreeNodeCollection nodes) { return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); }

        /// <summary>Presses a mouse button on the node of treeViewLectureHall, as the user's click reaches the tree.</summary>
        static void Press(App app, MainForm form, string text, MouseButtons button = MouseButtons.Left)
        {
            TreeView tree = F<TreeView>(form, "treeViewLectureHall");
            TreeNode node = Node(app, tree, text);
            app.Do(() =>
            {
                // EnsureVisible expands and scrolls first, so Bounds holds the node's place; the
                // press lands 2 pixels inside its top-left corner, where the tree's hit test finds
                // that node.
                node.EnsureVisible();
                // OnMouseDown is protected, so it is called by reflection; it raises the tree's
                // MouseDown handlers with one click and no wheel delta.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { new MouseEventArgs(button, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
            });
        }

        static byte[] ServerFile(string path)
        {
            // The bytes the local server serves for a path, to compare with what the program saved
            // or shows.
            return File.ReadAllBytes(Path.Combine(VersionServer.Root, "stubs/server/data/files", path));
        }

        /// <summary>
        /// The class list must default to the sample class; the year list must hold a no-date entry
        /// and five years around today; each partition builds its own tree, of months or, with no
        /// date, of courses.
        /// </summary>
        [Fact]
        public void J20_ClassListModesPartitionsYearsAndCalendarTree()
        {
            using (App app = new App())
            {
                MainForm form = Hall(app);
                TreeView tree = F<TreeView>(form, "treeViewLectureHall");
                ComboBox partitions = F<ComboBox>(form, "comboBoxPartition"), years = F<ComboBox>(form, "comboBoxYear");
                string year = DateTime.Now.Year.ToString();
                Assert.Equal("示例讲堂（大一班）", app.Do(() => F<ComboBox>(form, "comboBoxClass").Text));
                // For a current year Y the list holds the no-date entry, then Y-3 through Y+1.
                Assert.Equal(new[] { "日期不挂钩", (DateTime.Now.Year - 3).ToString(), (DateTime.Now.Year - 2).ToString(), (DateTime.Now.Year - 1).ToString(), year, (DateTime.Now.Year + 1).ToString() },
                    app.Do(() => years.Items.Cast<string>().ToArray()));
                // Activity mode, set through MainForm.CA in Hall, opens the activity partition at
                // the current year.
                Assert.Equal(new[] { "主题活动", year }, app.Do(() => new[] { partitions.Text, years.Text }));
                Assert.Equal(new[] { year + "-04", year + "-09" }, app.Do(() => Texts(tree.Nodes)));
                Assert.True(app.Do(() => tree.Nodes[0].IsExpanded));
                Assert.Equal(new[] { "活动照片", "活动方案", "ADT观察记录" }, app.Do(() => Texts(tree.Nodes[0].Nodes[0].Nodes)));

                // The course button switches the partition and marks itself in light blue.
                app.Do(() => F<Button>(form, "btnCourse").PerformClick());
                Assert.Equal(Color.LightBlue, app.Do(() => F<Button>(form, "btnCourse").BackColor));
                Assert.Equal("常规课程", app.Do(() => partitions.Text));
                Assert.Equal(new[] { year + "-03", year + "-04", year + "-05" }, app.Do(() => Texts(tree.Nodes)));
                // Index 0 is the no-date entry, whose tree lists courses at its top level instead
                // of months.
                app.Do(() => years.SelectedIndex = 0);
                Assert.Equal(new[] { "认识颜色", "办公文档", "图片与链接" }, app.Do(() => Texts(tree.Nodes)));
                Assert.Equal(new[] { "课程视频", "课程讲义" }, app.Do(() => Texts(tree.Nodes[0].Nodes)));
                // None of these switches may show a message.
                Assert.Empty(app.Messages);
            }
        }

        /// <summary>
        /// Each file kind must open in its own viewer; a type with no viewer must show exactly one
        /// message.
        /// </summary>
        [Fact]
        public void J20_EachFileTypeOpensOnItsClick()
        {
            using (App app = new App())
            {
                MainForm form = Hall(app);
                app.Do(() => F<Button>(form, "btnCourse").PerformClick());
                app.Do(() => F<ComboBox>(form, "comboBoxYear").SelectedIndex = 0);
                Label progress = F<Label>(form, "lblProgress");
                Func<string, bool> shown = c => F<Control>(form, c).Visible;
                // video and PDF: the first click downloads, the next one plays from the lecture-hall folder
                Press(app, form, "课程视频");
                // The label reaching the done text is the only sign the test waits on for a
                // finished download.
                app.WaitFor(() => progress.Text == "下载完成！");
                Press(app, form, "课程视频");
                AxWMPLib.AxWindowsMediaPlayer player = F<AxWMPLib.AxWindowsMediaPlayer>(form, "axWindowsMediaPlayer1");
                // The player's URL must be a local file whose bytes match the served video.
                Assert.Equal(ServerFile("C001/intro.mp4"), File.ReadAllBytes(app.Do(() => player.URL)));
                Assert.Equal(WMPLib.WMPPlayState.wmppsPlaying, app.Do(() => player.playState));
                Press(app, form, "课程讲义");
                app.WaitFor(() => progress.Text == "下载完成！");
                Press(app, form, "课程讲义");
                Assert.True(app.Do(() => shown("pdfViewer1")));
                Assert.Equal(ServerFile("C001/lesson.pdf"), File.ReadAllBytes(app.Do(() => F<PdfiumViewer.PdfViewer>(form, "pdfViewer1").Document.FileName)));
                // Office file: downloaded on the first click, handed over on the next without downloading again
                Press(app, form, "课堂笔记");
                app.WaitFor(() => progress.Text == "下载完成！");
                Press(app, form, "课堂笔记");
                // After the second click the label is back at its idle text, so no second download
                // started.
                Assert.Equal("蜂堡课程平台", app.Do(() => progress.Text));
                // The Office file must sit in MyNormeroCourseFolder with the served bytes.
                Assert.Contains(Directory.GetFiles(MainForm.MyNormeroCourseFolder), f => File.ReadAllBytes(f).SequenceEqual(ServerFile("C002/notes.docx")));
                Press(app, form, "阅读材料");
                // Text is loaded after a download, so the test waits for it and compares it with
                // the served file decoded as UTF-8.
                app.WaitFor(() => shown("textBox1") && F<TextBox>(form, "textBox1").Text == Encoding.UTF8.GetString(ServerFile("C002/readme.txt")));
                Press(app, form, "封面图片");
                // The picture is checked straight after the press, with no wait.
                Assert.True(app.Do(() => shown("pictureBox1") && F<PictureBox>(form, "pictureBox1").Image != null));
                Press(app, form, "颜色图集");
                // Counts the panel's controls only while it is shown; hidden, the count is 0 and
                // the assertion fails.
                Assert.Equal(2, app.Do(() => shown("flowLayoutPanel1") ? F<FlowLayoutPanel>(form, "flowLayoutPanel1").Controls.Count : 0));
                Press(app, form, "互动游戏");
                Assert.Equal(new[] { "该文件类型尚不支持显示！" }, app.Messages);
            }
        }

        /// <summary>
        /// The ADT record node must show a QR code whose URL carries the course, calendar, course
        /// number and staff of this login.
        /// </summary>
        [Fact]
        public void J20_AdtRecordShowsItsQrCode()
        {
            using (App app = new App())
            {
                MainForm form = Hall(app);
                Press(app, form, "ADT观察记录");
                // The image is cloned on the UI thread, so the decoder off that thread reads its
                // own copy.
                Bitmap image = app.Do(() => F<PictureBox>(form, "pictureBox1").Visible ? (Bitmap)F<PictureBox>(form, "pictureBox1").Image.Clone() : null);
                string url = new ZXing.BarcodeReader().Decode(image).Text;
                Assert.StartsWith("http://www.portal.example/#/activityManagementRateH5?courseId=2001&calendarId=401&cosNum=5&staffID=10086&", url);
                // Only the URL's start and end are compared; names are percent-encoded from their
                // UTF-8 bytes.
                Assert.EndsWith("&staffName=" + Uri.EscapeDataString("王老师") + "&courseName=" + Uri.EscapeDataString("示例讲堂（大一班）-春季运动会"), url);
            }
        }

        /// <summary>
        /// The right-click menu must offer a download, then a re-download once the file exists,
        /// which replaces a damaged copy; a video must be kept under the name playback looks for.
        /// </summary>
        [Fact]
        public void J20_RightClickDownloadsAndDownloadsAgain()
        {
            using (App app = new App())
            {
                MainForm form = Hall(app);
                Label progress = F<Label>(form, "lblProgress");
                // Saved files are named by the MD5 of their URL plus ".tmp", in a folder named by
                // the course number added in Hall.
                string file = Path.Combine(App.Dir, "Courses", "NORMERO5", ToolFunctions.CalculateMD5("http://files.example/beeclass/C001/lesson.pdf") + ".tmp");
                // The tree's context menu is read each time, since its first item's text depends
                // on whether the file is there.
                Func<MenuItem> menu = () => F<TreeView>(form, "treeViewLectureHall").ContextMenu.MenuItems[0];
                Press(app, form, "活动方案", MouseButtons.Right);
                Assert.Equal("下载该课件", app.Do(() => menu().Text));
                app.Do(() => menu().PerformClick());
                app.WaitFor(() => progress.Text == "下载完成！");
                Assert.Equal(ServerFile("C001/lesson.pdf"), File.ReadAllBytes(file));
                // Overwriting the file shows that the re-download really replaces its content.
                File.WriteAllText(file, "damaged");
                Press(app, form, "活动方案", MouseButtons.Right);
                Assert.Equal("重新下载该课件", app.Do(() => menu().Text));
                app.Do(() => menu().PerformClick());
                app.WaitFor(() => progress.Text == "下载完成！");
                // Only the re-download asks for confirmation; the first download asked nothing.
                Assert.Equal(new[] { "确定要执行该操作吗？" }, app.Messages);
                Assert.Equal(ServerFile("C001/lesson.pdf"), File.ReadAllBytes(file));
                // a video is saved under the name that playing it looks for
                app.Do(() => F<Button>(form, "btnCourse").PerformClick());
                app.Do(() => F<ComboBox>(form, "comboBoxYear").SelectedIndex = 0);
                Press(app, form, "课程视频", MouseButtons.Right);
                app.Do(() => menu().PerformClick());
                app.WaitFor(() => progress.Text == "下载完成！");
                // Unlike the PDF, the video is kept with ".mp4" after its MD5 name.
                string video = Path.Combine(App.Dir, "Courses", "NORMERO5", ToolFunctions.CalculateMD5("http://files.example/beeclass/C001/intro.mp4") + ".mp4");
                Assert.Equal(ServerFile("C001/intro.mp4"), File.ReadAllBytes(video));
            }
        }

        /// <summary>
        /// With the network cut off, a failed picture or text download must show the error prefix
        /// in the progress label and leave no image.
        /// </summary>
        [Fact]
        public void J20_DownloadFailuresOfAPictureOrATextAreShown()
        {
            using (App app = new App())
            {
                MainForm form = Hall(app);
                app.Do(() => F<Button>(form, "btnCourse").PerformClick());
                app.Do(() => F<ComboBox>(form, "comboBoxYear").SelectedIndex = 0);
                Label progress = F<Label>(form, "lblProgress");
                using (new NoNetwork())
                {
                    Press(app, form, "封面图片");
                    // The picture's error is shown before the press returns; the text's comes
                    // later, so the test waits for it.
                    Assert.StartsWith("下载出错：", app.Do(() => progress.Text));
                    Press(app, form, "阅读材料");
                    app.WaitFor(() => progress.Text.StartsWith("下载出错："));
                }
                Assert.Null(app.Do(() => F<PictureBox>(form, "pictureBox1").Image));
            }
        }

        /// <summary>
        /// The class-info dialog must show name, code and join link from the server, with a QR
        /// image.
        /// </summary>
        [Fact]
        public void J20_ClassInfoShowsTheClassLinkFromTheServer()
        {
            using (App app = new App())
            {
                MainForm form = Hall(app);
                string[] shown = null;
                app.When<BeeclassInfo>(f =>
                {
                    // Labels are read inside the handler, before OK closes the dialog.
                    shown = new[] { "lblClassName", "lblClassCode", "lblLinkUrl" }.Select(l => F<Label>(f, l).Text).ToArray();
                    Assert.NotNull(F<PictureBox>(f, "pictureBoxQRCode").Image);
                    App.Click(f, "btnOK");
                });
                app.Do(() => F<Button>(form, "btnBeeclassInfo").PerformClick());
                Assert.Equal(new[] { "课堂名称：示例讲堂（大一班）", "课堂编码：BC2001", "课堂链接：http://www.portal.example/#/joinClass?courseID=2001" }, shown);
            }
        }

        /// <summary>
        /// Without a registered install folder the cloud-disk button must show an error; with one
        /// it starts the program there with the login's user, password and course number; the other
        /// button opens the lecture hall in the browser.
        /// </summary>
        [Fact]
        public void J20_StartTheCloudDiskProgramAndTheLectureHallInTheBrowser()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tc_cloud_disk");
            Directory.CreateDirectory(folder);
            string program = Path.Combine(folder, "蜂堡云盘.exe"), record = Path.Combine(folder, "args.txt");
            // A shell script under the program's expected file name writes the arguments it is
            // started with to args.txt; chmod makes it runnable.
            File.WriteAllText(program, "#!/bin/sh\necho \"$@\" > \"" + record + "\"\n");
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();
            // Clears a record left by an earlier run, so the wait below sees only this start.
            File.Delete(record);
            using (App app = new App())
            {
                MainForm form = Hall(app);
                try
                {
                    app.Do(() => F<Button>(form, "btnStartCloudDisk").PerformClick());
                    Assert.Equal(new[] { "未找到蜂堡云盘启动文件！" }, app.Messages);
                    // The program reads the install folder from this current-user registry value.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Jallatra\\CloudDisk"))
                        key.SetValue("InstallDirectory", folder);
                    app.Do(() => F<Button>(form, "btnStartCloudDisk").PerformClick());
                    // echo joins the arguments with spaces and ends the line with a newline.
                    app.WaitFor(() => File.Exists(record) && File.ReadAllText(record) == "teacher01 Demo1234 5\n");
                }
                finally
                {
                    // Runs even when an assertion fails; false keeps it from throwing when the key
                    // is already gone.
                    Registry.CurrentUser.DeleteSubKeyTree("Software\\Jallatra\\CloudDisk", false);
                }
                // XDG_OPEN_LOG names a log in which the environment's URL opener records each URL
                // it gets.
                string log = Environment.GetEnvironmentVariable("XDG_OPEN_LOG");
                app.Do(() => F<Button>(form, "btnStartBeeClass").PerformClick());
                app.WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Contains("https://www.portal.example/#/loginfbwl?&cosNum=5&userName=teacher01&password=Demo1234"));
            }
        }

        /// <summary>
        /// Compares the server's version with the program's 1.0.0: a newer minor version always
        /// asks, a newer third part asks only when told to, and an older version neither asks nor
        /// reports newer.
        /// </summary>
        [Fact]
        public void CheckPlatformNewVersion_AsksForNewerMinorAndForNewerBuildOnlyWhenTold()
        {
            const string question = "发现新版本！是否立即下载并安装？";
            using (App app = new App { MessageAnswer = DialogResult.No })
            {
                // The form is built without Start, so no login runs and the method is called on
                // its own.
                MainForm form = app.Do(() => new MainForm());
                // Each check clears the messages, runs the method against a server reporting the
                // given version, and disposes that server before the next.
                Func<string, bool, bool> check = (version, thirdBit) =>
                {
                    app.Messages.Clear();
                    using (new VersionServer(version))
                        return app.Do(() => { form.CheckPlatformNewVersion(out bool newer, thirdBit); return newer; });
                };
                Assert.True(check("1.1.0", false));
                Assert.Equal(new[] { question }, app.Messages);
                // 1.0.1 is newer, yet with thirdBit false no question is shown.
                Assert.True(check("1.0.1", false));
                Assert.Empty(app.Messages);
                Assert.True(check("1.0.1", true));
                Assert.Equal(new[] { question }, app.Messages);
                // 0.9.9 is older, so newer is false and nothing is asked.
                Assert.False(check("0.9.9", true));
                Assert.Empty(app.Messages);
            }
        }
    }

    /// <summary>Points requests at a port where nothing listens, as when the network is gone.</summary>
    internal sealed class NoNetwork : IDisposable
    {
        /// <summary>
        /// The proxy in place before this one, put back by Dispose.
        /// </summary>
        readonly IWebProxy saved = WebRequest.DefaultWebProxy;

        public NoNetwork()
        {
            // The listener only finds a free port and stops again, so connections to that port are
            // refused.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
        }

        public void Dispose() { WebRequest.DefaultWebProxy = saved; }
    }

    /// <summary>A second stand-in server whose platform version is the given one, reached through the default proxy.</summary>
    internal sealed class VersionServer : IDisposable
    {
        /// <summary>
        /// The folder five levels above the test assembly's, from which the server script and its
        /// data files are found.
        /// </summary>
        internal static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(VersionServer).Assembly.Location), "../../../../.."));
        readonly Process process;
        readonly IWebProxy saved = WebRequest.DefaultWebProxy;

        public VersionServer(string version)
        {
            // Same free-port lookup as NoNetwork; the server then binds the port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The server runs under python3 with the chosen port and the certs folder under HOME.
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs/server/server.py") + "\" --port " + port
                + " --certs \"" + Path.Combine(Environment.GetEnvironmentVariable("HOME"), "certs") + "\"") { UseShellExecute = false, RedirectStandardError = true };
            // The platform version the server reports comes from this environment variable.
            info.EnvironmentVariables["COURSEPLAYER_PLATFORM_VERSION"] = version;
            process = Process.Start(info);
            process.StandardError.ReadLine(); // "stand-in server on ...": it listens
            // Drains the rest of standard error on a background thread, so the server never blocks
            // on a full pipe.
            new Thread(() => process.StandardError.ReadToEnd()) { IsBackground = true }.Start();
            // All default-proxy requests now reach this server, in place of the one App started.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }

        /// <summary>
        /// The proxy is restored first, then the server is killed and awaited, so its port is
        /// released before the next test.
        /// </summary>
        public void Dispose()
        {
            WebRequest.DefaultWebProxy = saved;
            process.Kill();
            process.WaitForExit();
        }
    }
}
