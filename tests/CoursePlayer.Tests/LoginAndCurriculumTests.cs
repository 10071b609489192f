/*
 * End-to-end tests that drive the course player's windows through online login, offline and trial
 * use, saving settings and the curriculum center, then check the encrypted files it leaves behind.
 * Most tests open an App, register a When handler for a dialog expected during loading, start
 * MainForm on a background task with Launch, wait for the login dialog with LoginDialog and fill
 * it on the UI thread with LogIn. LoginDialog stores the message count in the shared static seen,
 * so Later returns only messages shown after the dialog opened. Tests that need another
 * language.xml run a static method in a separate process through Isolated. Close resets MainForm's
 * static login state, so a second Launch in the same App behaves as a fresh start.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CoursePlayer.Tests
{
    public class LoginAndCurriculumTests
    {
        /// <summary>
        /// Folder under App.Dir where license.json, courses.json and courses_trial.json are read
        /// back and decrypted.
        /// </summary>
        private static readonly string Courses = Path.Combine(App.Dir, "Courses");
        // beside CoursePlayer.exe: an isolated process's base folder, whose language.xml it reads
        private static readonly string ProgramDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
        /// <summary>
        /// Fields in the order LogIn fills them: user name, password and organisation number.
        /// Values are paired with these by index, so passing fewer values leaves the later fields
        /// as they are.
        /// </summary>
        private static readonly string[] LoginFields = { "txtUserName", "txtPassword", "txtCosNum" };

        [Fact]
        public void J2_LoginRefusesEmptyNameWrongPasswordAndOrganisationThenRemembersLoginAndSavesLicence()
        {
            using (App app = new App())
            {
                // Registered before launching because courses.json is missing in a fresh App, so
                // the curriculum center opens while the main window loads after login.
                app.When<CurriculumCenterForm>(ChooseFirstSeries);
                Task<MainForm> start = Launch(app);
                LoginForm login = LoginDialog(app);
                // With no earlier login in this App the offline button is disabled, unlike J4,
                // where a first start has already logged in online.
                Assert.False(app.Do(() => ((Button)App.Field(login, "btnOffline")).Enabled));
                LogIn(app, login, "", "Demo1234", "5");
                // An empty name produces two messages: the empty-name prompt followed by the
                // generic failure.
                Assert.Equal(new[] { "请输入用户名！", "登录失败！请重新登录。" }, Later(app));
                LogIn(app, login, "teacher01", "demo1234", "5");
                LogIn(app, login, "teacher01", "Demo1234", "6");      // COS6 instead of COS5
                LogIn(app, login, "teacher01", "Demo1234", "12345");  // the COS2Z address
                // After the lowercase password, the wrong organisation and the other address, the
                // dialog is still open and no access has been granted.
                Assert.True(app.Do(() => login.Visible) && !MainForm.IsAccess);
                // Four failures in all: the empty name, "demo1234" (the password is
                // case-sensitive), organisation 6 and 12345.
                Assert.Equal(4, Later(app).Count(m => m.StartsWith("登录失败！")));

                // Checked before the good login so that the credentials are written to
                // logininfo.xml.
                app.Do(() => ((CheckBox)App.Field(login, "checkBoxRemember")).Checked = true);
                LogIn(app, login, "teacher01", "Demo1234", "5");
                // The Launch task only completes once the dialog accepts and the main window has
                // loaded, so Shown waits for it.
                MainForm form = Shown(start);
                Assert.True(MainForm.IsAccess);
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(App.Dir, "logininfo.xml"));
                // Each stored element is encrypted: the plain name must not appear, yet each one
                // decrypts to exactly the typed value.
                string[] stored = new[] { "username", "password", "cosnum" }.Select(e => doc.SelectSingleNode("logininfo/" + e).InnerText).ToArray();
                Assert.DoesNotContain("teacher01", stored);
                Assert.Equal(new[] { "teacher01", "Demo1234", "5" }, stored.Select(s => EncryptStringHelper.Decrypt(s, "<LOGIN_INFO_KEY>")));
                string licence = EncryptStringHelper.Decrypt(File.ReadAllText(Path.Combine(Courses, "license.json")), "<LICENSE_KEY>");
                // Compared as JSON tokens so that formatting and whitespace in the decrypted
                // licence do not matter; this account's licence holds an empty data list.
                Assert.True(JToken.DeepEquals(JObject.Parse("{\"stat\":\"0\",\"data\":[]}"), JObject.Parse(licence)));

                // the next start fills the dialog from logininfo.xml; logging in without "remember" forgets it
                Close(app, form);
                start = Launch(app);
                login = LoginDialog(app);
                // The second dialog comes up already filled with the remembered values, read on
                // the UI thread.
                Assert.Equal(new[] { "teacher01", "Demo1234", "5" }, app.Do(() => LoginFields.Select(c => ((Control)App.Field(login, c)).Text).ToArray()));
                app.Do(() => ((CheckBox)App.Field(login, "checkBoxRemember")).Checked = false);
                LogIn(app, login, "li+wei", "Pa&ss=100%", "5");  // the signs reach the server as typed
                Shown(start);
                // Logging in with "remember" unchecked deletes the stored file rather than
                // updating it.
                Assert.False(File.Exists(Path.Combine(App.Dir, "logininfo.xml")));
            }
        }

        [Fact]
        public void J3_LoginByCmsAndVelravoAsLanguageXmlSelects()
        {
            // Each method gets its own process with language.xml set to Chinese plus that method,
            // since the program reads these settings per process.
            foreach (string method in new[] { "cms", "velravo" })
                Isolated.WithSettings("Chinese", method, () => Isolated.Run(typeof(LoginAndCurriculumTests), nameof(LogInByConfiguredMethod)));
        }

        /// <summary>
        /// Runs inside the isolated process; it is public and static so that Isolated.Run can find
        /// it by name.
        /// </summary>
        public static void LogInByConfiguredMethod()
        {
            using (App app = new App())
            {
                app.When<CurriculumCenterForm>(ChooseFirstSeries);
                Task<MainForm> start = Launch(app);
                LoginForm login = LoginDialog(app);
                LogIn(app, login, "teacher01", "demo1234", "5");
                LogIn(app, login, "teacher01", "Demo1234", "6");
                Assert.True(app.Do(() => login.Visible) && !MainForm.IsAccess, "a wrong password or organisation was let in");
                LogIn(app, login, "li+wei", "Pa&ss=100%", "5");  // the signs reach the server as typed
                MainForm form = Shown(start);
                // Under these methods both wrong attempts give the same generic failure, and there
                // is no extra prompt before it.
                Assert.Equal(new[] { "登录失败！请重新登录。", "登录失败！请重新登录。" }, Later(app));
                Assert.True(MainForm.IsAccess);
                // After a successful login the tree holds only the entry node.
                Assert.Equal(new[] { "备课入口" }, Names(app, Tree(form).Nodes));
            }
        }

        [Fact]
        public void J4_OfflineUseAfterAnOnlineLogin()
        {
            using (App app = new App())
            {
                // A first full start logs in online and Close keeps the stored files, so the next
                // dialog can offer offline use.
                Close(app, app.Start());
                Task<MainForm> start = Launch(app);
                LoginForm login = LoginDialog(app);
                LogIn(app, login, "teacher01", "wrong", "5");
                // After a failure the message now suggests offline use, because an earlier online
                // login exists.
                Assert.Equal(new[] { "登录失败！请重新登录，或者尝试离线使用。" }, Later(app));
                app.Do(() => App.Click(login, "btnOffline"));
                MainForm form = Shown(start);
                Assert.True(MainForm.IsOffline);
                // The window title gains the offline-mode suffix.
                Assert.EndsWith("（离线模式）", app.Do(() => form.Text));
                Assert.Equal(new[] { "备课入口" }, Names(app, Tree(form).Nodes));
            }
        }

        [Fact]
        public void J5_TrialFetchesStoresAndShowsTheTrialCourses()
        {
            using (App app = new App())
            {
                Task<MainForm> start = Launch(app);
                LoginForm login = LoginDialog(app);
                // The trial button lives on tabPage2, so that tab is selected before the click.
                app.Do(() =>
                {
                    ((TabControl)App.Field(login, "tabControl1")).SelectedTab = (TabPage)App.Field(login, "tabPage2");
                    App.Click(login, "btnTrial");
                });
                MainForm form = Shown(start);
                // The trial courses are stored encrypted with the course-file key, and their
                // properties keep the server's order: C001, then C002.
                JObject trial = JObject.Parse(EncryptStringHelper.Decrypt(File.ReadAllText(Path.Combine(Courses, "courses_trial.json")), "YOUR_PASSWORD"));
                Assert.Equal(new[] { "C001", "C002" }, trial.Properties().Select(p => p.Name));
                TreeView tree = Tree(form);
                Assert.Equal(new[] { "第一课 认识颜色", "第二课 办公文档" }, Names(app, tree.Nodes));
                TreeNode c001 = app.Do(() => tree.Nodes[0]);
                Assert.Equal(new[] { "视频与文档", "图片" }, Names(app, c001.Nodes));
                // Nothing has been downloaded, so the course, its first category and that
                // category's first item are all drawn in light grey.
                Assert.All(app.Do(() => new[] { c001, c001.Nodes[0], c001.Nodes[0].Nodes[0] }.Select(n => n.ForeColor).ToArray()), c => Assert.Equal(Color.LightGray, c));
                Assert.Equal("蜂堡课程平台 - 未来思维试用版系列", app.Do(() => form.Text));
                // no curriculum center in trial use: neither its menu item nor its toolbar button
                Assert.Equal(new[] { false, false }, app.Do(() => new[] { ((ToolStripMenuItem)App.Field(form, "课程中心ToolStripMenuItem")).Enabled, ((ToolStrip)App.Field(form, "toolStripMainWnd")).Items[0].Enabled }));
                Assert.Empty(Later(app));
            }
        }

        [Fact]
        public void J6_SettingsSavedToLanguageXmlAndProgramRestartedInThatLanguage()
        {
            // Beside the executable, so the restarted process and this test both see the same
            // file.
            string record = Path.Combine(ProgramDir, "ta-j6-record.txt");
            Func<string> saveAndRestart = () =>
            {
                File.Delete(record);
                Isolated.Run(typeof(LoginAndCurriculumTests), nameof(SaveSettingsAndRestart));
                // Polls for up to 300 × 100 ms = 30 s for the restarted process to write its
                // record.
                for (int i = 0; i < 300 && !File.Exists(record); i++) Thread.Sleep(100);
                // The placeholder makes the Equal assertion fail with a readable value when no
                // restart happened.
                string recorded = File.Exists(record) ? File.ReadAllText(record) : "no second generation";
                File.Delete(record);
                return recorded;  // read from language.xml by the restarted program
            };
            // velravo's button is hidden, so the user changes the language to Japanese and the verification to CMS
            Isolated.WithSettings("Chinese", "velravo", () => Assert.Equal("Japanese cms", saveAndRestart()));
            // without language.xml, the choices shown (Chinese and COS) are written to a new one
            Isolated.WithSettings("Chinese", "cos", () =>
            {
                // Removed inside WithSettings so that the save has to create a new language.xml.
                File.Delete(Path.Combine(ProgramDir, "language.xml"));
                Assert.Equal("Chinese cos", saveAndRestart());
            });
        }

        /// <summary>Saves the settings; the restarted process (same command line) records its language instead.</summary>
        public static void SaveSettingsAndRestart()
        {
            // Application.Restart starts a new process that inherits this process's environment,
            // so a variable set before saving marks the second generation. That process only
            // records what GlobalResource reads and returns.
            if (Environment.GetEnvironmentVariable("TA_J6_GENERATION") == "2")
            {
                File.WriteAllText(Path.Combine(ProgramDir, "ta-j6-record.txt"), GlobalResource.GetLanguage() + " " + GlobalResource.GetVerificationMethod());
                return;
            }
            App app = new App();
            Launch(app);
            LoginForm login = LoginDialog(app);
            try
            {
                // With no settings file, the choices shown are saved as they stand. The variable
                // is set first because the save restarts the program.
                if (!File.Exists(Path.Combine(ProgramDir, "language.xml")))
                {
                    Environment.SetEnvironmentVariable("TA_J6_GENERATION", "2");
                    app.Do(() =>
                    {
                        ((TabControl)App.Field(login, "tabControl1")).SelectedTab = (TabPage)App.Field(login, "tabPage3");
                        App.Click(login, "btnSaveSettings");
                    });
                    return;
                }
                string settings = File.ReadAllText(Path.Combine(ProgramDir, "language.xml"));
                Action choose = () =>
                {
                    ((TabControl)App.Field(login, "tabControl1")).SelectedTab = (TabPage)App.Field(login, "tabPage3");
                    ((RadioButton)App.Field(login, "rbJapanese")).PerformClick();
                    ((RadioButton)App.Field(login, "rbCMS")).PerformClick();
                };
                // answering Cancel keeps language.xml and puts the choices back
                app.MessageAnswer = DialogResult.Cancel;
                app.Do(() => { choose(); App.Click(login, "btnSaveSettings"); });
                // Cancel restores the radio buttons to the values from language.xml: Chinese and
                // the method whose button is hidden.
                Assert.Equal(new[] { true, true }, app.Do(() => new[] { "rbChinese", "rbVelravo" }.Select(r => ((RadioButton)App.Field(login, r)).Checked).ToArray()));
                Assert.Equal(settings, File.ReadAllText(Path.Combine(ProgramDir, "language.xml")));
                app.MessageAnswer = DialogResult.OK;
                // Set before the confirmed save so that the restarted process sees generation 2.
                Environment.SetEnvironmentVariable("TA_J6_GENERATION", "2");
                app.Do(() => { choose(); App.Click(login, "btnSaveSettings"); });
                Assert.False(login.Visible, "the program was not restarted");  // Application.Restart closes every window
                // The confirmation appears once for each of the two save attempts.
                Assert.Equal(2, Later(app).Count(m => m == "设置将被保存，程序将被重新启动。您确定要继续吗？"));
            }
            finally
            {
                // If no restart closed the windows, the message loop is ended explicitly.
                if (login.Visible) app.Do(() => Application.Exit());  // else this process would not end
            }
        }

        [Fact]
        public void J7_CurriculumCenterStoresTheChosenSeriesFromStartMenuAndToolbar()
        {
            using (App app = new App())
            {
                int shown = 0;
                app.When<CurriculumCenterForm>(f => { shown++; ChooseFirstSeries(f); });
                Task<MainForm> start = Launch(app);
                LogIn(app, LoginDialog(app), "teacher01", "Demo1234", "5");
                MainForm form = Shown(start);
                // The center opened exactly once during the first start, because no courses.json
                // existed yet.
                Assert.Equal(1, shown);  // courses.json was missing
                // The series file is fetched straight from the test server and must match the
                // decrypted courses.json.
                string served = new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString("http://files.example/courses_s01.json");
                string coursesFile = Path.Combine(Courses, "courses.json");
                Assert.True(JToken.DeepEquals(JObject.Parse(served), JObject.Parse(EncryptStringHelper.Decrypt(File.ReadAllText(coursesFile), "YOUR_PASSWORD"))));
                Assert.Equal("蜂堡课程平台 - 示例系列课程", app.Do(() => form.Text));

                bool cancelShown = false;
                // Replaces the handler. When opened from the menu, the center shows a Cancel
                // button, and clicking it leaves everything as it was.
                app.When<CurriculumCenterForm>(f => { cancelShown = ((Button)App.Field(f, "btnCancel")).Visible; App.Click(f, "btnCancel"); });
                app.Do(() => App.Click(form, "课程中心ToolStripMenuItem"));
                Assert.True(cancelShown, "the File menu did not open the center");

                File.Delete(coursesFile);
                // The stored file, the title and the tree are cleared, so the toolbar choice that
                // follows must rebuild all three.
                app.Do(() => { form.Text = ""; Tree(form).Nodes.Clear(); });
                app.When<CurriculumCenterForm>(ChooseFirstSeries);
                app.Do(() => App.Click(form, "toolStripBtnCurriculumCenter"));
                Assert.Equal("蜂堡课程平台 - 示例系列课程", app.Do(() => form.Text));
                Assert.Equal(new[] { "备课入口" }, Names(app, Tree(form).Nodes));
                Assert.Empty(Later(app));
            }
        }

        [Fact]
        public void J7_CurriculumCenterOpensItselfOnlyWhenTheServersCurriculumIsNewer()
        {
            using (App app = new App())
            {
                int shown = 0;
                bool cancelShown = true;
                // Counts each opening, records whether Cancel was visible, and chooses the first
                // series.
                Action<CurriculumCenterForm> answer = f => { shown++; cancelShown = ((Button)App.Field(f, "btnCancel")).Visible; ChooseFirstSeries(f); };
                app.When(answer);
                Close(app, app.Start(chooseSeries: false));
                Assert.Equal(1, shown);  // courses.json missing
                app.When(answer);
                Close(app, app.Start(chooseSeries: false));
                // A second start with a matching local version does not open the center at all.
                Assert.Equal(1, shown);  // the same version as the server's: the answer stays unused

                string definition = Path.Combine(App.Dir, "Courses_Series_Definition", "courses_series_definition.json");
                JObject local = JObject.Parse(EncryptStringHelper.Decrypt(File.ReadAllText(definition), "YOUR_DECRYPTION_PASSWORD"));
                // Lowering the local series version below the server's makes the next start open
                // the center on its own.
                local["S01"]["version"] = "0.9.0";
                File.WriteAllText(definition, EncryptStringHelper.Encrypt(local.ToString(), "YOUR_DECRYPTION_PASSWORD"));
                app.Start(chooseSeries: false);
                Assert.Equal(2, shown);
                // When the center opens itself for a newer curriculum, Cancel is hidden.
                Assert.False(cancelShown);
            }
        }

        [Fact]
        public void J8_CourseTreeIsLicenceFilteredWithCategoriesGreyUntilDownloaded()
        {
            using (App app = new App())
            {
                Close(app, app.Start());
                // A licence with stat "1" that lists only C001, encrypted with the licence key.
                File.WriteAllText(Path.Combine(Courses, "license.json"), EncryptStringHelper.Encrypt("{\"stat\":\"1\",\"data\":[{\"Course_Num\":\"C001\"}]}", "<LICENSE_KEY>"));
                Directory.CreateDirectory(Path.Combine(Courses, "C001"));
                // A non-empty file in the C001 folder stands for downloaded material, which is
                // what keeps some nodes from being grey.
                File.WriteAllText(Path.Combine(Courses, "C001", "lesson.pdf"), "downloaded");
                Task<MainForm> start = Launch(app);
                LoginForm login = LoginDialog(app);
                app.Do(() => App.Click(login, "btnOffline"));
                TreeView tree = Tree(Shown(start));
                // The tree keeps the entry node plus only the licensed course, C001.
                Assert.Equal(new[] { "备课入口", "第一课 认识颜色" }, Names(app, tree.Nodes));
                TreeNode c001 = app.Do(() => tree.Nodes[1]);
                Assert.Equal(new[] { "视频与文档", "图片" }, Names(app, c001.Nodes));
                Assert.Equal(new[] { "课程视频", "课程讲义", "颜色图集", "封面图片" }, app.Do(() => c001.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text).ToArray()));
                // grey: the url course, C001, its categories, then 课程视频 课程讲义 颜色图集 封面图片
                Assert.Equal(new[] { false, false, false, true, true, false, true, true },
                    app.Do(() => new[] { tree.Nodes[0], c001, c001.Nodes[0], c001.Nodes[1], c001.Nodes[0].Nodes[0], c001.Nodes[0].Nodes[1], c001.Nodes[1].Nodes[0], c001.Nodes[1].Nodes[1] }
                        .Select(n => n.ForeColor == Color.LightGray).ToArray()));
                Assert.Empty(Later(app));
            }
        }

        /// <summary>Shows the main window as Program.Main does, without waiting for its login dialog.</summary>
        private static Task<MainForm> Launch(App app)
        {
            // Builds and shows the form on the UI thread through app.Do inside Task.Run. The test
            // thread stays free to answer the login dialog, and the task's result arrives once
            // loading finishes.
            return Task.Run(() => app.Do(() => { MainForm form = new MainForm(); form.Show(); return form; }));
        }

        /// <summary>
        /// Message count when the last login dialog appeared; Later skips that many messages.
        /// </summary>
        private static int seen;

        private static LoginForm LoginDialog(App app)
        {
            // Waits until the dialog is both open and visible, then records the count so that
            // messages from the start itself are excluded.
            app.WaitFor(() => app.Open<LoginForm>() != null && app.Open<LoginForm>().Visible);
            seen = app.Messages.Count;
            return app.Open<LoginForm>();
        }

        /// <summary>The messages since the login dialog opened (those before it belong to the start, J1).</summary>
        private static string[] Later(App app) { return app.Messages.Skip(seen).ToArray(); }

        private static MainForm Shown(Task<MainForm> start)
        {
            // Gives loading 60 s before failing with a message, instead of blocking forever.
            Assert.True(start.Wait(60000), "the main window did not finish loading");
            return start.Result;
        }

        private static void LogIn(App app, LoginForm login, params string[] values)
        {
            app.Do(() =>
            {
                // Values map to LoginFields by position; the click runs in the same UI-thread
                // call.
                for (int i = 0; i < values.Length; i++) App.Text(login, LoginFields[i], values[i]);
                App.Click(login, "btnOK");
            });
        }

        private static void ChooseFirstSeries(CurriculumCenterForm f)
        {
            ((ListBox)App.Field(f, "listBoxSeries")).SelectedIndex = 0;
            // Picks the first listed series and confirms it.
            App.Click(f, "btnOK");
        }

        /// <summary>Closes the main window and forgets the login, keeping the stored files, for a second start.</summary>
        private static void Close(App app, MainForm form)
        {
            // The static tray icon and the form are disposed on the UI thread so the next MainForm
            // can create its own icon.
            app.Do(() => { MainForm.notifyIcon.Dispose(); form.Dispose(); });
            MainForm.CourseNumList.Clear();
            // The static course list and the login flags survive disposal of the form, so they are
            // cleared by hand.
            MainForm.IsAccess = MainForm.IsOffline = false;
        }

        private static TreeView Tree(MainForm form) { return (TreeView)App.Field(form, "treeViewCourses"); }

        private static string[] Names(App app, TreeNodeCollection nodes)
        {
            // Node texts are read on the UI thread.
            return app.Do(() => nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }
    }
}
