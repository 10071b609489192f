namespace CoursePlayer
{
    partial class MainForm
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.课程中心ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator_File_1 = new System.Windows.Forms.ToolStripSeparator();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.工具ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.选项ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator_Tool_1 = new System.Windows.Forms.ToolStripSeparator();
            this.因材施教管理ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.未来思维ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.学习卡管理ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.评测管理ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator_Weilai_1 = new System.Windows.Forms.ToolStripSeparator();
            this.下载蜂堡未来思维互动平台ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.我的讲堂ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.启动蜜小蜂讲堂ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.启动蜂堡云盘ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.下载蜂堡云盘ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.帮助ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于蜂堡课程平台ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeperator_Help_1 = new System.Windows.Forms.ToolStripSeparator();
            this.检测是否有新版本ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于本电脑ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMainWnd = new System.Windows.Forms.ToolStrip();
            this.imageListMainWnd = new System.Windows.Forms.ImageList(this.components);
            this.toolStripBtnCurriculumCenter = new System.Windows.Forms.ToolStripButton();
            this.separator_Toolbar_1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnCardManage = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnEvaluateManage = new System.Windows.Forms.ToolStripButton();
            this.separator_Toolbar_2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnBeeclass = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnCloudDisk = new System.Windows.Forms.ToolStripButton();
            this.separator_Toolbar_3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtnCMS = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnOption = new System.Windows.Forms.ToolStripButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBoxDownload = new System.Windows.Forms.GroupBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnCancelDownload = new System.Windows.Forms.Button();
            this.treeViewCourses = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.comboBoxClass = new System.Windows.Forms.ComboBox();
            this.btnBeeclassInfo = new System.Windows.Forms.Button();
            this.btnCourse = new System.Windows.Forms.Button();
            this.btnActivity = new System.Windows.Forms.Button();
            this.comboBoxYear = new System.Windows.Forms.ComboBox();
            this.comboBoxPartition = new System.Windows.Forms.ComboBox();
            this.treeViewLectureHall = new System.Windows.Forms.TreeView();
            this.btnStartBeeClass = new System.Windows.Forms.Button();
            this.btnStartCloudDisk = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblProgress = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnNewWindow = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnZoomin = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnZoomout = new System.Windows.Forms.ToolStripButton();
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            this.pdfViewer1 = new PdfiumViewer.PdfViewer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.menuStrip1.SuspendLayout();
            this.toolStripMainWnd.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBoxDownload.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件ToolStripMenuItem,
            this.工具ToolStripMenuItem,
            this.未来思维ToolStripMenuItem,
            this.我的讲堂ToolStripMenuItem,
            this.帮助ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1184, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            //
            // 文件ToolStripMenuItem
            //
            this.文件ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.课程中心ToolStripMenuItem,
            this.menuSeparator_File_1,
            this.退出ToolStripMenuItem});
            this.文件ToolStripMenuItem.Name = "文件ToolStripMenuItem";
            this.文件ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.文件ToolStripMenuItem.Text = GlobalResource.GetString("文件");
            //
            // 课程中心ToolStripMenuItem
            //
            this.课程中心ToolStripMenuItem.Name = "课程中心ToolStripMenuItem";
            this.课程中心ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.课程中心ToolStripMenuItem.Text = GlobalResource.GetString("课程中心");
            this.课程中心ToolStripMenuItem.Click += new System.EventHandler(this.课程中心ToolStripMenuItem_Click);
            //
            // menuSeparator_File_1
            //
            this.menuSeparator_File_1.Name = "menuSeparator_File_1";
            this.menuSeparator_File_1.Size = new System.Drawing.Size(177, 6);
            //
            // 退出ToolStripMenuItem
            //
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.退出ToolStripMenuItem.Text = GlobalResource.GetString("退出");
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            //
            // 工具ToolStripMenuItem
            //
            this.工具ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.选项ToolStripMenuItem,
            this.menuSeparator_Tool_1,
            this.因材施教管理ToolStripMenuItem});
            this.工具ToolStripMenuItem.Name = "工具ToolStripMenuItem";
            this.工具ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.工具ToolStripMenuItem.Text = GlobalResource.GetString("工具");
            //
            // 选项ToolStripMenuItem
            //
            this.选项ToolStripMenuItem.Name = "选项ToolStripMenuItem";
            this.选项ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.选项ToolStripMenuItem.Text = GlobalResource.GetString("选项");
            this.选项ToolStripMenuItem.Click += new System.EventHandler(this.选项ToolStripMenuItem_Click);
            //
            // menuSeparator_Tool_1
            //
            this.menuSeparator_Tool_1.Name = "menuSeparator_Tool_1";
            this.menuSeparator_Tool_1.Size = new System.Drawing.Size(177, 6);
            //
            // 因材施教管理ToolStripMenuItem
            //
            this.因材施教管理ToolStripMenuItem.Name = "因材施教管理ToolStripMenuItem";
            this.因材施教管理ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.因材施教管理ToolStripMenuItem.Text = GlobalResource.GetString("因材施教管理");
            this.因材施教管理ToolStripMenuItem.Click += new System.EventHandler(this.因材施教管理ToolStripMenuItem_Click);
            //
            // 未来思维ToolStripMenuItem
            //
            this.未来思维ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.学习卡管理ToolStripMenuItem,
            this.评测管理ToolStripMenuItem,
            this.menuSeparator_Weilai_1,
            this.下载蜂堡未来思维互动平台ToolStripMenuItem1});
            this.未来思维ToolStripMenuItem.Name = "未来思维ToolStripMenuItem";
            this.未来思维ToolStripMenuItem.Size = new System.Drawing.Size(68, 21);
            this.未来思维ToolStripMenuItem.Text = GlobalResource.GetString("未来思维");
            //
            // 学习卡管理ToolStripMenuItem
            //
            this.学习卡管理ToolStripMenuItem.Name = "学习卡管理ToolStripMenuItem";
            this.学习卡管理ToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.学习卡管理ToolStripMenuItem.Text = GlobalResource.GetString("学习卡管理");
            this.学习卡管理ToolStripMenuItem.Click += new System.EventHandler(this.学习卡管理ToolStripMenuItem_Click);
            //
            // 评测管理ToolStripMenuItem
            //
            this.评测管理ToolStripMenuItem.Name = "评测管理ToolStripMenuItem";
            this.评测管理ToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.评测管理ToolStripMenuItem.Text = GlobalResource.GetString("评测管理");
            this.评测管理ToolStripMenuItem.Click += new System.EventHandler(this.评测管理ToolStripMenuItem_Click);
            //
            // menuSeparator_Weilai_1
            //
            this.menuSeparator_Weilai_1.Name = "menuSeparator_Weilai_1";
            this.menuSeparator_Weilai_1.Size = new System.Drawing.Size(217, 6);
            //
            // 下载蜂堡未来思维互动平台ToolStripMenuItem1
            //
            this.下载蜂堡未来思维互动平台ToolStripMenuItem1.Name = "下载蜂堡未来思维互动平台ToolStripMenuItem1";
            this.下载蜂堡未来思维互动平台ToolStripMenuItem1.Size = new System.Drawing.Size(220, 22);
            this.下载蜂堡未来思维互动平台ToolStripMenuItem1.Text = GlobalResource.GetString("下载蜂堡未来思维互动平台");
            this.下载蜂堡未来思维互动平台ToolStripMenuItem1.Click += new System.EventHandler(this.下载蜂堡未来思维互动平台ToolStripMenuItem1_Click);
            //
            // 我的讲堂ToolStripMenuItem
            //
            this.我的讲堂ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.启动蜜小蜂讲堂ToolStripMenuItem,
            this.启动蜂堡云盘ToolStripMenuItem,
            this.toolStripSeparator1,
            this.下载蜂堡云盘ToolStripMenuItem1});
            this.我的讲堂ToolStripMenuItem.Name = "我的讲堂ToolStripMenuItem";
            this.我的讲堂ToolStripMenuItem.Size = new System.Drawing.Size(68, 21);
            this.我的讲堂ToolStripMenuItem.Text = GlobalResource.GetString("我的讲堂");
            //
            // 启动蜜小蜂讲堂ToolStripMenuItem
            //
            this.启动蜜小蜂讲堂ToolStripMenuItem.Name = "启动蜜小蜂讲堂ToolStripMenuItem";
            this.启动蜜小蜂讲堂ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.启动蜜小蜂讲堂ToolStripMenuItem.Text = GlobalResource.GetString("启动蜜小蜂讲堂");
            this.启动蜜小蜂讲堂ToolStripMenuItem.Click += new System.EventHandler(this.启动蜜小蜂讲堂ToolStripMenuItem_Click);
            //
            // 启动蜂堡云盘ToolStripMenuItem
            //
            this.启动蜂堡云盘ToolStripMenuItem.Name = "启动蜂堡云盘ToolStripMenuItem";
            this.启动蜂堡云盘ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.启动蜂堡云盘ToolStripMenuItem.Text = GlobalResource.GetString("启动蜂堡云盘");
            this.启动蜂堡云盘ToolStripMenuItem.Click += new System.EventHandler(this.启动蜂堡云盘ToolStripMenuItem_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            //
            // 下载蜂堡云盘ToolStripMenuItem1
            //
            this.下载蜂堡云盘ToolStripMenuItem1.Name = "下载蜂堡云盘ToolStripMenuItem1";
            this.下载蜂堡云盘ToolStripMenuItem1.Size = new System.Drawing.Size(180, 22);
            this.下载蜂堡云盘ToolStripMenuItem1.Text = GlobalResource.GetString("下载蜂堡云盘");
            this.下载蜂堡云盘ToolStripMenuItem1.Click += new System.EventHandler(this.下载蜂堡云盘ToolStripMenuItem1_Click);
            //
            // 帮助ToolStripMenuItem
            //
            this.帮助ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.关于蜂堡课程平台ToolStripMenuItem,
            this.menuSeperator_Help_1,
            this.检测是否有新版本ToolStripMenuItem,
            this.关于本电脑ToolStripMenuItem});
            this.帮助ToolStripMenuItem.Name = "帮助ToolStripMenuItem";
            this.帮助ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.帮助ToolStripMenuItem.Text = GlobalResource.GetString("帮助");
            //
            // 关于蜂堡课程平台ToolStripMenuItem
            //
            this.关于蜂堡课程平台ToolStripMenuItem.Name = "关于蜂堡课程平台ToolStripMenuItem";
            this.关于蜂堡课程平台ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.关于蜂堡课程平台ToolStripMenuItem.Text = GlobalResource.GetString("关于蜂堡课程平台");
            this.关于蜂堡课程平台ToolStripMenuItem.Click += new System.EventHandler(this.关于蜂堡课程平台ToolStripMenuItem_Click);
            //
            // menuSeperator_Help_1
            //
            this.menuSeperator_Help_1.Name = "menuSeperator_Help_1";
            this.menuSeperator_Help_1.Size = new System.Drawing.Size(177, 6);
            //
            // 检测是否有新版本ToolStripMenuItem
            //
            this.检测是否有新版本ToolStripMenuItem.Name = "检测是否有新版本ToolStripMenuItem";
            this.检测是否有新版本ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.检测是否有新版本ToolStripMenuItem.Text = GlobalResource.GetString("检测是否有新版本");
            this.检测是否有新版本ToolStripMenuItem.Click += new System.EventHandler(this.检测是否有新版本ToolStripMenuItem_Click);
            //
            // 关于本电脑ToolStripMenuItem
            //
            this.关于本电脑ToolStripMenuItem.Name = "关于本电脑ToolStripMenuItem";
            this.关于本电脑ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.关于本电脑ToolStripMenuItem.Text = GlobalResource.GetString("关于本电脑");
            this.关于本电脑ToolStripMenuItem.Click += new System.EventHandler(this.关于本电脑ToolStripMenuItem_Click);
            //
            // toolStripMainWnd
            //
            this.toolStripMainWnd.ImageList = this.imageListMainWnd;
            this.toolStripMainWnd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnCurriculumCenter,
            this.separator_Toolbar_1,
            this.toolStripBtnCardManage,
            this.toolStripBtnEvaluateManage,
            this.separator_Toolbar_2,
            this.toolStripBtnBeeclass,
            this.toolStripBtnCloudDisk,
            this.separator_Toolbar_3,
            this.toolStripBtnCMS,
            this.toolStripBtnOption});
            this.toolStripMainWnd.Location = new System.Drawing.Point(0, 25);
            this.toolStripMainWnd.Name = "toolStripMainWnd";
            this.toolStripMainWnd.Size = new System.Drawing.Size(1184, 39);
            this.toolStripMainWnd.TabIndex = 1;
            this.toolStripMainWnd.Text = "toolStripMainWnd";
            //
            // imageListMainWnd
            //
            this.imageListMainWnd.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMainWnd.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMainWnd.TransparentColor = System.Drawing.Color.Transparent;
            // 工具栏按钮图标：空白占位图
            for (int i = 0; i < 7; i++)
            {
                this.imageListMainWnd.Images.Add(new System.Drawing.Bitmap(16, 16));
            }
            //
            // toolStripBtnCurriculumCenter
            //
            this.toolStripBtnCurriculumCenter.ImageIndex = 0;
            this.toolStripBtnCurriculumCenter.Name = "toolStripBtnCurriculumCenter";
            this.toolStripBtnCurriculumCenter.Size = new System.Drawing.Size(60, 36);
            this.toolStripBtnCurriculumCenter.Text = GlobalResource.GetString("课程中心");
            this.toolStripBtnCurriculumCenter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnCurriculumCenter.ToolTipText = GlobalResource.GetString("课程中心");
            this.toolStripBtnCurriculumCenter.Click += new System.EventHandler(this.toolStripBtnCurriculumCenter_Click);
            //
            // separator_Toolbar_1
            //
            this.separator_Toolbar_1.Name = "separator_Toolbar_1";
            this.separator_Toolbar_1.Size = new System.Drawing.Size(6, 39);
            //
            // toolStripBtnCardManage
            //
            this.toolStripBtnCardManage.ImageIndex = 1;
            this.toolStripBtnCardManage.Name = "toolStripBtnCardManage";
            this.toolStripBtnCardManage.Size = new System.Drawing.Size(72, 36);
            this.toolStripBtnCardManage.Text = GlobalResource.GetString("学习卡管理");
            this.toolStripBtnCardManage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnCardManage.ToolTipText = GlobalResource.GetString("学习卡管理");
            this.toolStripBtnCardManage.Click += new System.EventHandler(this.toolStripBtnCardManage_Click);
            //
            // toolStripBtnEvaluateManage
            //
            this.toolStripBtnEvaluateManage.ImageIndex = 2;
            this.toolStripBtnEvaluateManage.Name = "toolStripBtnEvaluateManage";
            this.toolStripBtnEvaluateManage.Size = new System.Drawing.Size(60, 36);
            this.toolStripBtnEvaluateManage.Text = GlobalResource.GetString("评测管理");
            this.toolStripBtnEvaluateManage.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnEvaluateManage.ToolTipText = GlobalResource.GetString("评测管理");
            this.toolStripBtnEvaluateManage.Click += new System.EventHandler(this.toolStripBtnEvaluateManage_Click);
            //
            // separator_Toolbar_2
            //
            this.separator_Toolbar_2.Name = "separator_Toolbar_2";
            this.separator_Toolbar_2.Size = new System.Drawing.Size(6, 39);
            //
            // toolStripBtnBeeclass
            //
            this.toolStripBtnBeeclass.ImageIndex = 3;
            this.toolStripBtnBeeclass.Name = "toolStripBtnBeeclass";
            this.toolStripBtnBeeclass.Size = new System.Drawing.Size(96, 36);
            this.toolStripBtnBeeclass.Text = GlobalResource.GetString("启动蜜小蜂讲堂");
            this.toolStripBtnBeeclass.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnBeeclass.ToolTipText = GlobalResource.GetString("启动蜜小蜂讲堂");
            this.toolStripBtnBeeclass.Click += new System.EventHandler(this.启动蜜小蜂讲堂ToolStripMenuItem_Click);
            //
            // toolStripBtnCloudDisk
            //
            this.toolStripBtnCloudDisk.ImageIndex = 4;
            this.toolStripBtnCloudDisk.Name = "toolStripBtnCloudDisk";
            this.toolStripBtnCloudDisk.Size = new System.Drawing.Size(84, 36);
            this.toolStripBtnCloudDisk.Text = GlobalResource.GetString("启动蜂堡云盘");
            this.toolStripBtnCloudDisk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnCloudDisk.ToolTipText = GlobalResource.GetString("启动蜂堡云盘");
            this.toolStripBtnCloudDisk.Click += new System.EventHandler(this.启动蜂堡云盘ToolStripMenuItem_Click);
            //
            // separator_Toolbar_3
            //
            this.separator_Toolbar_3.Name = "separator_Toolbar_3";
            this.separator_Toolbar_3.Size = new System.Drawing.Size(6, 39);
            //
            // toolStripBtnCMS
            //
            this.toolStripBtnCMS.ImageIndex = 5;
            this.toolStripBtnCMS.Name = "toolStripBtnCMS";
            this.toolStripBtnCMS.Size = new System.Drawing.Size(84, 36);
            this.toolStripBtnCMS.Text = GlobalResource.GetString("因材施教管理");
            this.toolStripBtnCMS.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnCMS.ToolTipText = GlobalResource.GetString("因材施教管理");
            this.toolStripBtnCMS.Click += new System.EventHandler(this.toolStripBtnCMS_Click);
            //
            // toolStripBtnOption
            //
            this.toolStripBtnOption.ImageIndex = 6;
            this.toolStripBtnOption.Name = "toolStripBtnOption";
            this.toolStripBtnOption.Size = new System.Drawing.Size(36, 36);
            this.toolStripBtnOption.Text = GlobalResource.GetString("选项");
            this.toolStripBtnOption.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripBtnOption.ToolTipText = GlobalResource.GetString("选项");
            this.toolStripBtnOption.Click += new System.EventHandler(this.toolStripBtnOption_Click);
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControl1.Location = new System.Drawing.Point(0, 64);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(260, 669);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            //
            // tabPage1
            //
            this.tabPage1.Controls.Add(this.treeViewCourses);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(252, 643);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = GlobalResource.GetString("课程列表");
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            // groupBoxDownload
            //
            this.groupBoxDownload.Controls.Add(this.progressBar1);
            this.groupBoxDownload.Controls.Add(this.btnCancelDownload);
            // on the form, in front of tabControl1, so that it is seen over the tree area whichever tab is selected
            this.groupBoxDownload.Location = new System.Drawing.Point(10, 92);
            this.groupBoxDownload.Name = "groupBoxDownload";
            this.groupBoxDownload.Size = new System.Drawing.Size(240, 90);
            this.groupBoxDownload.TabIndex = 1;
            this.groupBoxDownload.TabStop = false;
            this.groupBoxDownload.Text = GlobalResource.GetString("正在下载...");
            this.groupBoxDownload.Visible = false;
            //
            // progressBar1
            //
            this.progressBar1.Location = new System.Drawing.Point(10, 24);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(220, 20);
            this.progressBar1.TabIndex = 0;
            //
            // btnCancelDownload
            //
            this.btnCancelDownload.Location = new System.Drawing.Point(82, 54);
            this.btnCancelDownload.Name = "btnCancelDownload";
            this.btnCancelDownload.Size = new System.Drawing.Size(75, 26);
            this.btnCancelDownload.TabIndex = 1;
            this.btnCancelDownload.Text = GlobalResource.GetString("取消下载");
            this.btnCancelDownload.UseVisualStyleBackColor = true;
            this.btnCancelDownload.Click += new System.EventHandler(this.btnCancelDownload_Click);
            //
            // treeViewCourses
            //
            this.treeViewCourses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewCourses.ImageIndex = 0;
            this.treeViewCourses.ImageList = this.imageList1;
            this.treeViewCourses.Location = new System.Drawing.Point(3, 3);
            this.treeViewCourses.Name = "treeViewCourses";
            this.treeViewCourses.SelectedImageIndex = 0;
            this.treeViewCourses.Size = new System.Drawing.Size(246, 637);
            this.treeViewCourses.TabIndex = 0;
            this.treeViewCourses.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewCourses_MouseDown);
            //
            // imageList1
            //
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 节点类型图标 0 - 14：空白占位图（代码靠 ImageIndex 判断节点类型）
            for (int i = 0; i < 15; i++)
            {
                this.imageList1.Images.Add(new System.Drawing.Bitmap(16, 16));
            }
            //
            // tabPage2
            //
            this.tabPage2.Controls.Add(this.comboBoxClass);
            this.tabPage2.Controls.Add(this.btnBeeclassInfo);
            this.tabPage2.Controls.Add(this.btnCourse);
            this.tabPage2.Controls.Add(this.btnActivity);
            this.tabPage2.Controls.Add(this.comboBoxYear);
            this.tabPage2.Controls.Add(this.comboBoxPartition);
            this.tabPage2.Controls.Add(this.treeViewLectureHall);
            this.tabPage2.Controls.Add(this.btnStartBeeClass);
            this.tabPage2.Controls.Add(this.btnStartCloudDisk);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(252, 643);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = GlobalResource.GetString("我的讲堂");
            this.tabPage2.UseVisualStyleBackColor = true;
            //
            // comboBoxClass
            //
            this.comboBoxClass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClass.FormattingEnabled = true;
            this.comboBoxClass.Location = new System.Drawing.Point(6, 6);
            this.comboBoxClass.Name = "comboBoxClass";
            this.comboBoxClass.Size = new System.Drawing.Size(240, 20);
            this.comboBoxClass.TabIndex = 0;
            this.comboBoxClass.SelectedIndexChanged += new System.EventHandler(this.comboBoxClass_SelectedIndexChanged);
            //
            // btnBeeclassInfo
            //
            this.btnBeeclassInfo.Location = new System.Drawing.Point(6, 32);
            this.btnBeeclassInfo.Name = "btnBeeclassInfo";
            this.btnBeeclassInfo.Size = new System.Drawing.Size(76, 23);
            this.btnBeeclassInfo.TabIndex = 1;
            this.btnBeeclassInfo.Text = GlobalResource.GetString("讲堂信息");
            this.btnBeeclassInfo.UseVisualStyleBackColor = true;
            this.btnBeeclassInfo.Click += new System.EventHandler(this.btnBeeclassInfo_Click);
            //
            // btnCourse
            //
            this.btnCourse.Location = new System.Drawing.Point(88, 32);
            this.btnCourse.Name = "btnCourse";
            this.btnCourse.Size = new System.Drawing.Size(76, 23);
            this.btnCourse.TabIndex = 2;
            this.btnCourse.Text = GlobalResource.GetString("课程");
            this.btnCourse.UseVisualStyleBackColor = false;
            this.btnCourse.Click += new System.EventHandler(this.btnCourse_Click);
            //
            // btnActivity
            //
            this.btnActivity.Location = new System.Drawing.Point(170, 32);
            this.btnActivity.Name = "btnActivity";
            this.btnActivity.Size = new System.Drawing.Size(76, 23);
            this.btnActivity.TabIndex = 3;
            this.btnActivity.Text = GlobalResource.GetString("活动");
            this.btnActivity.UseVisualStyleBackColor = false;
            this.btnActivity.Click += new System.EventHandler(this.btnActivity_Click);
            //
            // comboBoxYear
            //
            this.comboBoxYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxYear.FormattingEnabled = true;
            this.comboBoxYear.Location = new System.Drawing.Point(6, 61);
            this.comboBoxYear.Name = "comboBoxYear";
            this.comboBoxYear.Size = new System.Drawing.Size(117, 20);
            this.comboBoxYear.TabIndex = 4;
            this.comboBoxYear.SelectedIndexChanged += new System.EventHandler(this.comboBoxYear_SelectedIndexChanged);
            //
            // comboBoxPartition
            //
            this.comboBoxPartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPartition.FormattingEnabled = true;
            this.comboBoxPartition.Location = new System.Drawing.Point(129, 61);
            this.comboBoxPartition.Name = "comboBoxPartition";
            this.comboBoxPartition.Size = new System.Drawing.Size(117, 20);
            this.comboBoxPartition.TabIndex = 5;
            this.comboBoxPartition.SelectedIndexChanged += new System.EventHandler(this.comboBoxPartition_SelectedIndexChanged);
            //
            // treeViewLectureHall
            //
            this.treeViewLectureHall.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewLectureHall.ImageIndex = 0;
            this.treeViewLectureHall.ImageList = this.imageList1;
            this.treeViewLectureHall.Location = new System.Drawing.Point(6, 87);
            this.treeViewLectureHall.Name = "treeViewLectureHall";
            this.treeViewLectureHall.SelectedImageIndex = 0;
            this.treeViewLectureHall.Size = new System.Drawing.Size(240, 521);
            this.treeViewLectureHall.TabIndex = 6;
            this.treeViewLectureHall.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewLectureHall_MouseDown);
            //
            // btnStartBeeClass
            //
            this.btnStartBeeClass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStartBeeClass.Location = new System.Drawing.Point(6, 614);
            this.btnStartBeeClass.Name = "btnStartBeeClass";
            this.btnStartBeeClass.Size = new System.Drawing.Size(117, 23);
            this.btnStartBeeClass.TabIndex = 7;
            this.btnStartBeeClass.Text = GlobalResource.GetString("启动蜜小蜂讲堂");
            this.btnStartBeeClass.UseVisualStyleBackColor = true;
            this.btnStartBeeClass.Click += new System.EventHandler(this.btnStartNormeRo_Click);
            //
            // btnStartCloudDisk
            //
            this.btnStartCloudDisk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStartCloudDisk.Location = new System.Drawing.Point(129, 614);
            this.btnStartCloudDisk.Name = "btnStartCloudDisk";
            this.btnStartCloudDisk.Size = new System.Drawing.Size(117, 23);
            this.btnStartCloudDisk.TabIndex = 8;
            this.btnStartCloudDisk.Text = GlobalResource.GetString("启动蜂堡云盘");
            this.btnStartCloudDisk.UseVisualStyleBackColor = true;
            this.btnStartCloudDisk.Click += new System.EventHandler(this.btnStartCloudDisk_Click);
            //
            // panel2
            //
            this.panel2.Controls.Add(this.lblProgress);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 733);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1184, 28);
            this.panel2.TabIndex = 3;
            //
            // lblProgress
            //
            this.lblProgress.Location = new System.Drawing.Point(5, 6);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(250, 16);
            this.lblProgress.TabIndex = 0;
            this.lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
            //
            // panel1
            //
            this.panel1.Controls.Add(this.axWindowsMediaPlayer1);
            this.panel1.Controls.Add(this.pdfViewer1);
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.textBox1);
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(260, 64);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panel1.Size = new System.Drawing.Size(924, 669);
            this.panel1.TabIndex = 4;
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnBack,
            this.toolStripBtnForward,
            this.toolStripBtnNewWindow,
            this.toolStripBtnZoomin,
            this.toolStripBtnZoomout});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(921, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            //
            // toolStripBtnBack
            //
            this.toolStripBtnBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnBack.Name = "toolStripBtnBack";
            this.toolStripBtnBack.Size = new System.Drawing.Size(36, 22);
            this.toolStripBtnBack.Text = GlobalResource.GetString("后退");
            this.toolStripBtnBack.ToolTipText = GlobalResource.GetString("后退");
            this.toolStripBtnBack.Click += new System.EventHandler(this.toolStripBtnBack_Click);
            //
            // toolStripBtnForward
            //
            this.toolStripBtnForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnForward.Name = "toolStripBtnForward";
            this.toolStripBtnForward.Size = new System.Drawing.Size(36, 22);
            this.toolStripBtnForward.Text = GlobalResource.GetString("前进");
            this.toolStripBtnForward.ToolTipText = GlobalResource.GetString("前进");
            this.toolStripBtnForward.Click += new System.EventHandler(this.toolStripBtnForward_Click);
            //
            // toolStripBtnNewWindow
            //
            this.toolStripBtnNewWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnNewWindow.Name = "toolStripBtnNewWindow";
            this.toolStripBtnNewWindow.Size = new System.Drawing.Size(120, 22);
            this.toolStripBtnNewWindow.Text = GlobalResource.GetString("在系统浏览器中打开");
            this.toolStripBtnNewWindow.ToolTipText = GlobalResource.GetString("在系统浏览器中打开");
            this.toolStripBtnNewWindow.Click += new System.EventHandler(this.toolStripBtnNewWindow_Click);
            //
            // toolStripBtnZoomin
            //
            this.toolStripBtnZoomin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnZoomin.Name = "toolStripBtnZoomin";
            this.toolStripBtnZoomin.Size = new System.Drawing.Size(36, 22);
            this.toolStripBtnZoomin.Text = GlobalResource.GetString("放大");
            this.toolStripBtnZoomin.ToolTipText = GlobalResource.GetString("放大");
            this.toolStripBtnZoomin.Click += new System.EventHandler(this.toolStripBtnZoomin_Click);
            //
            // toolStripBtnZoomout
            //
            this.toolStripBtnZoomout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnZoomout.Name = "toolStripBtnZoomout";
            this.toolStripBtnZoomout.Size = new System.Drawing.Size(36, 22);
            this.toolStripBtnZoomout.Text = GlobalResource.GetString("缩小");
            this.toolStripBtnZoomout.ToolTipText = GlobalResource.GetString("缩小");
            this.toolStripBtnZoomout.Click += new System.EventHandler(this.toolStripBtnZoomout_Click);
            //
            // axWindowsMediaPlayer1
            //
            this.axWindowsMediaPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(3, 25);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(921, 644);
            this.axWindowsMediaPlayer1.TabIndex = 1;
            this.axWindowsMediaPlayer1.MouseDownEvent += new AxWMPLib._WMPOCXEvents_MouseDownEventHandler(this.axWindowsMediaPlayer1_MouseDownEvent);
            this.axWindowsMediaPlayer1.DoubleClickEvent += new AxWMPLib._WMPOCXEvents_DoubleClickEventHandler(this.axWindowsMediaPlayer1_DoubleClickEvent);
            this.axWindowsMediaPlayer1.MediaError += new AxWMPLib._WMPOCXEvents_MediaErrorEventHandler(this.axWindowsMediaPlayer1_MediaError);
            //
            // pdfViewer1
            //
            this.pdfViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pdfViewer1.Location = new System.Drawing.Point(3, 25);
            this.pdfViewer1.Name = "pdfViewer1";
            this.pdfViewer1.Size = new System.Drawing.Size(921, 644);
            this.pdfViewer1.TabIndex = 2;
            this.pdfViewer1.Visible = false;
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 25);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(921, 644);
            this.flowLayoutPanel1.TabIndex = 3;
            this.flowLayoutPanel1.Visible = false;
            //
            // pictureBox1
            //
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(3, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(921, 644);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            //
            // textBox1
            //
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(3, 25);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(921, 644);
            this.textBox1.TabIndex = 5;
            this.textBox1.Visible = false;
            //
            // webBrowser1
            //
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(3, 25);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(921, 644);
            this.webBrowser1.TabIndex = 6;
            this.webBrowser1.Visible = false;
            //
            // toolTip1
            //
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 761);
            this.Controls.Add(this.groupBoxDownload);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.toolStripMainWnd);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = GlobalResource.GetString("蜂堡课程平台");
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStripMainWnd.ResumeLayout(false);
            this.toolStripMainWnd.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBoxDownload.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
