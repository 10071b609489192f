/*
 * Runs the course player's startup login window and decides how the user may enter. There are
 * three ways in: an online login against one of three verification back ends, offline use from a
 * cached encrypted course license, or a trial. The load handler does several setup steps. It moves
 * controls onto their tabs and shows the language and verification method stored by
 * GlobalResource. It also restores remembered credentials from logininfo.xml and disables parts of
 * the window when files or the network are missing. Each way in writes its results into static
 * members of MainForm and CommonConst, such as course numbers, credentials, IsAccess, IsOffline
 * and IS_TRIAL, and then closes the form. The settings tab writes language.xml and restarts the
 * application, and HttpPost carries all three login requests.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace CoursePlayer
{
    /// <summary>
    /// Login dialog that reports its outcome only through static state on MainForm and CommonConst;
    /// no code in this class sets DialogResult.
    /// </summary>
    public class LoginForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxRemember;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtPassword;
        /// <summary>
        /// Institution code: it is sent with every login, selects the COS server path and is the
        /// only parameter of the course license request.
        /// </summary>
        private System.Windows.Forms.TextBox txtCosNum;
        private System.Windows.Forms.Button btnTrial;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        /// <summary>
        /// Its Enabled state is decided in LoginForm_Load by whether license.json and courses.json
        /// exist, and btnOK_Click also reads it to pick its failure message.
        /// </summary>
        private System.Windows.Forms.Button btnOffline;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbCMS;
        private System.Windows.Forms.RadioButton rbCOS;
        private System.Windows.Forms.RadioButton rbVelravo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbEnglish;
        private System.Windows.Forms.RadioButton rbJapanese;
        private System.Windows.Forms.RadioButton rbChinese;
        private System.Windows.Forms.Button btnSaveSettings;
        /// <summary>
        /// InitializeComponent builds this panel inside tabPage1, and LoginForm_Load moves it to
        /// tabPage3.
        /// </summary>
        private System.Windows.Forms.Panel panelSettings;

        // 默认构造函数
        public LoginForm()
        {
            // Must run first, because every later statement uses controls that InitializeComponent
            // creates.
            InitializeComponent();

            // The window icon is made from the handle of a bitmap resource.
            Icon icon = System.Drawing.Icon.FromHandle(Properties.Resources._16_kaeru.GetHicon());
            this.Icon = icon;

            // The font family name is looked up through GlobalResource.GetString at run time, so
            // it follows the current language; the same 9-point regular font goes to every control
            // listed below.
            this.label1.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtUserName.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPassword.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtCosNum.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.checkBoxRemember.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOK.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOffline.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnTrial.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage1.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tabPage2.Font = new System.Drawing.Font(GlobalResource.GetString("宋体"), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));

            // 使 '密码' 与 '机构编码' 与 '用户名' 右对齐
            label2.Location = new System.Drawing.Point(label1.Location.X + label1.Size.Width - label2.Size.Width, label2.Location.Y);
            // Right-aligns label2 and label3 with label1, using sizes read after the localized
            // texts and fonts were set. With the designer sizes, label1 ends at 47 + 41 = 88, so
            // label2 (width 29) starts at 59 and label3 (width 53) at 35.
            label3.Location = new System.Drawing.Point(label1.Location.X + label1.Size.Width - label3.Size.Width, label3.Location.Y);

            // Set before the form is shown, which is when StartPosition takes effect.
            StartPosition = FormStartPosition.CenterScreen;
        }

        // 窗口载入时的事件处理
        private void LoginForm_Load(object sender, EventArgs e)
        {
            // Shrinks the window from the designer's 655-pixel client height; tabControl1 is
            // anchored on all four sides, so it shrinks with the window.
            this.Height = 388;

            //
            // =================================
            // 第一个选项卡
            // =================================
            //
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.txtUserName);
            this.tabPage1.Controls.Add(this.txtPassword);
            this.tabPage1.Controls.Add(this.txtCosNum);
            this.tabPage1.Controls.Add(this.checkBoxRemember);
            this.tabPage1.Controls.Add(this.btnOK);
            this.tabPage1.Controls.Add(this.btnClose);
            // tabControl1 already has index 0 from the designer, so this does not change the
            // index; the login tab's status text is set at the end of this method instead.
            this.tabControl1.SelectedTab = this.tabPage1;

            //
            // =================================
            // 第二个选项卡
            // =================================
            //
            int tabHeight = 278;

            // Adding btnTrial to tabPage2 removes it from tabPage1, where InitializeComponent
            // placed it.
            this.tabPage2.Controls.Add(this.btnTrial);
            // Centres the button horizontally in the page and vertically within a fixed 278-pixel
            // height rather than the page's own height. For a 403-pixel page and the 75 x 26
            // button, X = (403 - 75) / 2 = 164 and Y = (278 - 26) / 2 = 126.
            this.btnTrial.Location = new System.Drawing.Point((this.tabPage2.Width - btnTrial.Width) / 2, (tabHeight - btnTrial.Height) / 2);

            //
            // =================================
            // 第三个选项卡
            // =================================
            //
            this.tabPage3.Controls.Add(this.panelSettings);
            // Top 30 replaces the designer's Y of 367, which was the panel's position inside
            // tabPage1.
            this.panelSettings.Top = 30;

            string lang = GlobalResource.GetLanguage();
            // Any stored language other than Chinese or Japanese, including an empty value,
            // selects English.
            if (lang == "Chinese")
            {
                this.rbChinese.Checked = true;
            }
            else if (lang == "Japanese")
            {
                this.rbJapanese.Checked = true;
            }
            else
            {
                this.rbEnglish.Checked = true;
            }

            string verificationMethod = GlobalResource.GetVerificationMethod();
            // Any stored method other than cms or velravo selects COS, the designer's default.
            if (verificationMethod == "cms")
            {
                this.rbCMS.Checked = true;
            }
            else if (verificationMethod == "velravo")
            {
                this.rbVelravo.Checked = true;
            }
            else
            {
                this.rbCOS.Checked = true;
            }

            // The global build hides COS, moves CMS into COS's slot at X 73 and checks CMS if it
            // was not checked. Because rbVelravo stays hidden from the designer, CMS is then the
            // only visible method. The local build hides every choice except Chinese and COS and
            // does not change which radio is checked.
            if (GlobalResource.IsGlobalVersion())
            {
                this.rbCOS.Visible = false;
                if (!this.rbCMS.Checked)
                {
                    this.rbCMS.Checked = true;
                }
                this.rbCMS.Left = this.rbCOS.Left;
            }
            else
            {
                this.rbEnglish.Visible = false;
                this.rbJapanese.Visible = false;
                this.rbCMS.Visible = false;
                this.rbVelravo.Visible = false;
            }

            string xmlLoginFile = "logininfo.xml";
            // logininfo.xml is a relative path, so it resolves against the current working
            // directory, not BaseDirectory like the Courses files below; btnOK_Click writes and
            // deletes the same path.
            if (File.Exists(xmlLoginFile))
            {
                // 如果存在记住的登录信息
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlLoginFile);

                // If a node is missing, SelectSingleNode returns null and reading InnerText
                // throws. The values are decrypted with the same key that btnOK_Click uses to
                // encrypt them.
                string username = EncryptStringHelper.Decrypt(doc.SelectSingleNode("logininfo/username").InnerText, "<LOGIN_INFO_KEY>");
                string password = EncryptStringHelper.Decrypt(doc.SelectSingleNode("logininfo/password").InnerText, "<LOGIN_INFO_KEY>");
                string cosnum = EncryptStringHelper.Decrypt(doc.SelectSingleNode("logininfo/cosnum").InnerText, "<LOGIN_INFO_KEY>");

                this.txtUserName.Text = username;
                this.txtPassword.Text = password;
                this.txtCosNum.Text = cosnum;
                // The box is ticked because the file exists; unticking it before a successful
                // login makes btnOK_Click delete the file.
                this.checkBoxRemember.Checked = true;
            }

            // 显示版本号
            string[] sTime = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.');

            string oneVersion, twoVersion, threeVersion;
            oneVersion = sTime[0];
            twoVersion = sTime[1];
            threeVersion = sTime[2];

            this.Text += " " + oneVersion + "." + twoVersion + "." + threeVersion;

            // 配置文件
            string localAppDataDir = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            // BaseDirectory ends in a separator, so GetDirectoryName returns the base directory
            // itself. For example, D:\Player\ gives D:\Player and this file becomes
            // D:\Player\Courses\license.json.
            string licenseFile = localAppDataDir + "\\Courses\\license.json";
            string courseDefineFile = localAppDataDir + "\\Courses\\courses.json";

            // 检查是否存在'离线使用'的必要文件
            if (!File.Exists(licenseFile))
            {
                // Offline use needs both the cached license and the course definition file; if
                // either is missing the button is disabled.
                this.btnOffline.Enabled = false;
            }
            else if (!File.Exists(courseDefineFile))
            {
                this.btnOffline.Enabled = false;
            }
            else
            {
                this.btnOffline.Enabled = true;
            }

            if (!this.btnOffline.Enabled)
            {
                // The tooltip is created only for the disabled case and tells the user why the
                // button cannot be used.
                ToolTip tt = new ToolTip();
                tt.SetToolTip(this.btnOffline, GlobalResource.GetString("因为缺少必要的文件，所以您无法离线使用！"));
            }

            // Without an internet connection, every login input and the login button are disabled
            // and the title gets a suffix. MainForm.IsOffline is set, which btnTrial_Click checks
            // to require the local trial course file. The offline and trial buttons are not
            // disabled here.
            if (!ToolFunctions.NetworkConnectionChecker.IsConnectedToInternet())
            {
                this.label1.Enabled = false;
                this.txtUserName.Enabled = false;
                this.label2.Enabled = false;
                this.txtPassword.Enabled = false;
                this.label3.Enabled = false;
                this.txtCosNum.Enabled = false;
                this.checkBoxRemember.Enabled = false;
                this.Text += GlobalResource.GetString("（没有互联网连接）");

                this.btnOK.Enabled = false;
                ToolTip tt = new ToolTip();
                tt.SetToolTip(this.btnOK, GlobalResource.GetString("因为没有互联网连接，所以您无法登录！"));

                MainForm.IsOffline = true;
            }

            // A method other than the three known values leaves the designer's status text in
            // place.
            string method = GlobalResource.GetVerificationMethod();
            if (method.Equals("cos"))
            {
                toolStripStatusLabel1.Text = GlobalResource.GetString("请通过COS系统的账号和密码进行登录");
            }
            else if (method.Equals("cms"))
            {
                toolStripStatusLabel1.Text = GlobalResource.GetString("请通过CMS系统的账号和密码进行登录");
            }
            else if (method.Equals("velravo"))
            {
                toolStripStatusLabel1.Text = GlobalResource.GetString("请通过Jukugo系统的账号和密码进行登录");
            }
        }

        // '登录'按钮点击时的事件处理
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Sets the process-wide ServicePointManager protocol to TLS 1.2 before any login
            // request; HttpPost sets it again for each call.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // -1 means failure and each login method returns 0 on success. An unrecognized
            // verification method calls none of them, so it ends as a failed login.
            int loginResult = -1;
            string method = GlobalResource.GetVerificationMethod();
            if (method.Equals("cos"))
            {
                loginResult = loginCOS();
            }
            else if (method.Equals("velravo"))
            {
                loginResult = loginVelravo();
            }
            else if (method.Equals("cms"))
            {
                loginResult = loginCMS();
            }

            string strFullPath = AppDomain.CurrentDomain.BaseDirectory;
            string localAppDataDir = Path.GetDirectoryName(strFullPath);
            string licenseFile = localAppDataDir + "\\Courses\\license.json";
            string courseDefineFile = localAppDataDir + "\\Courses\\courses.json";
            string cosAccount = txtUserName.Text.Trim();
            string cosPassword = txtPassword.Text.Trim();
            string cosNum = txtCosNum.Text.Trim();

            // These are written before the result is checked, so MainForm holds the trimmed
            // entries even after a failed attempt.
            MainForm.ACCOUNT = cosAccount;
            MainForm.PASSWORD = cosPassword;
            MainForm.COSNUM = cosNum;

            if (loginResult != -1)
            {
                //保存登陆信息
                String xmlPath = "logininfo.xml";
                // After a successful login, a ticked box creates the remembered-login file or
                // overwrites its three nodes; the update branch expects the existing file to
                // contain all three. An unticked box deletes the file.
                if (checkBoxRemember.Checked == true)
                {
                    if (!File.Exists(xmlPath))
                    {
                        XmlDocument doc = new XmlDocument();

                        // Root
                        XmlElement root = doc.CreateElement("logininfo");
                        doc.AppendChild(root);

                        // Username
                        XmlElement elmUsername = doc.CreateElement("username");
                        elmUsername.InnerText = EncryptStringHelper.Encrypt(cosAccount, "<LOGIN_INFO_KEY>");
                        root.AppendChild(elmUsername);

                        // Password
                        XmlElement elmPassword = doc.CreateElement("password");
                        elmPassword.InnerText = EncryptStringHelper.Encrypt(cosPassword, "<LOGIN_INFO_KEY>");
                        root.AppendChild(elmPassword);

                        // CosNum
                        XmlElement elmCosNum = doc.CreateElement("cosnum");
                        elmCosNum.InnerText = EncryptStringHelper.Encrypt(cosNum, "<LOGIN_INFO_KEY>");
                        root.AppendChild(elmCosNum);

                        doc.Save(xmlPath);
                    }
                    else
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(xmlPath);
                        doc.SelectSingleNode("logininfo/username").InnerText = EncryptStringHelper.Encrypt(cosAccount, "<LOGIN_INFO_KEY>");
                        doc.SelectSingleNode("logininfo/password").InnerText = EncryptStringHelper.Encrypt(cosPassword, "<LOGIN_INFO_KEY>");
                        doc.SelectSingleNode("logininfo/cosnum").InnerText = EncryptStringHelper.Encrypt(cosNum, "<LOGIN_INFO_KEY>");
                        doc.Save(xmlPath);
                    }
                }
                else
                {
                    try
                    {
                        // File.Delete does nothing when the file does not exist, so a message here
                        // comes from an access or other I/O error, and the login still proceeds.
                        File.Delete(xmlPath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                // 更新license.json：从服务器上获取课程列表并保存
                string responseString = "";
                // For cos the license request goes to the COS endpoint. For every other method it
                // goes to one of two hosts chosen by IsGlobalVersion, not by the method itself.
                if (method.Equals("cos"))
                {
                    responseString = ToolFunctions.GetReturnedTextFromWebservice("http://www.coursehub.example/COSCenter/CosCenter.aspx?method=getCourseLicenseForTv&cosNum=" + MainForm.COSNUM);
                }
                else
                {
                    if (GlobalResource.IsGlobalVersion())
                    {
                        responseString = ToolFunctions.GetReturnedTextFromWebservice("http://203.0.113.10:9096/CosCenter.aspx?method=getCourseLicenseForTv&cosNum=" + MainForm.COSNUM);
                    }
                    else
                    {
                        responseString = ToolFunctions.GetReturnedTextFromWebservice("http://203.0.113.10:8099/CosCenter.aspx?method=getCourseLicenseForTv&cosNum=" + MainForm.COSNUM);
                    }
                }

                JObject respObj = JObject.Parse(responseString);
                // Course numbers are collected only when stat is "1"; any other stat adds none,
                // but the response is still cached below.
                if (((respObj["stat"])).ToString().Equals("1"))
                {
                    int cnt = ((JArray)respObj["data"]).Count();
                    for (int j = 0; j < cnt; j++)
                    {
                        // Each array element is re-parsed from its own text before Course_Num is
                        // read; an element without Course_Num throws on ToString.
                        JObject singleCourse = JObject.Parse(((JObject)respObj["data"][j]).ToString());
                        MainForm.CourseNumList.Add(singleCourse["Course_Num"].ToString());
                    }
                }

                // Save to license.json file
                String directoryName = Path.GetDirectoryName(licenseFile);
                // Creates the Courses directory on first use so the write below does not fail
                // because the folder is missing.
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                // The whole response text is encrypted and stored, not just the course list.
                // btnOffline_Click decrypts it with the same key and parses it the same way, so
                // offline use sees the last license downloaded after a successful login.
                string encryptedText = EncryptStringHelper.Encrypt(responseString, "<LICENSE_KEY>");
                File.WriteAllText(licenseFile, encryptedText);

                // TEACHER_ENTRY is appended after the course numbers, as in btnOffline_Click.
                MainForm.CourseNumList.Add("TEACHER_ENTRY");
                // IsAccess is set just before Close; the login, offline and trial paths set it,
                // and btnClose_Click does not.
                MainForm.IsAccess = true;

                this.Close();
            }
            else
            {
                // The failure text suggests offline use only when that button was enabled at load.
                if (btnOffline.Enabled)
                {
                    MessageBox.Show(GlobalResource.GetString("登录失败！请重新登录，或者尝试离线使用。"), GlobalResource.GetString("提示"));
                }
                else
                {
                    MessageBox.Show(GlobalResource.GetString("登录失败！请重新登录。"), GlobalResource.GetString("提示"));
                }
            }
        }

        // COS系统登录
        private int loginCOS()
        {
            // Returns 0 only when the reply's ret field is "1". Any exception, such as a network
            // error, a non-JSON reply or a missing field, is shown in a message box and yields -1,
            // so btnOK_Click then shows its own failure message too.
            int iresult = -1;
            try
            {
                string strUserName = txtUserName.Text.Trim();
                string strPassword = txtPassword.Text.Trim();
                string strCosNum = txtCosNum.Text.Trim();
                MainForm.COSNUM = strCosNum;

                // Only the user name is required; an empty password is sent as it is.
                if (strUserName == "")
                {
                    MessageBox.Show(GlobalResource.GetString("请输入用户名！"));
                    return -1;
                }

                string sUrl = "";
                // The exact codes "0" through "10" select a numbered server path; for example, "3"
                // is placed into the {0} placeholder. Any other code, including "03" or an empty
                // string, uses the shared path and passes the code as the cosNum query parameter.
                if (strCosNum == "0" || strCosNum == "1" || strCosNum == "2" || strCosNum == "3" || strCosNum == "4" || strCosNum == "5" || strCosNum == "6" || strCosNum == "7" || strCosNum == "8" || strCosNum == "9" || strCosNum == "10")
                {
                    sUrl = "https://cos.coursehub.example/COS{0}/m_IntegratedMenu/CosApp.aspx?method=login";
                    sUrl = string.Format(sUrl, strCosNum);
                }
                else
                {
                    sUrl = "https://www.coursehub.example/COS2Z/m_IntegratedMenu/CosApp.aspx?method=login";
                    sUrl += "&cosNum=" + strCosNum;
                }

                // User name and password are percent-encoded so characters such as & or = cannot
                // split the form body; logType is a fixed value.
                string sParam = "userName=" + Uri.EscapeDataString(strUserName) + "&passWord=" + Uri.EscapeDataString(strPassword) + "&logType=PC";
                string returnedString = HttpPost(sUrl, sParam);

                JObject json = JObject.Parse(returnedString);
                string stat = json["ret"].ToString();
                // Staff ID and name are copied into MainForm before ret is checked. A reply
                // without these fields therefore throws here and yields -1, even when ret is "1".
                MainForm.STAFFID = json["userStaffID"].ToString();
                MainForm.STAFFNAME = json["userName"].ToString();

                if (stat.Equals("1"))
                {
                    iresult = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return iresult;
        }

        // Jukugo系统登录
        private int loginVelravo()
        {
            // Same flow and result rules as loginCOS, but with one fixed endpoint and fixed
            // deviceType and agreement flags in the body; only ret is read from the reply.
            int iresult = -1;
            try
            {
                string strUserName = txtUserName.Text.Trim();
                string strPassword = txtPassword.Text.Trim();
                string strCosNum = txtCosNum.Text.Trim();
                MainForm.COSNUM = strCosNum;

                if (strUserName == "")
                {
                    MessageBox.Show(GlobalResource.GetString("请输入用户名！"));
                    return -1;
                }

                string sUrl = "https://login.cramnet.example/COS/m_IntegratedMenu/CosApp.aspx?method=login";
                sUrl += "&cosNum=" + strCosNum;

                string sParam = "userName=" + Uri.EscapeDataString(strUserName) + "&passWord=" + Uri.EscapeDataString(strPassword) + "&deviceType=1&IsSoftwareLicenseAgreementSigned=0";
                string returnedString = HttpPost(sUrl, sParam);

                JObject json = JObject.Parse(returnedString);
                string stat = json["ret"].ToString();

                if (stat.Equals("1"))
                {
                    iresult = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return iresult;
        }

        // CMS系统登录
        private int loginCMS()
        {
            // Same result rules as loginCOS: 0 only when ret is "1", otherwise -1, with exceptions
            // shown in a message box.
            int iresult = -1;
            try
            {
                string strUserName = txtUserName.Text.Trim();
                string strPassword = txtPassword.Text.Trim();
                string strCosNum = txtCosNum.Text.Trim();
                MainForm.COSNUM = strCosNum;

                if (strUserName == "")
                {
                    MessageBox.Show(GlobalResource.GetString("请输入用户名！"));
                    return -1;
                }

                string sUrlHead = "";
                // The host is chosen by the UI language: Chinese uses one server and every other
                // language uses the other.
                if (GlobalResource.GetLanguage() == "Chinese")
                {
                    sUrlHead = "http://203.0.113.10:8088/CosClass.aspx?method=loginJP";
                }
                else
                {
                    sUrlHead = "http://203.0.113.20:9099/CosClass.aspx?method=loginJP";
                }

                string sUrl = sUrlHead + "&cosNum=" + strCosNum;
                // The body starts by repeating the URL head. It then sends the user name as the
                // email field, the password as the value returned by ToolFunctions.CalculateMD5,
                // and the code, which also goes in the URL.
                string sParam = sUrlHead + "&email=" + Uri.EscapeDataString(strUserName) + "&passWord=" + ToolFunctions.CalculateMD5(strPassword) + "&cosNum=" + strCosNum;

                string returnedString = HttpPost(sUrl, sParam);
                JObject json = JObject.Parse(returnedString);
                string stat = json["ret"].ToString();

                if (stat.Equals("1"))
                {
                    iresult = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return iresult;
        }

        // '离线使用'按钮点击时的事件处理
        private void btnOffline_Click(object sender, EventArgs e)
        {
            // 从license.json文件中加载课程列表到MainForm.CourseNumList
            string strFullPath = AppDomain.CurrentDomain.BaseDirectory;
            string localAppDataDir = Path.GetDirectoryName(strFullPath);
            string licenseFile = localAppDataDir + "\\Courses\\license.json";

            // Reads the license that btnOK_Click cached; the button was enabled only if this file
            // and courses.json existed when the form loaded.
            string encryptText = File.ReadAllText(licenseFile);
            string decryptedText = EncryptStringHelper.Decrypt(encryptText, "<LICENSE_KEY>");
            JObject json = JObject.Parse(decryptedText);

            // Parsed the same way as in btnOK_Click: courses are added only when stat is "1",
            // while TEACHER_ENTRY, IsOffline and IsAccess are set in every case.
            if (json["stat"].ToString().Equals("1"))
            {
                int cnt = ((JArray)json["data"]).Count();
                for (int j = 0; j < cnt; j++)
                {
                    JObject single = JObject.Parse(((JObject)json["data"][j]).ToString());
                    MainForm.CourseNumList.Add(single["Course_Num"].ToString());
                }
            }
            MainForm.CourseNumList.Add("TEACHER_ENTRY");
            MainForm.IsOffline = true;
            MainForm.IsAccess = true;

            this.Close();
        }

        // '以试用版使用' 按钮点击时的事件处理
        private void btnTrial_Click(object sender, EventArgs e)
        {
            // An online trial needs no local file; an offline trial requires courses_trial.json in
            // the Courses folder and otherwise leaves the form open after the message.
            if (MainForm.IsOffline)
            {
                // 如果是以离线状态使用试用版且缺少试用版课程定义文件，不能启动，需要弹出提示
                string strFullPath = AppDomain.CurrentDomain.BaseDirectory;
                string localAppDataDir = Path.GetDirectoryName(strFullPath);
                string trialCourseDefineFile = localAppDataDir + "\\Courses\\courses_trial.json";
                if (!File.Exists(trialCourseDefineFile))
                {
                    MessageBox.Show(GlobalResource.GetString("没有找到试用版课程定义文件，无法离线试用！"), GlobalResource.GetString("没有互联网连接"));
                    return;
                }
            }
            // CommonConst.IS_TRIAL is set together with IsAccess before the form closes.
            CommonConst.IS_TRIAL = true;
            MainForm.IsAccess = true;

            this.Close();
        }

        // '退出'按钮点击时的事件处理
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Ends the message loop of the current thread without setting MainForm.IsAccess,
            // unlike the other exits.
            Application.ExitThread();
        }

        // 在设置中点击保存按钮时保存语言和认证方式
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            // 设置语言
            string lang = "";
            string verificationMethod = "";

            // If no language radio is checked the value falls back to Chinese, and if no method
            // radio is checked it falls back to cos, matching the designer's checked defaults.
            if (rbEnglish.Checked)
            {
                lang = "English";
            }
            else if (rbJapanese.Checked)
            {
                lang = "Japanese";
            }
            else
            {
                lang = "Chinese";
            }

            if (rbCMS.Checked)
            {
                verificationMethod = "cms";
            }
            else if (rbVelravo.Checked)
            {
                verificationMethod = "velravo";
            }
            else
            {
                verificationMethod = "cos";
            }

            try
            {
                // Nothing is written until the user confirms, because saving always ends in a
                // restart.
                DialogResult dr = MessageBox.Show(GlobalResource.GetString("设置将被保存，程序将被重新启动。您确定要继续吗？"), GlobalResource.GetString("提示"), MessageBoxButtons.OKCancel);
                if (dr != DialogResult.OK)
                {
                    //
                    // 如果没有点击OK按钮，则什么都不做，但是根据XML配置文件还原到初始状态
                    //
                    string lang1 = GlobalResource.GetLanguage();
                    // On cancel, the radios are reset from the stored settings using the same
                    // fallbacks as LoginForm_Load.
                    if (lang1 == "Chinese")
                    {
                        rbChinese.Checked = true;
                    }
                    else if (lang1 == "Japanese")
                    {
                        rbJapanese.Checked = true;
                    }
                    else
                    {
                        rbEnglish.Checked = true;
                    }

                    string methodBefore = GlobalResource.GetVerificationMethod();
                    if (methodBefore == "cms")
                    {
                        rbCMS.Checked = true;
                    }
                    else if (methodBefore == "velravo")
                    {
                        rbVelravo.Checked = true;
                    }
                    else
                    {
                        rbCOS.Checked = true;
                    }
                    return;
                }

                // 在XML配置文件中进行设置
                string configFile = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "language.xml");
                // language.xml lives in the base directory. If it is missing, a new file is
                // created with root LangSettings and both elements. Otherwise each element is
                // updated or added, so other content of the file is kept.
                if (!File.Exists(configFile))
                {
                    // 创建新的XML文件
                    XDocument newDoc = new XDocument(new XElement("LangSettings", new XElement("CurrentLanguage", lang), new XElement("Verification", verificationMethod)));
                    newDoc.Save(configFile);
                }
                else
                {
                    // 加载现有XML文件
                    XDocument doc = XDocument.Load(configFile);

                    // 获取或创建CurrentLanguage元素
                    XElement langElement = doc.Root.Element("CurrentLanguage");
                    if (langElement != null)
                    {
                        langElement.Value = lang;
                    }
                    else
                    {
                        doc.Root.Add(new XElement("CurrentLanguage", lang));
                    }

                    // 获取或创建Verification元素
                    XElement verificationElement = doc.Root.Element("Verification");
                    if (verificationElement != null)
                    {
                        verificationElement.Value = verificationMethod;
                    }
                    else
                    {
                        doc.Root.Add(new XElement("Verification", verificationMethod));
                    }

                    doc.Save(configFile);
                }

                // 隐藏并释放托盘图标
                if (MainForm.notifyIcon != null)
                {
                    // The tray icon is hidden before it is disposed, so it leaves the notification
                    // area before the restart.
                    MainForm.notifyIcon.Visible = false;
                    MainForm.notifyIcon.Dispose();
                }
                // 释放互斥锁
                if (Program.mutex != null)
                {
                    // The mutex is released and closed before Application.Restart, so this process
                    // no longer holds it when the new instance starts. ReleaseMutex throws if the
                    // current thread does not own the mutex; that lands in the catch below and
                    // skips the restart.
                    Program.mutex.ReleaseMutex();
                    Program.mutex.Close();
                }

                // 重启应用程序
                Application.Restart();
            }
            catch (Exception ex)
            {
                // A failure while writing the file, releasing resources or restarting is shown
                // here, and the form stays open.
                MessageBox.Show(ex.Message);
            }
        }

        // 通过SOAP请求获取Web服务返回的文本
        public string getReturnedTextFromWebservice(string url)
        {
            // Posts a fixed SOAP envelope as UTF-8 text/xml to the given url and returns the whole
            // response body. The envelope's content is literal, so url is the only input.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml;charset=utf-8";

            string soapRequest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n                <soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">\r\n                    <soap:Body>\r\n                        <GetData xmlns=\"http://www.example.com/\">\r\n                            <param1>value1</param1>\r\n                            <param2>value2</param2>\r\n                        </GetData>\r\n                    </soap:Body>\r\n                </soap:Envelope>";
            byte[] data = Encoding.UTF8.GetBytes(soapRequest);
            // ContentLength is the byte count of the UTF-8 encoding, not the character count, and
            // must be set before the body is written.
            request.ContentLength = data.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(data, 0, data.Length);
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    return new StreamReader(responseStream, Encoding.UTF8).ReadToEnd();
                }
            }
        }

        // 以POST方式提交表单数据并返回响应文本
        public static string HttpPost(string url, string param = null)
        {
            HttpWebRequest request;
            // For https, the certificate callback is installed on the process-wide
            // ServicePointManager, so it also governs later HTTPS requests in the application.
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            else
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            // Keep-alive is off, so each call opens a new connection. The 15000 ms timeout is 15
            // seconds. Redirects are not followed, so a 3xx reply's body becomes the result.
            request.ProtocolVersion = HttpVersion.Version11;
            request.KeepAlive = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
            request.Accept = "*/*";
            request.Timeout = 15000;
            request.AllowAutoRedirect = false;

            string result = null;
            // The parameters are written with StreamWriter's default UTF-8 encoding, matching the
            // charset in ContentType; a null param produces an empty body.
            StreamWriter writer = new StreamWriter(request.GetRequestStream());
            writer.Write(param);
            writer.Close();

            // An HTTP error status makes GetResponse throw a WebException, which propagates to the
            // caller; the three login methods catch it.
            WebResponse response = request.GetResponse();
            if (response != null)
            {
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                result = reader.ReadToEnd();
                reader.Close();
            }
            return result;
        }

        // 证书验证
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts a server certificate only when default validation found no policy errors,
            // such as a name mismatch or an untrusted chain.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Sets the status bar for the selected tab. Index 0 shows the prompt for the stored
        /// verification method, using the COS text for an unknown method. Index 1 shows the trial
        /// prompt, and any other index shows the build type. The stored method is read each time,
        /// so unsaved radio choices do not change the prompt.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                string method = GlobalResource.GetVerificationMethod();
                toolStripStatusLabel1.Text = GlobalResource.GetString(method == "cms" ? "请通过CMS系统的账号和密码进行登录" : method == "velravo" ? "请通过Jukugo系统的账号和密码进行登录" : "请通过COS系统的账号和密码进行登录");
            }
            else if (tabControl1.SelectedIndex == 1)
            {
                toolStripStatusLabel1.Text = GlobalResource.GetString("请点击按钮开始试用");
            }
            else
            {
                if (GlobalResource.IsGlobalVersion())
                {
                    toolStripStatusLabel1.Text = GlobalResource.GetString("您正在使用国际版");
                }
                else
                {
                    toolStripStatusLabel1.Text = GlobalResource.GetString("您正在使用中国本地版");
                }
            }
        }

        /// <summary>
        /// Disposes the designer components container when managed resources are being released,
        /// then lets the base Form dispose its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every control for the designer's full 435 x 655 client size.
        /// btnTrial and panelSettings start on tabPage1 and are moved in LoginForm_Load. Most
        /// visible texts are fetched from GlobalResource.GetString only here, so a language change
        /// shows only in a newly built form, such as after the restart in btnSaveSettings_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxRemember = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtCosNum = new System.Windows.Forms.TextBox();
            this.btnTrial = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbCMS = new System.Windows.Forms.RadioButton();
            this.rbCOS = new System.Windows.Forms.RadioButton();
            this.rbVelravo = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbEnglish = new System.Windows.Forms.RadioButton();
            this.rbJapanese = new System.Windows.Forms.RadioButton();
            this.rbChinese = new System.Windows.Forms.RadioButton();
            this.btnSaveSettings = new System.Windows.Forms.Button();
            this.btnOffline = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panelSettings.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(47, 35);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = GlobalResource.GetString("用户名");
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(59, 76);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = GlobalResource.GetString("密码");
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(35, 117);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = GlobalResource.GetString("机构编码");
            //
            // checkBoxRemember
            //
            this.checkBoxRemember.AutoSize = true;
            this.checkBoxRemember.Location = new System.Drawing.Point(118, 152);
            this.checkBoxRemember.Name = "checkBoxRemember";
            this.checkBoxRemember.Size = new System.Drawing.Size(96, 16);
            this.checkBoxRemember.TabIndex = 4;
            this.checkBoxRemember.Text = GlobalResource.GetString("记住登录信息");
            this.checkBoxRemember.UseVisualStyleBackColor = true;
            //
            // btnOK
            //
            this.btnOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnOK.Location = new System.Drawing.Point(61, 217);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = GlobalResource.GetString("登录");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnClose
            //
            this.btnClose.Location = new System.Drawing.Point(265, 217);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = GlobalResource.GetString("退出");
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            //
            // txtUserName
            //
            this.txtUserName.Location = new System.Drawing.Point(118, 32);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(233, 21);
            this.txtUserName.TabIndex = 1;
            //
            // txtPassword
            //
            this.txtPassword.Location = new System.Drawing.Point(118, 73);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(233, 21);
            this.txtPassword.TabIndex = 2;
            //
            // txtCosNum
            //
            this.txtCosNum.Location = new System.Drawing.Point(118, 114);
            this.txtCosNum.Name = "txtCosNum";
            this.txtCosNum.Size = new System.Drawing.Size(233, 21);
            this.txtCosNum.TabIndex = 3;
            //
            // btnTrial
            //
            this.btnTrial.BackColor = System.Drawing.Color.Pink;
            this.btnTrial.Location = new System.Drawing.Point(164, 300);
            this.btnTrial.Name = "btnTrial";
            this.btnTrial.Size = new System.Drawing.Size(75, 26);
            this.btnTrial.TabIndex = 7;
            this.btnTrial.Text = GlobalResource.GetString("开始试用");
            this.btnTrial.UseVisualStyleBackColor = false;
            this.btnTrial.Click += new System.EventHandler(this.btnTrial_Click);
            //
            // tabControl1
            //
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(411, 618);
            this.tabControl1.TabIndex = 8;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            //
            // tabPage1
            //
            this.tabPage1.Controls.Add(this.panelSettings);
            this.tabPage1.Controls.Add(this.btnOffline);
            this.tabPage1.Controls.Add(this.btnClose);
            this.tabPage1.Controls.Add(this.btnTrial);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.txtCosNum);
            this.tabPage1.Controls.Add(this.btnOK);
            this.tabPage1.Controls.Add(this.txtUserName);
            this.tabPage1.Controls.Add(this.checkBoxRemember);
            this.tabPage1.Controls.Add(this.txtPassword);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(403, 592);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = GlobalResource.GetString("正式版");
            this.tabPage1.UseVisualStyleBackColor = true;
            //
            // panelSettings
            //
            this.panelSettings.Controls.Add(this.groupBox2);
            this.panelSettings.Controls.Add(this.groupBox1);
            this.panelSettings.Controls.Add(this.btnSaveSettings);
            this.panelSettings.Location = new System.Drawing.Point(0, 367);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(403, 222);
            this.panelSettings.TabIndex = 21;
            //
            // groupBox2
            //
            this.groupBox2.Controls.Add(this.rbCMS);
            this.groupBox2.Controls.Add(this.rbCOS);
            this.groupBox2.Controls.Add(this.rbVelravo);
            this.groupBox2.Location = new System.Drawing.Point(15, 85);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(372, 66);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = GlobalResource.GetString("请选择认证方式");
            //
            // rbCMS
            //
            this.rbCMS.AutoSize = true;
            this.rbCMS.Location = new System.Drawing.Point(164, 32);
            this.rbCMS.Name = "rbCMS";
            this.rbCMS.Size = new System.Drawing.Size(41, 16);
            this.rbCMS.TabIndex = 17;
            this.rbCMS.Text = "CMS";
            this.rbCMS.UseVisualStyleBackColor = true;
            //
            // rbCOS
            //
            this.rbCOS.AutoSize = true;
            this.rbCOS.Checked = true;
            this.rbCOS.Location = new System.Drawing.Point(73, 32);
            this.rbCOS.Name = "rbCOS";
            this.rbCOS.Size = new System.Drawing.Size(41, 16);
            this.rbCOS.TabIndex = 16;
            this.rbCOS.TabStop = true;
            this.rbCOS.Text = "COS";
            this.rbCOS.UseVisualStyleBackColor = true;
            //
            // rbVelravo
            //
            this.rbVelravo.AutoSize = true;
            this.rbVelravo.Location = new System.Drawing.Point(255, 32);
            this.rbVelravo.Name = "rbVelravo";
            this.rbVelravo.Size = new System.Drawing.Size(59, 16);
            this.rbVelravo.TabIndex = 18;
            this.rbVelravo.Text = "Velravo";
            this.rbVelravo.UseVisualStyleBackColor = true;
            this.rbVelravo.Visible = false;
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.rbEnglish);
            this.groupBox1.Controls.Add(this.rbJapanese);
            this.groupBox1.Controls.Add(this.rbChinese);
            this.groupBox1.Location = new System.Drawing.Point(15, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(372, 66);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = GlobalResource.GetString("请选择语言");
            //
            // rbEnglish
            //
            this.rbEnglish.AutoSize = true;
            this.rbEnglish.Location = new System.Drawing.Point(164, 32);
            this.rbEnglish.Name = "rbEnglish";
            this.rbEnglish.Size = new System.Drawing.Size(47, 16);
            this.rbEnglish.TabIndex = 14;
            this.rbEnglish.Text = GlobalResource.GetString("英文");
            this.rbEnglish.UseVisualStyleBackColor = true;
            //
            // rbJapanese
            //
            this.rbJapanese.AutoSize = true;
            this.rbJapanese.Location = new System.Drawing.Point(255, 32);
            this.rbJapanese.Name = "rbJapanese";
            this.rbJapanese.Size = new System.Drawing.Size(47, 16);
            this.rbJapanese.TabIndex = 15;
            this.rbJapanese.Text = GlobalResource.GetString("日文");
            this.rbJapanese.UseVisualStyleBackColor = true;
            //
            // rbChinese
            //
            this.rbChinese.AutoSize = true;
            this.rbChinese.Checked = true;
            this.rbChinese.Location = new System.Drawing.Point(73, 32);
            this.rbChinese.Name = "rbChinese";
            this.rbChinese.Size = new System.Drawing.Size(47, 16);
            this.rbChinese.TabIndex = 13;
            this.rbChinese.TabStop = true;
            this.rbChinese.Text = GlobalResource.GetString("中文");
            this.rbChinese.UseVisualStyleBackColor = true;
            //
            // btnSaveSettings
            //
            this.btnSaveSettings.Location = new System.Drawing.Point(164, 189);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new System.Drawing.Size(75, 23);
            this.btnSaveSettings.TabIndex = 9;
            this.btnSaveSettings.Text = GlobalResource.GetString("保存");
            this.btnSaveSettings.UseVisualStyleBackColor = true;
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            //
            // btnOffline
            //
            this.btnOffline.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnOffline.Location = new System.Drawing.Point(158, 217);
            this.btnOffline.Name = "btnOffline";
            this.btnOffline.Size = new System.Drawing.Size(85, 26);
            this.btnOffline.TabIndex = 8;
            this.btnOffline.Text = GlobalResource.GetString("离线使用");
            this.btnOffline.UseVisualStyleBackColor = true;
            this.btnOffline.Click += new System.EventHandler(this.btnOffline_Click);
            //
            // tabPage2
            //
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(403, 592);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = GlobalResource.GetString("试用版");
            this.tabPage2.UseVisualStyleBackColor = true;
            //
            // tabPage3
            //
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(403, 592);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = GlobalResource.GetString("设置");
            this.tabPage3.UseVisualStyleBackColor = true;
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 633);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(435, 22);
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = GlobalResource.GetString("请输入蜂堡办公系统的账号和密码");
            this.statusStrip1.UseWaitCursor = true;
            //
            // toolStripStatusLabel1
            //
            this.toolStripStatusLabel1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(233, 17);
            this.toolStripStatusLabel1.Text = "请通过COS系统的账号和密码进行登录";
            //
            // LoginForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(435, 655);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tabControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.Text = GlobalResource.GetString("登录蜂堡课程平台");
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.panelSettings.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
