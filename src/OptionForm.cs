/*
 * Lets the user choose whether web pages open in the player window or in the system's default
 * browser, and keeps the choice as a string value in a key under HKEY_CURRENT_USER. Load reads
 * that value and checks the matching radio button. OK writes the checked button's string back,
 * creating the key if needed, and closes. Cancel closes without writing. Load compares against the
 * exact strings that OK writes, so both must change together.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoursePlayer
{
    public class OptionForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbPlayerWindow;
        private System.Windows.Forms.RadioButton rbSystemBrowser;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        // 默认构造函数
        public OptionForm()
        {
            InitializeComponent();
        }

        // 窗口载入时的事件处理：从注册表读取网页的打开方式
        private void OptionForm_Load(object sender, EventArgs e)
        {
            string urlOpenMethod = null;
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer");
            if (registryKey != null)
            {
                urlOpenMethod = (string)registryKey.GetValue("UrlOpenMethod");
                registryKey.Close();
            }

            // A missing key, a missing value or an empty string all fall back to the player
            // window. Any other text, not only the browser string, selects the system browser.
            if (urlOpenMethod == null || urlOpenMethod.Equals("") || urlOpenMethod.Equals("Courseware Player Window"))
            {
                this.rbPlayerWindow.Checked = true;
            }
            else
            {
                this.rbSystemBrowser.Checked = true;
            }
        }

        // '确定'按钮点击时的事件处理：把网页的打开方式保存到注册表
        private void btnOK_Click(object sender, EventArgs e)
        {
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Jallatra\\CoursePlayer");
            if (registryKey != null)
            {
                registryKey.SetValue("UrlOpenMethod", this.rbPlayerWindow.Checked ? "Courseware Player Window" : "System Browser");
                registryKey.Close();
            }
            this.Close();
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

        /// <summary>
        /// Every visible text comes from GlobalResource.GetString. OK and Cancel are also the
        /// form's AcceptButton and CancelButton, so Enter saves and Esc closes without saving. The
        /// default check on rbPlayerWindow is replaced by whatever Load reads.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbPlayerWindow = new System.Windows.Forms.RadioButton();
            this.rbSystemBrowser = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.rbPlayerWindow);
            this.groupBox1.Controls.Add(this.rbSystemBrowser);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 86);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = GlobalResource.GetString("网页打开方式");
            //
            // rbPlayerWindow
            //
            this.rbPlayerWindow.AutoSize = true;
            this.rbPlayerWindow.Checked = true;
            this.rbPlayerWindow.Location = new System.Drawing.Point(24, 26);
            this.rbPlayerWindow.Name = "rbPlayerWindow";
            this.rbPlayerWindow.Size = new System.Drawing.Size(155, 16);
            this.rbPlayerWindow.TabIndex = 1;
            this.rbPlayerWindow.TabStop = true;
            this.rbPlayerWindow.Text = GlobalResource.GetString("在课件播放窗口中打开网页");
            this.rbPlayerWindow.UseVisualStyleBackColor = true;
            //
            // rbSystemBrowser
            //
            this.rbSystemBrowser.AutoSize = true;
            this.rbSystemBrowser.Location = new System.Drawing.Point(24, 54);
            this.rbSystemBrowser.Name = "rbSystemBrowser";
            this.rbSystemBrowser.Size = new System.Drawing.Size(167, 16);
            this.rbSystemBrowser.TabIndex = 2;
            this.rbSystemBrowser.Text = GlobalResource.GetString("在系统默认浏览器中打开网页");
            this.rbSystemBrowser.UseVisualStyleBackColor = true;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(86, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = GlobalResource.GetString("确定");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(199, 112);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = GlobalResource.GetString("取消");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // OptionForm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 150);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionForm";
            this.ShowInTaskbar = false;
            this.Text = GlobalResource.GetString("选项");
            this.Load += new System.EventHandler(this.OptionForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
