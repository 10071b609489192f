/*
 * Borderless, topmost, screen-centred form with no control box or taskbar entry, whose only
 * control is a label filling it with a loading message: a localized default, or the text passed to
 * the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoursePlayer
{
    public class LoadingProgress : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMessage;

        // 默认构造函数
        public LoadingProgress()
        {
            InitializeComponent();
        }

        // 显示指定提示信息的构造函数
        public LoadingProgress(string message)
        {
            InitializeComponent();

            // This must follow InitializeComponent, which sets the default text this replaces.
            this.lblMessage.Text = message;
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
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // lblMessage
            //
            this.lblMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(260, 60);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = GlobalResource.GetString("正在加载，请稍候...");
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // LoadingProgress
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(260, 60);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadingProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = GlobalResource.GetString("正在加载，请稍候...");
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
