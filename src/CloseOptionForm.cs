/*
 * Dialog asking whether closing the main window should minimize to the tray or exit the program.
 * The caller reads the two public flags after the dialog closes. Only the OK handler clears
 * bCancel, so closing by the title bar, Esc or Cancel leaves it true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoursePlayer
{
    public class CloseOptionForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbMinimumToTray;
        private System.Windows.Forms.RadioButton rbExit;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public bool bCancel = true;         // 点击了'取消'，或者没有点击'确定'就关闭了窗口
        public bool bMinimumToTray = false; // 点击'确定'时选择了'最小化到系统托盘'

        // 默认构造函数
        public CloseOptionForm()
        {
            InitializeComponent();
        }

        // '确定'按钮点击时的事件处理
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.bCancel = false;
            // The radio button is read only on OK, and minimize-to-tray is checked by default, so
            // an untouched dialog confirmed with OK reports true.
            this.bMinimumToTray = this.rbMinimumToTray.Checked;
            this.Close();
        }

        // '取消'按钮点击时的事件处理
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.bCancel = true;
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbMinimumToTray = new System.Windows.Forms.RadioButton();
            this.rbExit = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.rbMinimumToTray);
            this.groupBox1.Controls.Add(this.rbExit);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(276, 86);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = GlobalResource.GetString("关闭主窗口时");
            //
            // rbMinimumToTray
            //
            this.rbMinimumToTray.AutoSize = true;
            this.rbMinimumToTray.Checked = true;
            this.rbMinimumToTray.Location = new System.Drawing.Point(24, 26);
            this.rbMinimumToTray.Name = "rbMinimumToTray";
            this.rbMinimumToTray.Size = new System.Drawing.Size(119, 16);
            this.rbMinimumToTray.TabIndex = 1;
            this.rbMinimumToTray.TabStop = true;
            this.rbMinimumToTray.Text = GlobalResource.GetString("最小化到系统托盘");
            this.rbMinimumToTray.UseVisualStyleBackColor = true;
            //
            // rbExit
            //
            this.rbExit.AutoSize = true;
            this.rbExit.Location = new System.Drawing.Point(24, 54);
            this.rbExit.Name = "rbExit";
            this.rbExit.Size = new System.Drawing.Size(71, 16);
            this.rbExit.TabIndex = 2;
            this.rbExit.Text = GlobalResource.GetString("退出程序");
            this.rbExit.UseVisualStyleBackColor = true;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(56, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = GlobalResource.GetString("确定");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(169, 112);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = GlobalResource.GetString("取消");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // CloseOptionForm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 150);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloseOptionForm";
            this.ShowInTaskbar = false;
            this.Text = GlobalResource.GetString("关闭选项");
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
