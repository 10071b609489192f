/*
 * Lets the user pick a course series from a JSON index downloaded from a server. It then downloads
 * that series' course definition and stores it, plus the chosen series entry, as encrypted files,
 * and records the series name in MainForm and the current user's registry. Load fills the list box
 * and the parallel seriesKeys list, and OK uses both by the same index. The static
 * downloadSucceeded flag, reset by each constructor, tells the caller whether a download
 * completed.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace CoursePlayer
{
    public class CurriculumCenterForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBoxSeries;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Static, so it reflects only the most recently constructed form; it becomes true just
        /// before a successful close.
        /// </summary>
        public static bool downloadSucceeded = false;   // 课程定义文件是否下载成功

        private const string SERVER_URL = "http://files.example/";
        private JObject seriesDefinition = null;                  // 服务器上的课程系列定义
        /// <summary>
        /// Kept in the same order as listBoxSeries.Items, so a list index maps back to a JSON key;
        /// e.g. index 1 picks the second property of seriesDefinition.
        /// </summary>
        private List<string> seriesKeys = new List<string>();     // 与列表中各项对应的课程系列的键

        // 构造函数：showCancelButton为false时不显示'取消'按钮
        public CurriculumCenterForm(bool showCancelButton)
        {
            downloadSucceeded = false;

            InitializeComponent();

            this.btnCancel.Visible = showCancelButton;
        }

        // 窗口载入时的事件处理：从服务器获取课程系列列表
        private void CurriculumCenterForm_Load(object sender, EventArgs e)
        {
            // Any exception here, whether from the download, the parsing or reading a "name",
            // disables OK and shows its message; items added before the failure stay listed.
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    this.seriesDefinition = JObject.Parse(client.DownloadString(SERVER_URL + "courses_series_definition.json"));
                }

                foreach (KeyValuePair<string, JToken> item in this.seriesDefinition)
                {
                    this.seriesKeys.Add(item.Key);
                    this.listBoxSeries.Items.Add(item.Value["name"].Value<string>());
                }
                // An empty index leaves nothing selected, so pressing OK only shows the selection
                // prompt.
                if (this.listBoxSeries.Items.Count > 0)
                {
                    this.listBoxSeries.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                this.btnOK.Enabled = false;
                this.lblStatus.Text = GlobalResource.GetString("无法获取课程系列列表：") + ex.Message;
            }
        }

        // '确定'按钮点击时的事件处理：下载所选课程系列的课程定义文件
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.listBoxSeries.SelectedIndex < 0)
            {
                MessageBox.Show(GlobalResource.GetString("请选择课程系列！"), GlobalResource.GetString("提示"));
                return;
            }

            // The selected index goes through seriesKeys back to the JSON entry, whose "file"
            // value is appended to SERVER_URL below.
            string seriesKey = this.seriesKeys[this.listBoxSeries.SelectedIndex];
            JToken seriesEntry = this.seriesDefinition[seriesKey];
            string seriesName = seriesEntry["name"].Value<string>();

            this.lblStatus.Text = GlobalResource.GetString("正在下载...");
            // Refresh repaints the label now, because the synchronous download below blocks the UI
            // thread and would otherwise delay the repaint.
            this.lblStatus.Refresh();

            try
            {
                string coursesJson;
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    // The no-cache headers ask the server and any proxies not to return a stale
                    // copy of the definition file.
                    client.Headers.Add("Cache-Control", "no-cache");
                    client.Headers.Add("Pragma", "no-cache");
                    coursesJson = client.DownloadString(SERVER_URL + seriesEntry["file"].Value<string>());
                }

                // 保存课程定义文件
                Directory.CreateDirectory("Courses");
                // Relative paths resolve against the process's current directory, so both folders
                // are created there rather than necessarily beside the program.
                File.WriteAllText("Courses/courses.json", EncryptStringHelper.Encrypt(coursesJson, "YOUR_PASSWORD"));

                // 保存所选课程系列的定义
                JObject chosenSeries = new JObject(new JProperty(seriesKey, seriesEntry));
                // Only the chosen series is stored, wrapped as a one-property object under its
                // original key, so readers see the same shape as the server index.
                Directory.CreateDirectory("Courses_Series_Definition");
                File.WriteAllText("Courses_Series_Definition/courses_series_definition.json", EncryptStringHelper.Encrypt(chosenSeries.ToString(), "YOUR_DECRYPTION_PASSWORD"));

                // 保存课程系列名称
                MainForm.CurriculumName = seriesName;
                // CreateSubKey opens the key if it already exists. The registry write comes after
                // both files are saved, so a failed save throws before the stored name changes.
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Jallatra\\CoursePlayer");
                if (registryKey != null)
                {
                    registryKey.SetValue("CurriculumName", seriesName);
                    registryKey.Close();
                }

                downloadSucceeded = true;
                this.Close();
            }
            catch (Exception ex)
            {
                // On failure the form stays open and downloadSucceeded stays false, so the user
                // can pick again or cancel.
                this.lblStatus.Text = "";
                MessageBox.Show(GlobalResource.GetString("课程定义文件下载失败：") + ex.Message, GlobalResource.GetString("提示"));
            }
        }

        // '取消'按钮点击时的事件处理
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxSeries = new System.Windows.Forms.ListBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = GlobalResource.GetString("请选择课程系列：");
            //
            // listBoxSeries
            //
            this.listBoxSeries.FormattingEnabled = true;
            this.listBoxSeries.ItemHeight = 12;
            this.listBoxSeries.Location = new System.Drawing.Point(12, 36);
            this.listBoxSeries.Name = "listBoxSeries";
            this.listBoxSeries.Size = new System.Drawing.Size(376, 196);
            this.listBoxSeries.TabIndex = 1;
            //
            // lblStatus
            //
            this.lblStatus.ForeColor = System.Drawing.Color.Red;
            this.lblStatus.Location = new System.Drawing.Point(12, 240);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(376, 36);
            this.lblStatus.TabIndex = 2;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(106, 284);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = GlobalResource.GetString("确定");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(219, 284);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = GlobalResource.GetString("取消");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // CurriculumCenterForm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 322);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBoxSeries);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CurriculumCenterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = GlobalResource.GetString("课程中心");
            this.Load += new System.EventHandler(this.CurriculumCenterForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
