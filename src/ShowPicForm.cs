/*
 * Shows one image, zoomed on black, and lets the user step through the controls of a thumbnail
 * panel. The constructor records the panel and the thumbnail's position in it. Previous and Next
 * move that position by one and display the neighbouring PictureBox's Image. updateButtons enables
 * each button only where such a neighbour exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CoursePlayer
{
    public class ShowPicForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button btnPrevious;
        private System.Windows.Forms.Button btnNext;

        private FlowLayoutPanel picPanel;   // 图集缩略图所在的面板
        private int curIndex;               // 当前显示的图片在面板中的序号

        // 构造函数：显示图片image，并可以在panel中的图片之间前后切换（从current开始）
        public ShowPicForm(Image image, PictureBox current, FlowLayoutPanel panel)
        {
            InitializeComponent();

            this.picPanel = panel;
            // IndexOf gives -1 when current is not in the panel; both buttons then stay disabled,
            // because Next needs curIndex >= 0.
            this.curIndex = panel.Controls.IndexOf(current);
            this.pictureBox1.Image = image;
            updateButtons();
        }

        // 显示面板中第index张图片
        private void showPicture(int index)
        {
            // If the control at index is not a PictureBox, it is not shown and curIndex stays
            // where it was.
            PictureBox pic = this.picPanel.Controls[index] as PictureBox;
            if (pic != null)
            {
                this.curIndex = index;
                this.pictureBox1.Image = pic.Image;
            }
            updateButtons();
        }

        // 更新'上一张'与'下一张'按钮的状态
        private void updateButtons()
        {
            this.btnPrevious.Enabled = this.curIndex > 0;
            // With 5 thumbnails, curIndex 4 disables Next and curIndex 0 disables Previous.
            this.btnNext.Enabled = this.curIndex >= 0 && this.curIndex < this.picPanel.Controls.Count - 1;
        }

        // '上一张'按钮点击时的事件处理
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            if (this.curIndex > 0)
            {
                showPicture(this.curIndex - 1);
            }
        }

        // '下一张'按钮点击时的事件处理
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (this.curIndex < this.picPanel.Controls.Count - 1)
            {
                showPicture(this.curIndex + 1);
            }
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnPrevious = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            //
            // pictureBox1
            //
            this.pictureBox1.BackColor = System.Drawing.Color.Black;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(800, 560);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            //
            // panelButtons
            //
            this.panelButtons.Controls.Add(this.btnPrevious);
            this.panelButtons.Controls.Add(this.btnNext);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 560);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(800, 40);
            this.panelButtons.TabIndex = 1;
            //
            // btnPrevious
            //
            this.btnPrevious.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnPrevious.Location = new System.Drawing.Point(300, 7);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(90, 26);
            this.btnPrevious.TabIndex = 2;
            this.btnPrevious.Text = GlobalResource.GetString("上一张");
            this.btnPrevious.UseVisualStyleBackColor = true;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            //
            // btnNext
            //
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnNext.Location = new System.Drawing.Point(410, 7);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(90, 26);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = GlobalResource.GetString("下一张");
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            //
            // ShowPicForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panelButtons);
            this.MinimizeBox = false;
            this.Name = "ShowPicForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = GlobalResource.GetString("查看图片");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
