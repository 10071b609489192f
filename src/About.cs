/*
 * Fixed-size dialog showing the localized product title and the running assembly's version. Its
 * single button closes it and also serves as accept and cancel button, so Enter and Esc close it
 * as well.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CoursePlayer
{
    public class About : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Button btnOK;

        // 默认构造函数
        public About()
        {
            // The version text must be set after InitializeComponent, which first fills lblVersion
            // with only the bare localized caption.
            InitializeComponent();

            // 显示版本号
            this.lblVersion.Text = GlobalResource.GetString("版本") + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        // '确定'按钮点击时的事件处理
        private void btnOK_Click(object sender, EventArgs e)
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lblTitle
            //
            this.lblTitle.Location = new System.Drawing.Point(12, 24);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(276, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = GlobalResource.GetString("蜂堡课程平台");
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblVersion
            //
            this.lblVersion.Location = new System.Drawing.Point(12, 54);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(276, 20);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.Text = GlobalResource.GetString("版本");
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(112, 92);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = GlobalResource.GetString("确定");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // About
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(300, 134);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = GlobalResource.GetString("关于蜂堡课程平台");
            this.ResumeLayout(false);
        }
    }
}
