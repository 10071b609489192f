// J9-J14: download and play courseware from the course tree, course pages, Options, management pages; and the rules
// beneath them (icon by file type, paths kept under Courses/).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using CefSharp.WinForms;
using Microsoft.Win32;
using Xunit;

namespace CoursePlayer.Tests
{
    /// <summary>
    /// Each test makes its own App, whose constructor clears Courses, the remembered login, the
    /// registry key and MainForm's statics. It then drives a real MainForm on the App's UI thread,
    /// reaching private fields, handlers and protected event raisers by reflection with Any.
    /// </summary>
    public class CoursewareTests
    {
        private const string C001 = "第一课 认识颜色", C002 = "第二课 办公文档";
        /// <summary>
        /// Covers private and public, instance and static members, so one GetMethod call finds
        /// instance handlers such as getIconIndexByFileType and the static IsUnderCoursesFolder
        /// alike.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Five folders up from the test assembly into the server's data files; Original, the cover
        /// picture and the reading text take their expected content from here.
        /// </summary>
        private static readonly string Data = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(CoursewareTests).Assembly.Location), "../../../../../stubs/server/data/files"));

        [Fact]
        public void J9_DownloadFileCategoryAndCourseWithProgressAndWaitGuard()
        {
            using (App app = new App())
            {
                MainForm form = StartTrial(app);
                // Gray marks a course with nothing downloaded yet.
                Assert.Equal(Color.LightGray, app.Do(() => Node(form, C001).ForeColor));
                Menu(app, form, "课程讲义", "下载该课件");
                Downloaded(app, form, "C001/lesson.pdf");
                // One downloaded file turns its category and course black, while the video in the
                // same course stays gray, so each node's color follows only the files beneath it.
                Assert.Equal(new[] { Color.Black, Color.Black, Color.LightGray }, app.Do(() => new[] { Node(form, "视频与文档").ForeColor, Node(form, C001).ForeColor, Node(form, "课程视频").ForeColor }));
                Menu(app, form, "图片", "下载该目录");
                Downloaded(app, form, "C001/pics/p1.png", "C001/pics/p2.png", "C001/cover.jpg");
                Menu(app, form, C002, "重新下载该课程");  // its link makes the course black, so it asks first
                // The confirmation asked before this re-download is answered with MessageAnswer's
                // default OK, so the download still runs, and its question is the first of the
                // three messages checked below.
                Downloaded(app, form, "C002/notes.docx", "C002/slides.pptx", "C002/sheet.xlsx", "C002/readme.txt", "C002/game.swf");
                // while a download shows its progress, neither a course nor a file download starts
                app.Do(() => ((Label)App.Field(form, "lblProgress")).Text = "下载进度：40%");
                Menu(app, form, C001, "重新下载该课程");
                Menu(app, form, "课程讲义", "重新下载该课件");
                // No second confirmation follows the first, so both refused actions stopped at the
                // progress check before any question; the label was set by hand, with no download
                // actually running.
                Assert.Equal(new[] { "确定要执行该操作吗？", "请等待文件下载完成后再操作！", "请等待文件下载完成后再操作！" }, app.Messages);
            }
        }

        [Fact]
        public void J10_PlayEveryCoursewareTypeAfterDownload()
        {
            using (App app = new App())
            {
                MainForm form = StartTrial(app);
                Menu(app, form, C001, "下载该课程");
                Downloaded(app, form, "C001/intro.mp4", "C001/lesson.pdf", "C001/pics/p1.png", "C001/pics/p2.png", "C001/cover.jpg");
                Menu(app, form, C002, "重新下载该课程");
                Downloaded(app, form, "C002/notes.docx", "C002/slides.pptx", "C002/sheet.xlsx", "C002/readme.txt", "C002/game.swf");

                Click(app, form, "课程视频");
                var player = (AxWMPLib.AxWindowsMediaPlayer)App.Field(form, "axWindowsMediaPlayer1");
                // Playing goes through a copy named *_decrypt.mp4 in MainForm.AppTempFolder: the
                // player's URL must be that copy, not the file under Courses, and its bytes must
                // equal the original.
                Assert.True(app.Do(() => player.Visible && player.playState == WMPLib.WMPPlayState.wmppsPlaying && player.URL == Temp(".mp4")));
                Assert.Equal(Original("C001/intro.mp4"), File.ReadAllBytes(Temp(".mp4")));

                Click(app, form, "课程讲义");
                var pdf = (PdfiumViewer.PdfViewer)App.Field(form, "pdfViewer1");
                Assert.True(app.Do(() => pdf.Visible && pdf.Document.FileName == Temp(".tmp")));
                // iTextSharp parses the decrypted copy apart from the viewer, and the first page's
                // content stream must contain SAMPLE, so the copy is a readable PDF.
                var reader = new iTextSharp.text.pdf.PdfReader(Temp(".tmp"));
                Assert.Contains("SAMPLE", Encoding.ASCII.GetString(reader.GetPageContent(1)));
                reader.Close();
                ToolStrip tools = app.Do(() => pdf.Controls.OfType<ToolStrip>().Single());
                // Save must be enabled and Print disabled, read from the two named buttons in the
                // viewer's own ToolStrip.
                Assert.Equal(new[] { true, false }, app.Do(() => new[] { tools.Items["btnSave"].Enabled, tools.Items["btnPrint"].Enabled }));

                Click(app, form, "颜色图集");
                var thumbs = (FlowLayoutPanel)App.Field(form, "flowLayoutPanel1");
                // Gives -1 when the panel is hidden, so a hidden panel fails differently from a
                // wrong count; the picture list holds two thumbnails.
                Assert.Equal(2, app.Do(() => thumbs.Visible ? thumbs.Controls.Count : -1));
                Image shown = null;
                // Registered before the click so the timer finds it when the ShowPicForm appears;
                // it presses Next, keeps the picture then shown and closes the dialog.
                app.When<ShowPicForm>(f => { App.Click(f, "btnNext"); shown = ((PictureBox)App.Field(f, "pictureBox1")).Image; f.Close(); });
                // OnClick is protected, so it is invoked by reflection on the first thumbnail, as
                // a real click on it would raise it.
                app.Do(() => typeof(Control).GetMethod("OnClick", Any).Invoke(thumbs.Controls[0], new object[] { EventArgs.Empty }));
                // Assert.Same: after Next, the dialog must show the very Image object of the
                // second thumbnail, not a fresh load of the file.
                Assert.Same(app.Do(() => ((PictureBox)thumbs.Controls[1]).Image), shown);

                Click(app, form, "封面图片");
                var picture = (PictureBox)App.Field(form, "pictureBox1");
                // Only the size is compared, against the cover read from the server data.
                using (Image cover = Image.FromFile(Path.Combine(Data, "C001/cover.jpg")))
                    Assert.Equal(cover.Size, app.Do(() => picture.Visible ? picture.Image.Size : Size.Empty));

                // For each office file, only its decrypted copy, found by the document's extension
                // (.docx, .pptx, .xlsx), is compared byte for byte with the original.
                foreach (string[] office in new[] { new[] { "课堂笔记", "C002/notes.docx" }, new[] { "课堂演示", "C002/slides.pptx" }, new[] { "成绩表", "C002/sheet.xlsx" } })
                {
                    Click(app, form, office[0]);
                    Assert.Equal(Original(office[1]), File.ReadAllBytes(Temp(Path.GetExtension(office[1]))));
                }

                Click(app, form, "阅读材料");
                var text = (TextBox)App.Field(form, "textBox1");
                Assert.Equal(File.ReadAllText(Path.Combine(Data, "C002/readme.txt")), app.Do(() => text.Visible ? text.Text : null));
                // Zoom in adds one point to the text box font and zoom out takes it away, so the
                // size must return to where it began.
                float size = app.Do(() => text.Font.SizeInPoints);
                Item(app, form, "toolStripBtnZoomin");
                Assert.Equal(size + 1, app.Do(() => text.Font.SizeInPoints));
                Item(app, form, "toolStripBtnZoomout");
                Assert.Equal(size, app.Do(() => text.Font.SizeInPoints));

                // A link courseware opens in the system browser, seen when its address reaches the
                // xdg-open log.
                Browser(app, "http://files.example/pages/C002/link.html", () => Click(app, form, "拓展阅读"));
                Click(app, form, "互动游戏");
                // The SWF file is in the tree but is not shown; the program only reports the type
                // as unsupported.
                Assert.Equal("该文件类型尚不支持显示！", app.Messages.Last());

                // removed after download, its decrypted copy gone too (as after each start): it cannot be decrypted
                File.Delete(Path.Combine(App.Dir, "Courses/C002/readme.txt"));
                foreach (string temp in Directory.GetFiles(MainForm.AppTempFolder, "*_decrypt*")) File.Delete(temp);
                Click(app, form, "阅读材料");
                // Only the prefix naming FileEncryption3.XorFile() is checked.
                Assert.StartsWith("FileEncryption3.XorFile()", app.Messages.Last());
            }
        }

        [Fact]
        public void J11_DamagedVideoShowsErrorDeletesTempCopyAndMarksNodeRed()
        {
            using (App app = new App())
            {
                MainForm form = StartTrial(app);
                Menu(app, form, "课程视频", "下载该课件");
                Downloaded(app, form, "C001/intro.mp4");
                // The downloaded file is overwritten with plain text, so the copy that reaches the
                // player is not an MP4 and the player raises MediaError.
                File.WriteAllBytes(Path.Combine(App.Dir, "Courses/C001/intro.mp4"), Encoding.ASCII.GetBytes("these bytes are not an MP4 file"));
                Click(app, form, "课程视频");
                // The error must be the only message: one box, with no second report of the same
                // failure.
                Assert.Equal(new[] { "无法播放媒体文件！文件可能已损坏，请点击鼠标右键重新下载。" }, app.Messages);
                // The failed copy must be gone from the temp folder, and the node turned red to
                // mark the damaged file.
                Assert.Empty(Directory.GetFiles(MainForm.AppTempFolder, "*_decrypt*"));
                Assert.Equal(Color.Red, app.Do(() => Node(form, "课程视频").ForeColor));
            }
        }

        [Fact]
        public void J12_CoursePagesInWindowBrowserOrSystemBrowserAndDownloadFromPage()
        {
            using (App app = new App())
            {
                MainForm form = StartTrial(app);
                // webBrowser1 wraps the ChromiumWebBrowser as its first child; showing waits until
                // the page title is in the text of that browser's first child and the form's
                // currentUrl matches.
                var browser = app.Do(() => (ChromiumWebBrowser)((Control)App.Field(form, "webBrowser1")).Controls[0]);
                string official = "http://files.example/pages/C001/official.html", teacher = "http://files.example/pages/C001/teacher.html";
                Action<string, string> showing = (title, url) =>
                    app.WaitFor(() => browser.Visible && browser.Controls[0].Text.Contains(title) && form.currentUrl == url);
                Menu(app, form, C001, "进入课程官网");
                showing("课程官网", official);
                // under Mono the page is seen only when the browser's window lies in panel1's, not in a hidden one
                Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
                // Mono keeps an internal Hwnd object for each window handle; ObjectFromHandle
                // finds it, and the browser's Hwnd must have panel1's as its Parent.
                Func<string, object> window = name => hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { ((Control)App.Field(form, name)).Handle });
                Assert.Same(app.Do(() => window("panel1")), app.Do(() => hwnd.GetProperty("Parent").GetValue(window("webBrowser1"))));
                Menu(app, form, C001, "进入教师学习中心");
                showing("教师学习中心", teacher);
                // Back and forward move between the two visited pages, each wait checking title
                // and currentUrl together.
                Item(app, form, "toolStripBtnBack");
                showing("课程官网", official);
                Item(app, form, "toolStripBtnForward");
                showing("教师学习中心", teacher);
                // The new-window button hands the current page's address to the system browser.
                Browser(app, teacher, () => Item(app, form, "toolStripBtnNewWindow"));

                // a file from a page (C002's teacher page): Mono's save dialog (its own form) is given a path and its Save
                // button pressed, then its Cancel button; the program saves the file itself, says when it is done, and
                // leaves the browser's download uncontinued
                string installer = "http://study-app.example/gameDownload/thinking_platform.zip";
                // A fresh random name under Courses, which Reset deletes, so no file from an
                // earlier run can satisfy the wait.
                string target = Path.Combine(App.Dir, "Courses", Guid.NewGuid().ToString("N") + ".zip");
                WindowAndLectureHallTests.SaveAs(app, target);
                Menu(app, form, C002, "进入教师学习中心");
                // Because of this, only the length is compared, fetched here once as the expected
                // size.
                int length = new WebClient().DownloadData(installer).Length;  // made afresh each time, stamped with the time
                byte[] saved = null;  // readable whole only once WebClient has closed the file
                // Reads throw IOException while the download still holds the file open; the wait
                // keeps trying until the length matches.
                app.WaitFor(() => { try { saved = File.ReadAllBytes(target); return saved.Length == length; } catch (IOException) { return false; } });
                // PK begins a ZIP archive.
                Assert.StartsWith("PK", Encoding.ASCII.GetString(saved));
                app.WaitFor(() => app.Messages.Contains("下载完毕！"));
                WindowAndLectureHallTests.SaveAs(app, target, "cancelButton");
                Menu(app, form, C002, "进入教师学习中心");
                // Answers empties once the save dialog has been answered; the one-second pause
                // gives any download time to create the file before the check that it is missing.
                app.WaitFor(() => app.Answers.Count == 0);
                System.Threading.Thread.Sleep(1000);
                Assert.False(File.Exists(target));
                // the network gone once the path is chosen: the failure is told, not a finished download
                WindowAndLectureHallTests.SaveAs(app, target);
                NoNetwork down = null;
                // Put first, this rule is called for every unanswered form on each tick. For the
                // DialogForm it makes one NoNetwork and returns false, so the form stays
                // unanswered and the SaveAs rule behind it still answers it.
                app.Answers.Insert(0, f => { if (f.GetType().Name == "DialogForm") down = down ?? new NoNetwork(); return false; });
                Menu(app, form, C002, "进入教师学习中心");
                // down is disposed even when the wait times out, and stays null if the dialog
                // never appeared.
                try { app.WaitFor(() => app.Messages.Last().StartsWith("下载文件时出错：")); }
                finally { down?.Dispose(); }
                // Only the first, finished download may have reported completion.
                Assert.Single(app.Messages, "下载完毕！");

                // The setting is written straight to the registry; the course website then goes to
                // the system browser instead of the window.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Jallatra\\CoursePlayer"))
                    key.SetValue("UrlOpenMethod", "System Browser");
                Browser(app, official, () => Menu(app, form, C001, "进入课程官网"));
            }
        }

        [Fact]
        public void J13_OptionsDialogSavesUrlOpenMethodOnOkOnly()
        {
            using (App app = new App())
            {
                MainForm form = StartTrial(app);
                bool loaded = false;
                // Registers an answer for the Options dialog, opened by the named menu item or
                // button: it records whether System Browser was checked on opening, picks the
                // choice and presses the button.
                Action<string, string, string> options = (item, choice, button) =>
                {
                    app.When<OptionForm>(f =>
                    {
                        loaded = ((RadioButton)App.Field(f, "rbSystemBrowser")).Checked;
                        ((RadioButton)App.Field(f, choice)).Checked = true;
                        App.Click(f, button);
                    });
                    Item(app, form, item);
                };
                options("选项ToolStripMenuItem", "rbSystemBrowser", "btnOK");
                Assert.Equal("System Browser", UrlOpenMethod());
                // Cancel keeps the stored value, and loaded shows that the dialog opened with the
                // value the first OK saved.
                options("toolStripBtnOption", "rbPlayerWindow", "btnCancel");
                Assert.True(loaded);
                Assert.Equal("System Browser", UrlOpenMethod());
                options("toolStripBtnOption", "rbPlayerWindow", "btnOK");
                Assert.Equal("Courseware Player Window", UrlOpenMethod());
            }
        }

        [Fact]
        public void J14_CardAndEvaluationManagementOpenSystemBrowserWithEncryptedOrganisation()
        {
            using (App app = new App())
            {
                // A start with the account's login, not the trial start used by the tests above.
                MainForm form = app.Start();
                // The card page carries course number 5 encrypted, with + escaped.
                string card = "http://www.coursesite.example/#/office/wlswCardPage?cosNum=" + CosNum();
                Browser(app, card, () => Item(app, form, "学习卡管理ToolStripMenuItem"));
                // The menu item and the toolbar button must each open the same address, and
                // Browser counts each opening separately.
                Browser(app, card, () => Item(app, form, "toolStripBtnCardManage"));
                Browser(app, Evaluation("C"), () => Item(app, form, "评测管理ToolStripMenuItem"));
                Browser(app, Evaluation("C"), () => Item(app, form, "toolStripBtnEvaluateManage"));
            }
        }

        [Fact]
        public void J14_GlobalVersionOpensCmsManagementAndGlobalEvaluation()
        {
            // The method runs in its own mono process with language.xml changed, so this process
            // never runs the program under those settings; a failure comes back as the child's
            // error output.
            Isolated.Run(typeof(CoursewareTests), nameof(GlobalVersionManagementPages));
        }

        /// <summary>
        /// Public and static so Isolated.Main can find it by name with GetMethod.
        /// </summary>
        public static void GlobalVersionManagementPages()
        {
            string settings = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "language.xml");
            string saved = File.ReadAllText(settings);
            File.WriteAllText(settings, "<LangSettings><CurrentLanguage>Chinese</CurrentLanguage><Verification>cms</Verification></LangSettings>");
            try
            {
                using (App app = new App())
                {
                    MainForm form = app.Start();
                    // The CMS address carries the account name, the MD5 of its password as
                    // ToolFunctions.CalculateMD5 gives it, and course number 5.
                    string cms = "http://203.0.113.10:9097/#/login?email=teacher01&password=" + ToolFunctions.CalculateMD5("Demo1234") + "&cosNum=5";
                    Browser(app, cms, () => Item(app, form, "因材施教管理ToolStripMenuItem"));
                    Browser(app, cms, () => Item(app, form, "toolStripBtnCMS"));
                    // The evaluation page uses l=G here, against l=C in the logged-in test above.
                    Browser(app, Evaluation("G"), () => Item(app, form, "评测管理ToolStripMenuItem"));
                }
            }
            finally
            {
                // Restored in finally, so a failing run still leaves the file as it was.
                File.WriteAllText(settings, saved);
            }
        }

        [Fact]
        public void IconIndexByFileTypeCoversEveryTypeAliasAndFallback()
        {
            // GetUninitializedObject gives a MainForm without running its constructor, so no
            // window is built just to call the instance method.
            object form = FormatterServices.GetUninitializedObject(typeof(MainForm));
            GC.SuppressFinalize(form);  // never constructed, so never to be finalized
            // Each row gives the expected icon index, then every type mapped to it, including
            // upper and mixed case spellings and the empty string, which falls back to 12 along
            // with swf.
            string[][] table =
            {
                new[] { "3", "mp4", "MP4", "chaptervideo", "ChapterVideo" }, new[] { "4", "pdf" }, new[] { "5", "piclist" },
                new[] { "6", "pic", "png", "jpg", "gif", "bmp", "chapterimg" }, new[] { "7", "word", "docx", "doc" },
                new[] { "8", "powerpoint", "pptx", "ppt" }, new[] { "9", "excel", "xlsx", "xls" }, new[] { "10", "text", "txt" },
                new[] { "11", "url", "chapterlink" }, new[] { "12", "swf", "" }
            };
            // The type is passed as the assertion message, so a failure names the type that mapped
            // wrongly.
            foreach (string[] row in table)
                foreach (string type in row.Skip(1))
                    Assert.True(int.Parse(row[0]) == (int)typeof(MainForm).GetMethod("getIconIndexByFileType", Any).Invoke(form, new object[] { type }), type);
        }

        [Fact]
        public void IsUnderCoursesFolderKeepsPathsInsideCourses()
        {
            // BaseDirectory ends in a separator, which GetDirectoryName drops: /app/bin/ gives
            // /app/bin, so the paths below join with one slash.
            string dir = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            Func<string, bool> under = path => (bool)typeof(MainForm).GetMethod("IsUnderCoursesFolder", Any).Invoke(null, new object[] { path });
            Assert.True(under(dir + "/Courses/C001/intro.mp4"));
            // A .. that stays inside Courses is accepted; ones that climb out, a sibling folder
            // whose name only begins with Courses, and a NUL character are all refused.
            Assert.True(under(dir + "/Courses/C001/../C002/readme.txt"));
            Assert.False(under(dir + "/Courses/../logininfo.xml"));
            Assert.False(under(dir + "/Courses/C001/../../../secret.txt"));
            Assert.False(under(dir + "/CoursesOther/a.txt"));
            Assert.False(under(dir + "/Courses/\0bad"));
        }

        private static MainForm StartTrial(App app)
        {
            // The login dialog is answered through its second tab's trial button, with the rule
            // registered before the main window is made.
            app.When<LoginForm>(f =>
            {
                ((TabControl)App.Field(f, "tabControl1")).SelectedTab = (TabPage)App.Field(f, "tabPage2");
                App.Click(f, "btnTrial");
            });
            MainForm form = app.Do(() => { MainForm f = new MainForm(); f.Show(); return f; });
            // Expanding every branch lets Click find the bounds of nested nodes.
            app.Do(() => { Tree(form).ExpandAll(); app.Messages.Clear(); });  // the start's messages belong to J1
            return form;
        }

        private static TreeView Tree(MainForm form) { return (TreeView)App.Field(form, "treeViewCourses"); }

        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            // Flattens the tree depth first, each node before its children.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        /// <summary>
        /// First throws when no node has the text; with duplicate texts, the earliest in that order
        /// wins.
        /// </summary>
        private static TreeNode Node(MainForm form, string text) { return Nodes(Tree(form).Nodes).First(n => n.Text == text); }

        /// <summary>A mouse press on the node's label, raised on the tree as a click there raises it.</summary>
        private static void Click(App app, MainForm form, string node, MouseButtons button = MouseButtons.Left)
        {
            app.Do(() =>
            {
                Rectangle r = Node(form, node).Bounds;
                // A point two pixels inside the label's top-left corner; OnMouseDown is protected,
                // so it is invoked by reflection with an event that carries that location.
                typeof(Control).GetMethod("OnMouseDown", Any).Invoke(Tree(form), new object[] { new MouseEventArgs(button, 1, r.X + 2, r.Y + 2, 0) });
            });
        }

        /// <summary>Right-clicks the node and clicks the item of the context menu the program set.</summary>
        private static void Menu(App app, MainForm form, string node, string item)
        {
            Click(app, form, node, MouseButtons.Right);
            // The right press makes the program set the tree's ContextMenu; its items are read on
            // the UI thread, and the wanted item must be among them before it is clicked.
            MenuItem[] items = app.Do(() => Tree(form).ContextMenu.MenuItems.Cast<MenuItem>().ToArray());
            Assert.Contains(item, items.Select(m => m.Text));
            app.Do(() => items.Single(m => m.Text == item).PerformClick());
        }

        /// <summary>Clicks a menu item or toolbar button of the main window, on its UI thread.</summary>
        private static void Item(App app, MainForm form, string name) { app.Do(() => App.Click(form, name)); }

        private static byte[] Original(string file) { return File.ReadAllBytes(Path.Combine(Data, file)); }

        /// <summary>Waits for the files whole under Courses/, their nodes black and 下载完成！ shown.</summary>
        private static void Downloaded(App app, MainForm form, params string[] files)
        {
            Func<string, string> local = file => Path.Combine(App.Dir, "Courses", file);
            // Done when the progress label reads finished, every file exists with the original's
            // length, and every node whose CoursewareNodeData.File is a prefix of a listed path is
            // black; a File of C001/pics, for example, matches C001/pics/p1.png.
            app.WaitFor(() => ((Label)App.Field(form, "lblProgress")).Text == "下载完成！"
                && files.All(f => File.Exists(local(f)) && new FileInfo(local(f)).Length == Original(f).Length)
                && Nodes(Tree(form).Nodes).Where(n => n.Tag is CoursewareNodeData d && files.Any(f => f.StartsWith(d.File))).All(n => n.ForeColor == Color.Black));
        }

        /// <summary>The one decrypted copy with that extension in the program's temp folder.</summary>
        private static string Temp(string ext) { return Directory.GetFiles(MainForm.AppTempFolder, "*_decrypt" + ext).Single(); }

        private static string UrlOpenMethod()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer"))
                return (string)key.GetValue("UrlOpenMethod");
        }

        /// <summary>
        /// + is escaped as %2B so that it stays a plus inside the query string.
        /// </summary>
        private static string CosNum() { return EncryptStringHelper.Encrypt("5", "<COSNUM_ENCRYPTION_KEY>").Replace("+", "%2B"); }

        private static string Evaluation(string lang) { return "http://www.coursesite.example/#/wlswpcxt?cosNum=" + CosNum() + "&l=" + lang; }

        /// <summary>Runs the action and waits until the system's browser (stand-in xdg-open) is handed the address.</summary>
        private static void Browser(App app, string url, Action action)
        {
            string log = Environment.GetEnvironmentVariable("XDG_OPEN_LOG");
            // Counts how often the exact address appears in the log, so a second opening of the
            // same address shows as a rise over the count taken before the action.
            Func<int> count = () => File.Exists(log) ? File.ReadAllLines(log).Count(l => l == url) : 0;
            int before = count();
            action();
            // Waits at most 10 seconds, not WaitFor's default of 30.
            app.WaitFor(() => count() > before, 10);
        }
    }
}
