/*
 * Main window of a courseware player that shows one kind of content at a time in a shared area: a
 * video player, a PDF viewer, a picture list, a single picture, a text box, or an embedded
 * Chromium browser. InitializeDesktop switches between these views. MainForm_Load runs startup in
 * order: it sets folder permissions and creates the folders, shows a modal login, reads and writes
 * registry settings, hides menu items by edition, trial, language and offline state, checks for
 * new versions when online, and fills the course tree. Files matching "*_decrypt*" in
 * AppTempFolder are deleted at startup, when the user exits through the close dialog, and from the
 * tray Exit item. A user close asks whether to exit or go to the tray icon, which brings the
 * window back. Web pages open either in the embedded browser or in the system browser, depending
 * on the UrlOpenMethod registry value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using PdfiumViewer;
using WMPLib;
using CefSharp;
using CefSharp.WinForms;

namespace CoursePlayer
{
    public partial class MainForm : Form
    {
        private WebClient webClient;

        /// <summary>
        /// Tray icon built in the constructor. It is static, so it can be reached without a
        /// MainForm reference, and each MainForm constructed assigns a new icon to it.
        /// </summary>
        public static NotifyIcon notifyIcon;
        /// <summary>
        /// Tray right-click menu with an "open" item and an "exit" item, both built in the
        /// constructor.
        /// </summary>
        private ContextMenuStrip contextMenu;

        /// <summary>
        /// Last address reported by the embedded browser's AddressChanged event; the New Window
        /// button opens this address in the system browser. It stays null until the browser reports
        /// its first address.
        /// </summary>
        public string currentUrl;

        private WebClient _webClient;
        private BackgroundWorker _worker;
        private string _serverFileToDownload;

        private IContainer components;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;
        private Panel panel1;
        private TreeView treeViewCourses;
        private Label lblProgress;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem 文件ToolStripMenuItem;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        private ToolStripMenuItem 帮助ToolStripMenuItem;
        private ToolStripMenuItem 关于蜂堡课程平台ToolStripMenuItem;
        private Panel panel2;
        private ToolStripMenuItem 课程中心ToolStripMenuItem;
        private ImageList imageList1;
        private PdfViewer pdfViewer1;
        private PictureBox pictureBox1;
        private TextBox textBox1;
        private FlowLayoutPanel flowLayoutPanel1;
        private WebBrowser webBrowser1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripBtnBack;
        private ToolStripButton toolStripBtnForward;
        private ToolStripButton toolStripBtnZoomin;
        private ToolStripButton toolStripBtnZoomout;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripSeparator menuSeparator_File_1;
        private ProgressBar progressBar1;
        private Button btnCancelDownload;
        private GroupBox groupBoxDownload;
        private BackgroundWorker backgroundWorker1;
        private ToolStripMenuItem 工具ToolStripMenuItem;
        private ToolStripMenuItem 选项ToolStripMenuItem;
        private ToolStripSeparator menuSeparator_Tool_1;
        private ToolStripButton toolStripBtnNewWindow;
        private ToolStripMenuItem 关于本电脑ToolStripMenuItem;
        private ToolStrip toolStripMainWnd;
        private ToolStripButton toolStripBtnCurriculumCenter;
        private ToolStripSeparator separator_Toolbar_1;
        private ToolStripButton toolStripBtnCardManage;
        private ToolStripButton toolStripBtnEvaluateManage;
        private ToolStripButton toolStripBtnOption;
        private ToolStripSeparator separator_Toolbar_2;
        private ImageList imageListMainWnd;
        private ToolStripSeparator menuSeperator_Help_1;
        private ToolStripMenuItem 检测是否有新版本ToolStripMenuItem;
        private ToolStripMenuItem 因材施教管理ToolStripMenuItem;
        private ToolStripButton toolStripBtnCMS;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ComboBox comboBoxClass;
        private TreeView treeViewLectureHall;
        private Button btnActivity;
        private ComboBox comboBoxYear;
        private ComboBox comboBoxPartition;
        private Button btnCourse;
        private Button btnStartBeeClass;
        private ToolTip toolTip1;
        private ToolStripMenuItem 未来思维ToolStripMenuItem;
        private ToolStripMenuItem 下载蜂堡未来思维互动平台ToolStripMenuItem1;
        private ToolStripSeparator menuSeparator_Weilai_1;
        private ToolStripMenuItem 学习卡管理ToolStripMenuItem;
        private ToolStripMenuItem 评测管理ToolStripMenuItem;
        private Button btnBeeclassInfo;
        private ToolStripButton toolStripBtnBeeclass;
        private Button btnStartCloudDisk;
        private ToolStripMenuItem 我的讲堂ToolStripMenuItem;
        private ToolStripMenuItem 启动蜜小蜂讲堂ToolStripMenuItem;
        private ToolStripMenuItem 启动蜂堡云盘ToolStripMenuItem;
        private ToolStripMenuItem 下载蜂堡云盘ToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripBtnCloudDisk;
        private ToolStripSeparator separator_Toolbar_3;

        public MainForm()
        {
            InitializeComponent();

            // The Chromium browser is created in code and placed inside webBrowser1, which then
            // only serves as its container. The back, forward and load code reach the browser as
            // webBrowser1.Controls[0], so it must stay the first child of webBrowser1.
            ChromiumWebBrowser browser = new ChromiumWebBrowser();
            // The download handler receives this form, so downloads the page starts are handled
            // with access to the window.
            browser.DownloadHandler = new DownloadHandler(this);
            browser.AddressChanged += Browser_AddressChanged;
            browser.LoadingStateChanged += Browser_LoadingStateChanged;
            browser.Dock = DockStyle.Fill;
            this.webBrowser1.Controls.Add(browser);
            // Mono's WebBrowser makes its window before it has a parent and leaves it under a hidden window when it is
            // added to panel1, so the page is not seen: added again, in its place, once panel1 has its window, it moves in
            this.panel1.HandleCreated += (s, e) =>
            {
                // Re-adding a control appends it to the end of the collection, so the saved index
                // is put back afterwards to keep the browser's stacking order relative to the
                // other viewers in panel1.
                int index = this.panel1.Controls.GetChildIndex(this.webBrowser1);
                this.webBrowser1.Parent = null;
                this.panel1.Controls.Add(this.webBrowser1);
                this.panel1.Controls.SetChildIndex(this.webBrowser1, index);
            };

            // The font family name comes from GlobalResource, so it follows the UI language. The
            // text box starts at 30 pt, and the zoom buttons change it one point at a time.
            lblProgress.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            textBox1.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            treeViewCourses.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));

            // The Japanese UI needs a wider progress label and panel to fit its text.
            if (GlobalResource.GetLanguage() == "Japanese")
            {
                this.lblProgress.Size = new System.Drawing.Size(210, 16);
                this.panel2.Size = new System.Drawing.Size(220, 28);
            }

            // Tray menu captions are localised; the items call OpenMenuItem_Click and
            // ExitMenuItem_Click.
            contextMenu = new ContextMenuStrip();
            contextMenu.Items.Add(GlobalResource.GetString("打开蜂堡课程平台"), null, OpenMenuItem_Click);
            contextMenu.Items.Add(GlobalResource.GetString("退出"), null, ExitMenuItem_Click);

            // The tray icon is made from the same resource bitmap that MainForm_Load later uses
            // for the window icon.
            Icon notifyicon = Icon.FromHandle(CoursePlayer.Properties.Resources._16_kaeru.GetHicon());
            // 创建Notifyicon对象
            notifyIcon = new NotifyIcon();
            // 设置系统托盘的图标
            notifyIcon.Icon = notifyicon;
            // 显示图标
            notifyIcon.Visible = true;
            // 设置鼠标指向图标时的提示字符串
            notifyIcon.Text = GlobalResource.GetString("蜂堡课程平台");
            // 设置上下文菜单
            notifyIcon.ContextMenuStrip = contextMenu;
            // 绑定鼠标单击事件
            notifyIcon.MouseClick += NotifyIcon_MouseClick;
            // A double click with any button restores the window; a single click restores only on
            // the left button (see NotifyIcon_MouseClick).
            notifyIcon.MouseDoubleClick += NotifyIcon_MouseDoubleClick;

            // Hooked here so that every user close goes through the close-option dialog.
            this.FormClosing += MainForm_FormClosing;

            // The window starts maximised, and every restore path from the tray maximises it
            // again.
            this.WindowState = FormWindowState.Maximized;
            this.AutoScaleMode = AutoScaleMode.Dpi;
        }



        private void MainForm_Load(object sender, EventArgs e)
        {
            // One message serves both permission checks below; it is shown whenever
            // SetFullControlForUsers returns -1.
            string realmsg = GlobalResource.GetString("SetFullControlForUsers()执行时发生了错误，首次启动时请请尝试从鼠标右键菜单选择以管理员身份运行！如果仍然不能解决问题，那么需要手动设置目录权限。");
            string installerPath = AppDomain.CurrentDomain.BaseDirectory;
            // The install directory is checked first and on its own; a failure only shows the
            // message, and startup goes on.
            if(ToolFunctions.SetFullControlForUsers(installerPath, true) == -1)
            {
                MessageBox.Show(realmsg);
            }           

            // AppTempFolder is set here, before any deletion of decrypted files. The folder name
            // is the output of EncryptStringHelper.Encrypt on a fixed string.
            string tempFolderName = EncryptStringHelper.Encrypt("CoursePlayer", "<TEMP_FOLDER_KEY>");
            AppTempFolder = Path.Combine(Path.GetTempPath(), tempFolderName);
            string installFolderCourses = Path.Combine(installerPath, "Courses");
            string installFolderDefinition = Path.Combine(installerPath, "Courses_Series_Definition");
            // Any exception from creating a folder or setting permissions is shown as a message,
            // and Load still goes on to the login dialog.
            try
            {
                if (!Directory.Exists(AppTempFolder))
                {
                    Directory.CreateDirectory(AppTempFolder);
                }
                if (!Directory.Exists(installFolderCourses))
                {
                    Directory.CreateDirectory(installFolderCourses);
                }
                if (!Directory.Exists(installFolderDefinition))
                {
                    Directory.CreateDirectory(installFolderDefinition);
                }
                // The || short-circuits, so after the first -1 the remaining folders are not
                // processed, and only one message is shown.
                if ((ToolFunctions.SetFullControlForUsers(installFolderCourses, false) == -1) ||
                    (ToolFunctions.SetFullControlForUsers(installFolderDefinition, false) == -1) ||
                    (ToolFunctions.SetFullControlForUsers(AppTempFolder, false) == -1))
                {
                    MessageBox.Show(realmsg);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            
            // ShowDialog blocks Load until the login form closes; IsAccess is read only after
            // that.
            LoginForm loginFrm = new LoginForm();
            loginFrm.ShowDialog();

            // Without access the application exits, and the return stops the rest of the setup
            // from running on a form that is closing.
            if (!IsAccess)
            {
                Application.Exit();
                return;
            }

            // The course folder is named after COSNUM; for example, COSNUM "12" gives
            // Courses\NORMERO12 under the base directory.
            MyNormeroCourseFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Courses", "NORMERO" + COSNUM.ToString());
            try {
                if (!Directory.Exists(MyNormeroCourseFolder)) { Directory.CreateDirectory(MyNormeroCourseFolder); }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }

            // The key is opened read-only first and created when missing; the key handle that
            // CreateSubKey returns is closed and the key reopened below.
            RegistryKey registryKey;
            registryKey = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer");
            if (registryKey == null)
            {
                registryKey = Registry.CurrentUser.CreateSubKey("Software\\Jallatra\\CoursePlayer");
                registryKey.Close();
            }

            registryKey = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer");
            if (registryKey != null)
            {
                // GetValue returns null when the value is absent; the title gets " - name" only
                // for a non-empty value.
                string currName = (string)registryKey.GetValue("CurriculumName");
                registryKey.Close();
                if (currName != null)
                {
                    if (!currName.Equals(""))
                    {
                        this.Text = GlobalResource.GetString("蜂堡课程平台") + " - " + currName;
                    }
                }
            }

            // The key is reopened with write access to record the entry assembly's directory as
            // InstallDirectory on every start.
            registryKey = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer", true);
            if (registryKey != null)
            {
                var assemblyLocation = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                registryKey.SetValue("InstallDirectory", assemblyLocation);
                registryKey.Close();
            }


            Icon mainFormIcon = Icon.FromHandle(CoursePlayer.Properties.Resources._16_kaeru.GetHicon());
            this.Icon = mainFormIcon;

            // After setNormeroVisibleStatus, the blocks below only hide or disable items, so an
            // item turned off by one block stays off whatever the later blocks do.
            setNormeroVisibleStatus();
            if (GlobalResource.IsGlobalVersion())
            {
                this.学习卡管理ToolStripMenuItem.Visible = false;
                this.toolStripBtnCardManage.Visible = false;
            }
            else
            {
                this.因材施教管理ToolStripMenuItem.Visible = false;

                this.menuSeparator_Tool_1.Visible = false;
                this.toolStripBtnCMS.Visible = false;
            }
            // The trial edition fixes the curriculum name and replaces any title set from the
            // registry above.
            if (CommonConst.IS_TRIAL)
            {
                this.课程中心ToolStripMenuItem.Enabled = false;
                this.toolStripBtnCurriculumCenter.Enabled = false;

                this.未来思维ToolStripMenuItem.Visible = false;

                this.因材施教管理ToolStripMenuItem.Visible = false;
                this.toolStripBtnCardManage.Visible = false;
                this.toolStripBtnEvaluateManage.Visible = false;
                this.separator_Toolbar_2.Visible = false;
                this.toolStripBtnCMS.Visible = false;

                CurriculumName = GlobalResource.GetString("未来思维试用版系列");
                this.Text = GlobalResource.GetString("蜂堡课程平台") + " - " + CurriculumName;
            }
            // Every language other than Chinese hides the download item and its separator.
            if (!GlobalResource.GetLanguage().Equals("Chinese"))
            {
                this.下载蜂堡未来思维互动平台ToolStripMenuItem1.Visible = false;
                this.menuSeparator_Weilai_1.Visible = false;
            }

            // Offline mode hides the network features, skips both version checks and adds an
            // offline suffix to the title.
            if (IsOffline)
            {
                this.课程中心ToolStripMenuItem.Enabled = false;

                this.工具ToolStripMenuItem.Visible = false;
                this.检测是否有新版本ToolStripMenuItem.Visible = false;

                this.toolStripBtnCurriculumCenter.Enabled = false;
                this.separator_Toolbar_1.Visible = false;
                this.toolStripBtnCardManage.Visible = false;
                this.toolStripBtnEvaluateManage.Visible = false;
                this.separator_Toolbar_2.Visible = false;
                this.toolStripBtnBeeclass.Visible = false;
                this.toolStripBtnCloudDisk.Visible = false;
                this.separator_Toolbar_3.Visible = false;
                this.toolStripBtnCMS.Visible = false;
                this.toolStripBtnOption.Visible = false;

                this.Text = this.Text + GlobalResource.GetString("（离线模式）");
            }
            else
            {
                // Only online: needUpdate is filled by CheckPlatformNewVersion but not used
                // afterwards, and checkVersion3rdBit is passed as false.
                CheckCurriculumNewVersion();
                bool needUpdate = false;
                bool checkVersion3rdBit = false;
                CheckPlatformNewVersion(out needUpdate, checkVersion3rdBit);
            }

            // Decrypted temp files left by an earlier run are removed before any course can be
            // opened.
            ToolFunctions.DeleteFilesWithWildCards(AppTempFolder, "*_decrypt*");

            // The no-argument reset does not change the toolbar, so toolStrip1 is hidden
            // explicitly.
            InitializeDesktop();
            this.toolStrip1.Visible = false;
            refreshTreeview();
            // An empty tree after refreshing means the account has no rights to this course
            // series, and the label says so.
            if (this.treeViewCourses.Nodes.Count == 0)
            {
                this.lblProgress.Text = GlobalResource.GetString("您没有该系列课程的权限");
            }
        }

        private void MainForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            try
            {
                // Only a user close is intercepted; Application.Exit and system shutdown close the
                // form without the dialog or the temp cleanup done here.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    // Cancel is set first so that the cancel and tray choices keep the form open;
                    // only the exit choice sets it back to false.
                    e.Cancel = true;

                    CloseOptionForm closeOptionFrm = new CloseOptionForm();
                    closeOptionFrm.StartPosition = FormStartPosition.CenterScreen;
                    closeOptionFrm.ShowDialog();

                    if (closeOptionFrm.bCancel)
                    {
                        return;
                    }
                    // A minimised, hidden window leaves the taskbar and comes back only through
                    // the tray icon or its menu.
                    if (closeOptionFrm.bMinimumToTray)
                    {
                        this.WindowState = FormWindowState.Minimized;
                        this.Hide();
                    }
                    else
                    {
                        e.Cancel = false;

                        // The viewers are emptied before the delete, so nothing shown is still in
                        // use when the decrypted files are removed.
                        if (this.pictureBox1.Image != null)
                        {
                            pictureBox1.Image.Dispose();
                            pictureBox1.Image = null;
                        }

                        if (this.pdfViewer1.Document != null)
                        {
                            pdfViewer1.Document.Dispose();
                            pdfViewer1.Document = null;
                        }

                        ToolFunctions.DeleteFilesWithWildCards(AppTempFolder, "*_decrypt*");
                    }
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Minimising in any way hides the form, the same as the tray choice in the close dialog.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == WindowState)
            {
                this.Hide();
            }
        }

        private void NotifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button restores here; the right button is left to the tray context
            // menu.
            if (e.Button == MouseButtons.Left)
            {
                this.Show();
                this.WindowState = FormWindowState.Maximized;
            }
        }

        private void NotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Temp cleanup runs here because Application.Exit closes the form with
        /// CloseReason.ApplicationExitCall, which skips the cleanup in MainForm_FormClosing.
        /// </summary>
        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            ToolFunctions.DeleteFilesWithWildCards(AppTempFolder, "*_decrypt*");
            Application.Exit();
        }

        private void OpenMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Maximized;
        }

        private void axWindowsMediaPlayer1_DoubleClickEvent(object sender, AxWMPLib._WMPOCXEvents_DoubleClickEvent e)
        {

        }

        private void axWindowsMediaPlayer1_MouseDownEvent(object sender, AxWMPLib._WMPOCXEvents_MouseDownEvent e)
        {
            // A left click on the video toggles between playing and paused; other play states,
            // such as stopped, are left unchanged.
            if (e.nButton == 1)
            {
                if (this.axWindowsMediaPlayer1.playState == WMPPlayState.wmppsPlaying)
                {
                    this.axWindowsMediaPlayer1.Ctlcontrols.pause();
                }
                else if (this.axWindowsMediaPlayer1.playState == WMPPlayState.wmppsPaused)
                {
                    this.axWindowsMediaPlayer1.Ctlcontrols.play();
                }
            }
        }

        /// <summary>
        /// After a playback error, the cached temp copy of the selected courseware is deleted so
        /// that a new download can replace it, and the node is marked red.
        /// </summary>
        private void axWindowsMediaPlayer1_MediaError(object sender, AxWMPLib._WMPOCXEvents_MediaErrorEvent e)
        {
            MessageBox.Show(GlobalResource.GetString("无法播放媒体文件！文件可能已损坏，请点击鼠标右键重新下载。"), GlobalResource.GetString("提示"));
            TreeNode theNode = this.treeViewCourses.SelectedNode;

            CoursewareNodeData thetag = theNode.Tag as CoursewareNodeData;
            // GetDirectoryName trims the trailing separator of BaseDirectory; for example, File
            // "s1/a.mp4" gives "<base>/Courses/s1/a.mp4", which GetTempFileFullPath maps to its
            // temp copy.
            string serverFileToDownload = Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + thetag.File;
            string tempFilePath = GetTempFileFullPath(serverFileToDownload);

            if (File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            this.lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
            // Red marks the tree node whose file failed to play.
            theNode.ForeColor = Color.Red;
        }

        private void PictureBox_Click(object sender, EventArgs e)
        {
            PictureBox curPic = (PictureBox)sender;
            // The viewer dialog gets the image, the box it came from and the picture list, and it
            // blocks until closed.
            ShowPicForm showFrm = new ShowPicForm(curPic.Image, curPic, this.flowLayoutPanel1);
            showFrm.ShowDialog();
        }

        /// <summary>
        /// Shows a PDF in three steps: it disposes the old document, resets the area, loads the new
        /// file, and then shows only the PDF viewer. Passing showPdf true keeps the new document
        /// from being replaced with the empty PDF. If loading throws, the area stays in the reset
        /// state with the video player showing.
        /// </summary>
        private void OpenPdfDocument(string fileName)
        {
            try
            {
                if (this.pdfViewer1.Document != null)
                {
                    pdfViewer1.Document.Dispose();
                }
                InitializeDesktop();

                pdfViewer1.Document = PdfiumViewer.PdfDocument.Load(this, fileName);

                InitializeDesktop(false, true, false, false, false, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(GlobalResource.GetString("文件无法正常打开，请重新下载！") + ex.Message, GlobalResource.GetString("提示"));
            }
        }

        /// <summary>
        /// Controls[0] is the Chromium browser that the constructor placed inside webBrowser1.
        /// </summary>
        private void toolStripBtnBack_Click(object sender, EventArgs e)
        {
            ((ChromiumWebBrowser)this.webBrowser1.Controls[0]).Back();
        }

        private void toolStripBtnForward_Click(object sender, EventArgs e)
        {
            ((ChromiumWebBrowser)this.webBrowser1.Controls[0]).Forward();
        }

        /// <summary>
        /// Opens the embedded browser's current address in the system browser; any failure,
        /// including a null address, ends in the message.
        /// </summary>
        private void toolStripBtnNewWindow_Click(object sender, EventArgs e)
        {
            try
            {
                ToolFunctions.OpenInSystemBrowser(currentUrl);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
            }
        }

        private void toolStripBtnZoomin_Click(object sender, EventArgs e)
        {
            // Convert.ToInt32 rounds to the nearest even integer on a tie, so 10.5 pt becomes 10
            // and then 11; the text box starts at 30, so the first click gives 31.
            int fsize = Convert.ToInt32(this.textBox1.Font.SizeInPoints);
            this.textBox1.Font = new Font(this.textBox1.Font.FontFamily, fsize + 1, this.textBox1.Font.Style);
        }

        private void toolStripBtnZoomout_Click(object sender, EventArgs e)
        {
            int fsize = Convert.ToInt32(this.textBox1.Font.SizeInPoints);
            // One point is the lower bound: at 1 pt the click does nothing, so the size never
            // reaches 0.
            if (fsize <= 1) return;
            this.textBox1.Font = new Font(this.textBox1.Font.FontFamily, fsize - 1, this.textBox1.Font.Style);
        }

        private void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps currentUrl in step with every navigation, including back and forward.
        /// </summary>
        private void Browser_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            this.currentUrl = e.Address;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke, which blocks the caller until the label is
        /// updated. A value of 0 leaves the label unchanged, 1 to 99 shows a percentage (42 shows
        /// "... 42%"), and any other value restores the application name.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            this.Invoke(new Action(() => {
                if (progress != 0)
                {
                    if (progress > 0 && progress < 100)
                    {
                        lblProgress.Text = string.Format(GlobalResource.GetString("网站文件下载进度") + " {0}%", progress.ToString());
                    }
                    else
                    {
                        lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
                    }
                }
            }));
        }

        /// <summary>
        /// The url argument is either an address or one of three localised command names that open
        /// fixed web pages. Every branch first switches the area to the browser view, even those
        /// that then use the system browser.
        /// </summary>
        private void ShowPageInRequiredWebBrowser(string url)
        {
            InitializeDesktop(false, false, false, false, false, true);

            // Only "+" and spaces in the encrypted course number are escaped before it goes into a
            // query string.
            string cosnum = EncryptStringHelper.Encrypt(COSNUM, "<COSNUM_ENCRYPTION_KEY>").Replace("+", "%2B");
            cosnum = cosnum.Replace(" ", "%20");

            if (url == GlobalResource.GetString("学习卡管理"))
            {
                try
                {
                    ToolFunctions.OpenInSystemBrowser("http://www.coursesite.example/#/office/wlswCardPage?cosNum=" + cosnum);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！") + ex.Message, GlobalResource.GetString("提示"));
                }
            }
            else if (url == GlobalResource.GetString("幼儿评测管理"))
            {
                try
                {
                    // The lang parameter is "G" for the global edition and "C" otherwise.
                    string lang = GlobalResource.IsGlobalVersion() ? "G" : "C";
                    ToolFunctions.OpenInSystemBrowser("http://www.coursesite.example/#/wlswpcxt?cosNum=" + cosnum + "&l=" + lang);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
                }
            }
            else if (url == GlobalResource.GetString("因材施教管理"))
            {
                try
                {
                    // The edition chooses the server. The account is URL-escaped, with null
                    // treated as empty, and the password is sent as the result of CalculateMD5.
                    string serverUrl = GlobalResource.IsGlobalVersion() ? "http://203.0.113.10:9097/#/login" : "http://203.0.113.10:97/#/login";
                    ToolFunctions.OpenInSystemBrowser(serverUrl + "?email=" + Uri.EscapeDataString(MainForm.ACCOUNT ?? "") + "&password=" + ToolFunctions.CalculateMD5(MainForm.PASSWORD) + "&cosNum=" + MainForm.COSNUM);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
                }
            }
            else
            {
                // UrlOpenMethod chooses the target: missing, empty or "Courseware Player Window"
                // loads the page in the embedded browser, and any other value uses the system
                // browser. If the key is missing, nothing is opened.
                RegistryKey registryKey;
                registryKey = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer");
                if (registryKey != null)
                {
                    string urlOpenMethod = (string)registryKey.GetValue("UrlOpenMethod");
                    registryKey.Close();

                    if (urlOpenMethod == null || urlOpenMethod.Equals("") || urlOpenMethod.Equals("Courseware Player Window"))
                    {
                        try
                        {
                            ChromiumWebBrowser chromeBrowser = (ChromiumWebBrowser)this.webBrowser1.Controls[0];
                            chromeBrowser.Load(url);

                            // A topmost loading form, kept out of the taskbar, is placed by
                            // webBrowser1's bounds and closed when the page's main frame finishes
                            // loading.
                            LoadingProgress loadFrm = new LoadingProgress();
                            loadFrm.StartPosition = FormStartPosition.Manual;
                            loadFrm.Location = new Point(this.webBrowser1.Left + (this.webBrowser1.Width - loadFrm.Width) / 2,
                                                          this.webBrowser1.Top + (this.webBrowser1.Height - loadFrm.Height) / 2);
                            loadFrm.TopMost = true;
                            loadFrm.ShowInTaskbar = false;
                            loadFrm.Show();

                            // The handler is declared first so the lambda can unsubscribe itself.
                            // Only the main frame counts, and unsubscribing after the first load
                            // keeps later loads from closing the form again.
                            EventHandler<FrameLoadEndEventArgs> loadEnd = null;
                            loadEnd = (s, args) =>
                            {
                                if (args.Frame.IsMain)
                                {
                                    chromeBrowser.FrameLoadEnd -= loadEnd;
                                    // FrameLoadEnd is raised on a browser thread, so closing the
                                    // form is marshalled to the UI thread.
                                    this.Invoke(new Action(() =>
                                    {
                                        loadFrm.Close();
                                    }));
                                }
                            };
                            chromeBrowser.FrameLoadEnd += loadEnd;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(GlobalResource.GetString("无法在课件播放窗口打开网页，请从'工具-选项'菜单选择从系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
                        }
                    }
                    else
                    {
                        ShowPageInSystemWebBrowser(url);
                    }
                }
                else
                {
                    MessageBox.Show(GlobalResource.GetString("未找到注册表信息！"), GlobalResource.GetString("提示"));
                }
            }


        }

        /// <summary>
        /// Opens a page in the system browser. The card and evaluation command names get the same
        /// fixed pages as in ShowPageInRequiredWebBrowser, and any other string is passed on as an
        /// address. The outer catch turns any failure into one message.
        /// </summary>
        private void ShowPageInSystemWebBrowser(string url)
        {
            try
            {
                string cosnum = EncryptStringHelper.Encrypt(COSNUM, "<COSNUM_ENCRYPTION_KEY>").Replace("+", "%2B");
                cosnum = cosnum.Replace(" ", "%20");
                if (url == GlobalResource.GetString("学习卡管理"))
                {
                    ToolFunctions.OpenInSystemBrowser("http://www.coursesite.example/#/office/wlswCardPage?cosNum=" + cosnum);
                }
                else if (url == GlobalResource.GetString("幼儿评测管理"))
                {
                    try
                    {
                        string lang = GlobalResource.IsGlobalVersion() ? "G" : "C";
                        ToolFunctions.OpenInSystemBrowser("http://www.coursesite.example/#/wlswpcxt?cosNum=" + cosnum + "&l=" + lang);
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
                    }
                }
                else
                {
                    ToolFunctions.OpenInSystemBrowser(url);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
            }
        }

        /// <summary>
        /// Clearing the URL stops any playback and leaves the video player as the only visible
        /// view. The current image and PDF document are left in place, and the toolbar is not
        /// touched.
        /// </summary>
        private void InitializeDesktop()
        {
            this.axWindowsMediaPlayer1.URL = "";

            this.axWindowsMediaPlayer1.Visible = true;
            this.pdfViewer1.Visible = false;
            this.flowLayoutPanel1.Visible = false;
            this.pictureBox1.Visible = false;
            this.textBox1.Visible = false;
            this.webBrowser1.Visible = false;
        }

        /// <summary>
        /// The picture is always disposed. The PDF is kept only when showPdf is true; otherwise it
        /// is replaced with emptypdf.pdf from the base directory so the viewer still holds a loaded
        /// document. showVideo has no default, so a call must always state it.
        /// </summary>
        private void InitializeDesktop(Boolean showVideo, Boolean showPdf = false, Boolean showPicList = false, Boolean showPic = false, Boolean showTextBox = false, Boolean showHtml = false)
        {
            if (this.pictureBox1.Image != null)
            {
                pictureBox1.Image.Dispose();
                pictureBox1.Image = null;
            }

            if (this.pdfViewer1.Document != null && !showPdf)
            {
                pdfViewer1.Document.Dispose();
                pdfViewer1.Document = null;

                string emptypdffileName = Path.Combine(Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory), "emptypdf.pdf");
                pdfViewer1.Document = PdfiumViewer.PdfDocument.Load(this, emptypdffileName);//avoid of blank screen in desktop
            }

            this.axWindowsMediaPlayer1.Visible = showVideo;
            this.pdfViewer1.Visible = showPdf;
            this.flowLayoutPanel1.Visible = showPicList;
            this.pictureBox1.Visible = showPic;
            this.textBox1.Visible = showTextBox;
            this.webBrowser1.Visible = showHtml;

            // The browser takes priority for the toolbar: when it is visible, only back, forward
            // and new window show. The text box shows only the zoom buttons, and every other view
            // hides the toolbar. For example, (false,false,false,false,false,true) gives the
            // browser toolbar.
            if (this.webBrowser1.Visible)
            {
                this.toolStrip1.Visible = true;
                this.toolStripBtnBack.Visible = true;
                this.toolStripBtnForward.Visible = true;
                this.toolStripBtnNewWindow.Visible = true;
                this.toolStripBtnZoomin.Visible = false;
                this.toolStripBtnZoomout.Visible = false;
            }
            else if (this.textBox1.Visible)
            {
                this.toolStrip1.Visible = true;
                this.toolStripBtnBack.Visible = false;
                this.toolStripBtnForward.Visible = false;
                this.toolStripBtnNewWindow.Visible = false;
                this.toolStripBtnZoomin.Visible = true;
                this.toolStripBtnZoomout.Visible = true;
            }
            else
            {
                this.toolStrip1.Visible = false;
            }
        }
    }
}
