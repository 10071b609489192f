/*
 * Dialog that shows a class's name, code and link, each after a localized caption, and renders the
 * link as a ZXing QR code in a picture box. The constructor builds the controls first, then
 * overwrites the label texts. It sets the image only for a non-empty link; otherwise the picture
 * box stays blank.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZXing;
using ZXing.Common;

namespace CoursePlayer
{
    public class BeeclassInfo : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblClassName;
        private System.Windows.Forms.Label lblClassCode;
        private System.Windows.Forms.Label lblLinkUrl;
        private System.Windows.Forms.PictureBox pictureBoxQRCode;
        private System.Windows.Forms.Button btnOK;

        // 构造函数：显示课堂名称、课堂编码、课堂链接及其二维码
        public BeeclassInfo(string className, string classCode, string linkUrl)
        {
            InitializeComponent();

            this.lblClassName.Text = GlobalResource.GetString("课堂名称：") + className;
            this.lblClassCode.Text = GlobalResource.GetString("课堂编码：") + classCode;
            this.lblLinkUrl.Text = GlobalResource.GetString("课堂链接：") + linkUrl;

            // A null or empty link skips QR generation, while the link label still shows its
            // caption, because concatenating null adds nothing.
            if (!string.IsNullOrEmpty(linkUrl))
            {
                BarcodeWriter writer = new BarcodeWriter();
                writer.Format = ZXing.BarcodeFormat.QR_CODE;//二维码类型
                // The 300x300 bitmap matches the 300x300 picture box, and Zoom mode would scale it
                // while keeping the square aspect anyway.
                writer.Options = new EncodingOptions()
                {
                    Width = 300,
                    Height = 300,
                };
                Bitmap img = writer.Write(linkUrl);
                this.pictureBoxQRCode.Image = img;
            }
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
            this.lblClassName = new System.Windows.Forms.Label();
            this.lblClassCode = new System.Windows.Forms.Label();
            this.lblLinkUrl = new System.Windows.Forms.Label();
            this.pictureBoxQRCode = new System.Windows.Forms.PictureBox();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQRCode)).BeginInit();
            this.SuspendLayout();
            //
            // lblClassName
            //
            this.lblClassName.Location = new System.Drawing.Point(12, 12);
            this.lblClassName.Name = "lblClassName";
            this.lblClassName.Size = new System.Drawing.Size(316, 20);
            this.lblClassName.TabIndex = 0;
            this.lblClassName.Text = GlobalResource.GetString("课堂名称：");
            //
            // lblClassCode
            //
            this.lblClassCode.Location = new System.Drawing.Point(12, 38);
            this.lblClassCode.Name = "lblClassCode";
            this.lblClassCode.Size = new System.Drawing.Size(316, 20);
            this.lblClassCode.TabIndex = 1;
            this.lblClassCode.Text = GlobalResource.GetString("课堂编码：");
            //
            // lblLinkUrl
            //
            this.lblLinkUrl.Location = new System.Drawing.Point(12, 64);
            this.lblLinkUrl.Name = "lblLinkUrl";
            this.lblLinkUrl.Size = new System.Drawing.Size(316, 36);
            this.lblLinkUrl.TabIndex = 2;
            this.lblLinkUrl.Text = GlobalResource.GetString("课堂链接：");
            //
            // pictureBoxQRCode
            //
            this.pictureBoxQRCode.Location = new System.Drawing.Point(20, 106);
            this.pictureBoxQRCode.Name = "pictureBoxQRCode";
            this.pictureBoxQRCode.Size = new System.Drawing.Size(300, 300);
            this.pictureBoxQRCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxQRCode.TabIndex = 3;
            this.pictureBoxQRCode.TabStop = false;
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(132, 418);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = GlobalResource.GetString("确定");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // BeeclassInfo
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(340, 456);
            this.Controls.Add(this.lblClassName);
            this.Controls.Add(this.lblClassCode);
            this.Controls.Add(this.lblLinkUrl);
            this.Controls.Add(this.pictureBoxQRCode);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BeeclassInfo";
            this.ShowInTaskbar = false;
            this.Text = GlobalResource.GetString("课堂信息");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQRCode)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
