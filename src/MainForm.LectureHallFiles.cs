/*
 * Handles the lecture-hall tree and its side controls. The button and combo-box handlers reload
 * categories and then either curriculum or activity items, and a tree mouse handler opens the
 * clicked courseware in a matching viewer: media player, PDF viewer, thumbnail panel, picture box,
 * web browser, text box or the system browser. Remote files are cached in MyNormeroCourseFolder
 * under a name made from the MD5 of the remote path, so a later click opens the cached copy
 * without downloading. Missing files are fetched either by the blocking webClientDownloadFile or
 * by webClientDownloadFileAsync, which hands progress and completion to DownloadProgressCallback
 * and DownloadCompletedCallback. The right-click menu leads to
 * miDownloadFileTreeViewLectureHall_Click, which releases viewer handles, deletes the cached copy
 * and downloads it again; other members launch helper programs, set control visibility and draw QR
 * codes.
 */
using PdfiumViewer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZXing;
using ZXing.Common;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using Microsoft.Win32;
using MimeTypes;

namespace CoursePlayer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Highlights the Activity button over Course, then reloads categories and activities and
        /// resets the year combo box to its default.
        /// </summary>
        private void btnActivity_Click(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            btnCourse.BackColor = SystemColors.Control;
            btnActivity.BackColor = Color.LightBlue;
            // CA is set before the reloads because the year and partition handlers branch on it:
            // "0" selects getCurriculum, and any other value, such as this "1", selects
            // getActivity.
            CA = "1";
            getCategory();
            getActivity();
            setComboBoxYearDefaultValue();
        }
        /// <summary>
        /// A year change reloads the category list as well as the items, while a partition change
        /// below reloads only the items.
        /// </summary>
        private void comboBoxYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            getCategory();
            if (CA == "0")
            {
                getCurriculum();
            }
            else
            {
                getActivity();
            }
        }
        private void comboBoxPartition_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            if (CA == "0")
            {
                getCurriculum();
            }
            else
            {
                getActivity();
            }
        }

        /// <summary>
        /// A left click opens the node's content, and a right click builds a download context menu.
        /// Root nodes and nodes tagged "category" are ignored by both.
        /// </summary>
        private void treeViewLectureHall_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Resets the status label to the default title before dispatching, so an earlier
                // error or progress text does not linger.
                this.lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");

                TreeNode node = treeViewLectureHall.GetNodeAt(e.X, e.Y);
                if (node == null) return;

                if (node.Parent == null) return; // 如果节点没有父节点（即根节点），则直接退出  
                // Category nodes are marked by a Tag whose ToString is "category". A null Tag
                // passes this check and falls through to the other branches.
                if (node.Tag != null && node.Tag.ToString() == "category") return;
                if (node.Text == GlobalResource.GetString("ADT观察记录"))
                {
                    // The QR branch runs only when the node carries NodeData. Otherwise the click
                    // does nothing.
                    if (node.Tag is NodeData)
                    {
                        NodeData clickedData = (NodeData)node.Tag;
                        // Only the staff name and course name are escaped with
                        // Uri.EscapeDataString. The ids, COSNUM and STAFFID are concatenated as
                        // they are, so they must already be URL-safe.
                        string data = "http://www.portal.example/#/activityManagementRateH5?courseId=" + clickedData.CourseId + "&calendarId=" + clickedData.CalendarId + "&cosNum=" + MainForm.COSNUM + "&staffID=" + MainForm.STAFFID + "&staffName=" + Uri.EscapeDataString(MainForm.STAFFNAME) + "&courseName=" + Uri.EscapeDataString(clickedData.CourseName);
                        this.ShowQRCode(data);
                    }
                }
                else
                {
                    treeViewLectureHall.SelectedNode = node;
              
                    // Every branch below except the unsupported-type message reads data, so leaf
                    // nodes that reach this point must be tagged with CoursewareNodeData.
                    CoursewareNodeData data = node.Tag as CoursewareNodeData;
                    if (node.ImageIndex == 3)  //视频文件
                    {
                        InitializeDesktop(true);

                        string remoteVideoPath = data.File;
                        // The cache key is the MD5 of the remote path string, so the same URL
                        // always maps to the same local file. Videos keep an .mp4 extension and
                        // every other type is stored as .tmp.
                        string md5 = ToolFunctions.CalculateMD5(remoteVideoPath);
                        string localVideoPath = Path.Combine(MainForm.MyNormeroCourseFolder, md5 + ".mp4");
                        // When the file is missing, this click only resets the desktop and starts
                        // the async download. Nothing plays until the node is clicked again after
                        // the download completes.
                        if (!File.Exists(localVideoPath))
                        {
                            InitializeDesktop();
                            webClientDownloadFileAsync(remoteVideoPath, localVideoPath);//并显示下载进度
                            
                        }
                        else
                        {
                            axWindowsMediaPlayer1.URL = localVideoPath;
                        }
                    }
                    else if (node.ImageIndex == 4) //PDF文件
                    {
                        InitializeDesktop(false, true);
                        // Both flags are fixed to true, so print and save stay enabled for every
                        // PDF.
                        bool curPrintable = true;
                        bool curSaveable = true;
                        pdfViewer1.RefreshButtonStatus(curPrintable, curSaveable);
                        string remoteFilePath = data.File;
                        string md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                        // The PDF is cached with a .tmp extension, and OpenPdfDocument is given
                        // that .tmp path.
                        string localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, string.Format("{0}{1}", md5, ".tmp"));
                        if (!File.Exists(localTempFilePath))
                        {
                            InitializeDesktop();
                            webClientDownloadFileAsync(remoteFilePath, localTempFilePath);//并显示下载进度                               
                        }
                        else
                        {
                            // 打开PDF文档 
                            OpenPdfDocument(localTempFilePath);
                        }
                    }
                    else if (node.ImageIndex == 5) //图集
                    {
                        try
                        {
                            InitializeDesktop(false, false, true);
                            // Disposing a control also removes it from its parent's Controls, so
                            // Count falls by one each pass and the loop ends at zero. Each image
                            // is disposed first to release its GDI handle. The cast assumes the
                            // panel holds only PictureBoxes.
                            while (flowLayoutPanel1.Controls.Count > 0) { ((PictureBox)flowLayoutPanel1.Controls[0]).Image.Dispose(); flowLayoutPanel1.Controls[0].Dispose(); }
                            flowLayoutPanel1.Controls.Clear(); // 清除原有控件
                            // PicListFiles is a '|'-separated list, so "a|b" gives two items. An
                            // empty value still gives one empty entry, which fails when its
                            // download or hash runs.
                            string[] filesArray = data.PicListFiles.ToString().Split('|');
                            Item[] itemArray = new Item[filesArray.Length];
                            for (int i = 0; i < filesArray.Length; i++)
                            {
                                itemArray[i] = new Item()
                                {
                                    FilePath = filesArray[i]
                                };
                            }
                            foreach (var item in itemArray)
                            {
                                var remoteFilePath = item.FilePath;
                                var md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                                var localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, string.Format("{0}{1}", md5, ".tmp"));
                                if (!File.Exists(localTempFilePath))
                                {
                                    // The download is synchronous and blocks the UI thread for
                                    // each missing picture. On failure the helper only writes the
                                    // label, so the File.Exists check below skips that picture and
                                    // the loop continues.
                                    this.webClientDownloadFile(remoteFilePath, localTempFilePath);
                                }
                                if (!File.Exists(localTempFilePath)) continue;
                              
                                Image image = Image.FromFile(localTempFilePath);
                                int originalWidth = image.Width;
                                int originalHeight = image.Height;
                                // The shorter side becomes the target for the longer side. For
                                // example, 800x600 gives newSideLength 600, newWidth 600 and
                                // newHeight 600*600/800 = 450. For 600x800 the result is 450x600.
                                int newSideLength = Math.Min(originalWidth, originalHeight);
                                // 根据原始宽高比确定新的宽度和高度
                              
                                int newWidth, newHeight;
                                if (originalWidth > originalHeight)
                                {
                                    newWidth = newSideLength;
                                    newHeight = (int)(originalHeight * ((double)newSideLength / originalWidth));
                                }
                                else
                                {
                                    newHeight = newSideLength;
                                    newWidth = (int)(originalWidth * ((double)newSideLength / originalHeight));
                                }
                                // The thumbnail is then shown in a 200x200 box in Zoom mode, which
                                // fits it without changing its aspect ratio.
                                Image scaledImage = image.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);
                                // Image.FromFile keeps the file locked while the image lives.
                                // Disposing the original here releases the .tmp file so it can
                                // later be deleted for a re-download.
                                image.Dispose();
                                // 创建PictureBox并添加到面板中
                                PictureBox pictureBox = new PictureBox();
                                pictureBox.BorderStyle = BorderStyle.FixedSingle;
                                pictureBox.Image = scaledImage;
                                pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                                pictureBox.Width = 200;
                                pictureBox.Height = 200;
                                pictureBox.Click += PictureBox_Click;
                                flowLayoutPanel1.Controls.Add(pictureBox);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure, for example a cached file that GDI+ cannot decode,
                            // stops the loop. Thumbnails added before the failure stay in the
                            // panel.
                            MessageBox.Show(ex.Message);
                        }
                    }
                    else if (node.ImageIndex == 6)//单张图片
                    {
                        InitializeDesktop(false, false, false, true);

                        // Takes the first http or https URL in File, up to whitespace or a double
                        // quote, so File may hold extra text around the address. With no match,
                        // nothing is shown.
                        string pattern = @"(http[s]?://[^\s\""]+)";
                        Match matches = Regex.Match(data.File, pattern);
                        if (matches.Success)
                        {
                            string remoteFilePath = matches.Value;
                            string md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                            string localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, string.Format("{0}{1}", md5, ".tmp"));
                            if (!File.Exists(localTempFilePath))
                            {
                                this.webClientDownloadFile(remoteFilePath, localTempFilePath);
                            }
                            // After a failed download the picture box is left empty.
                            if (!File.Exists(localTempFilePath)) return;
                            // This image is not disposed here and keeps the cached file locked.
                            // The re-download handler disposes pictureBox1.Image before it deletes
                            // the file.
                            Image image = Image.FromFile(localTempFilePath);
                            // 使用比较和条件表达式 
                            pictureBox1.SizeMode = (image.Width > pictureBox1.Width || image.Height > pictureBox1.Height)
                                                   ? PictureBoxSizeMode.Zoom
                                                   : PictureBoxSizeMode.CenterImage;
                            // 将图片加载到PictureBox控件中显示
                            pictureBox1.Image = image;
                        }
                    }
                    else if (node.ImageIndex == 7)
                    {
                        // Image indices 7, 8 and 9 are handled the same way: the cached .tmp file
                        // is opened in webBrowser1, or an async download starts when it is
                        // missing.
                        InitializeDesktop(false, false, false, false, true);
                        string remoteFilePath = data.File;
                        string md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                        string localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, md5 + ".tmp");
                        if (!File.Exists(localTempFilePath))
                        {
                            InitializeDesktop();
                            webClientDownloadFileAsync(remoteFilePath, localTempFilePath);//并显示下载进度                               
                        }
                        else
                        {
                              webBrowser1.Navigate(localTempFilePath);
                        }
                    }
                    else if (node.ImageIndex == 8)
                    {
                        InitializeDesktop(false, false, false, false, true);
                        string remoteFilePath = data.File;
                        string md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                        string localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, md5 + ".tmp");
                        if (!File.Exists(localTempFilePath))
                        {
                            InitializeDesktop();
                            webClientDownloadFileAsync(remoteFilePath, localTempFilePath);//并显示下载进度                               
                        }
                        else
                        {
                            webBrowser1.Navigate(localTempFilePath);
                        }
                    }
                    else if (node.ImageIndex == 9)
                    {
                        InitializeDesktop(false, false, false, false, true);
                        string remoteFilePath = data.File;
                        string md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                        string localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, md5 + ".tmp");
                        if (!File.Exists(localTempFilePath))
                        {
                            InitializeDesktop();
                            webClientDownloadFileAsync(remoteFilePath, localTempFilePath);//并显示下载进度                               
                        }
                        else
                        {
                            webBrowser1.Navigate(localTempFilePath);
                        }
                    }
                    else if (node.ImageIndex == 10) //文本文件
                    {
                        InitializeDesktop(false, false, false, false, true);
                        string remoteFilePath = data.File;
                        // Text content is not cached: every click downloads the string again. The
                        // completion handler disposes the client, then marshals to the UI thread
                        // through Invoke to show the text or the error.
                        WebClient wc = new WebClient();
                        wc.DownloadStringCompleted += delegate (object s, DownloadStringCompletedEventArgs args)
                        {
                            wc.Dispose();
                            this.Invoke(new Action(() =>
                            {
                                if (args.Error == null) textBox1.Text = args.Result;
                                else this.lblProgress.Text = GlobalResource.GetString("下载出错：") + args.Error.Message;
                            }));
                        };
                        // Because the download starts on a thread-pool thread, the completed event
                        // is not raised on the UI thread. That is why the handler above goes
                        // through Invoke.
                        Task.Run(() => wc.DownloadStringAsync(new Uri(remoteFilePath)));
                    }
                    else if (node.ImageIndex == 11) //简单URL
                    {
                        // Plain URLs are opened in the system browser and are never downloaded or
                        // cached.
                        ShowPageInSystemWebBrowser(data.File);
                    }
                    else
                    {
                        // 所有条件都不匹配时的操作
                        MessageBox.Show(GlobalResource.GetString("该文件类型尚不支持显示！"), GlobalResource.GetString("提示"));
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                TreeNode node = treeViewLectureHall.GetNodeAt(e.X, e.Y);
                // The menu is cleared before any early return, so ignored nodes show no menu left
                // over from an earlier right click.
                treeViewLectureHall.ContextMenu = null;
                if (node == null) return;

                if (node.Parent == null) return; // 如果节点没有父节点（即根节点），则直接退出  
                if (node.Tag.ToString() == "category") return;
                // Nodes with SelectedImageIndex 13 or 10 (text) get no menu.
                if (node.SelectedImageIndex == 13) return;
                if (node.SelectedImageIndex == 10) return;//文本

                treeViewLectureHall.SelectedNode = node;
                CoursewareNodeData data = node.Tag as CoursewareNodeData;
                ContextMenu m = new ContextMenu();
                MenuItem m1 = new MenuItem();
                // findFile chooses between the "download" and "re-download" texts, and the click
                // handler uses that text to decide whether to ask for confirmation.
                bool findFile = false;
                // For a picture set, one cached picture is enough to count as found, so the loop
                // stops at the first hit.
                if (node.SelectedImageIndex == 5)
                {
                    string[] filesArray = data.PicListFiles.ToString().Split('|');
                    Item[] itemArray = new Item[filesArray.Length];
                    for (int i = 0; i < filesArray.Length; i++)
                    {
                        itemArray[i] = new Item()
                        {
                            FilePath = filesArray[i]
                        };
                        string md5 = ToolFunctions.CalculateMD5(itemArray[i].FilePath);
                        if (File.Exists(Path.Combine(MainForm.MyNormeroCourseFolder, md5 + ".tmp")))
                        {
                            findFile = true;
                            break;
                        }
                    }
                }
                else if (node.SelectedImageIndex == 6)
                {                  
                    string pattern = @"(http[s]?://[^\s\""]+)";
                    Match matches = Regex.Match(data.File, pattern);
                    // The key is the extracted URL when the regex matches and the raw File
                    // otherwise, matching the name the left-click branch used to cache the image.
                    string md5 = ToolFunctions.CalculateMD5(matches.Success ? matches.Value : data.File);
                    var extenstion = node.ImageIndex == 3 ? ".mp4" : ".tmp";
                    if (File.Exists(Path.Combine(MainForm.MyNormeroCourseFolder, md5 + extenstion))) findFile = true;
                }
                else
                {
                    string md5 = ToolFunctions.CalculateMD5(data.File);
                    var extenstion = node.ImageIndex == 3 ? ".mp4" : ".tmp";
                    if (File.Exists(Path.Combine(MainForm.MyNormeroCourseFolder, md5 + extenstion))) findFile = true;
                }

                if (!findFile)
                {
                    m1.Text = GlobalResource.GetString("下载该课件");
                }
                else
                {
                    m1.Text = GlobalResource.GetString("重新下载该课件");
                }
                // The handler reads treeViewLectureHall.SelectedNode, which was set to this node
                // above.
                m1.Click += new EventHandler(this.miDownloadFileTreeViewLectureHall_Click);
                // url-type nodes get no item, so the menu stays empty for them.
                if ((node.Tag as CoursewareNodeData).Type != "url") //url类型不进行文件操作
                {
                    m.MenuItems.Add(m1);

                }
                //不支持脱机模式
                if (!MainForm.IsOffline)
                {
                    treeViewLectureHall.ContextMenu = m;
                }

            }

        }
        /// <summary>
        /// Re-downloads the selected node's courseware. Handles tied to the cached file are
        /// released first so the file can be deleted, and then a fresh copy is fetched.
        /// </summary>
        private void miDownloadFileTreeViewLectureHall_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = treeViewLectureHall.SelectedNode;
            CoursewareNodeData data = selectedNode.Tag as CoursewareNodeData;
            // A download is treated as running when the status label contains the progress or
            // "downloading" text that the download helpers write. Only one download is allowed at
            // a time.
            if (this.lblProgress.Text.IndexOf(GlobalResource.GetString("下载进度")) != -1 || this.lblProgress.Text.IndexOf(GlobalResource.GetString("正在下载...")) != -1)
            {
                MessageBox.Show(GlobalResource.GetString("请等待文件下载完成后再操作！"), GlobalResource.GetString("提示"));
                return;
            }
            // MenuItem.ToString includes the item's Text, so this detects the re-download wording
            // and asks for confirmation before the cached copy is overwritten.
            if (sender.ToString().IndexOf(GlobalResource.GetString("重新下载该课件"))!=-1)
            {
               
                if (MessageBox.Show(GlobalResource.GetString("确定要执行该操作吗？"), GlobalResource.GetString("提示"), MessageBoxButtons.OKCancel) != DialogResult.OK)
                    return;
            }
            
            InitializeDesktop();
            if (data.Type != "piclist") //不属图集类型 
            {
                string remoteFilePath = data.File;
                // Single images are keyed by the extracted URL, the same rule used when they were
                // cached.
                if (selectedNode.SelectedImageIndex == 6)
                {
                    string pattern = @"(http[s]?://[^\s\""]+)";
                    Match matches = Regex.Match(data.File, pattern);
                    if (matches.Success)
                    {
                        remoteFilePath = matches.Value;
                    }
                }
                string md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                // The extension rule matches the left-click branches: .mp4 for ImageIndex 3, .tmp
                // otherwise.
                string localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, md5 + (selectedNode.ImageIndex == 3 ? ".mp4" : ".tmp"));
                if (File.Exists(localTempFilePath))
                {
                    try
                    {
                        //释放图像占用的资源
                        if (selectedNode.SelectedImageIndex == 6 && pictureBox1.Image != null)
                        {
                            pictureBox1.Image.Dispose();
                            pictureBox1.Image = null;
                        }
                        // The open PDF keeps its file in use. Loading emptypdf.pdf from the
                        // application directory frees the cached file while still leaving the
                        // viewer with a document.
                        if (selectedNode.SelectedImageIndex == 4 && pdfViewer1.Document != null)
                        {
                            //用户也可能会关闭pdfViewer1
                            pdfViewer1.Document.Dispose();
                            pdfViewer1.Document = null;
                            // BaseDirectory ends with a separator, so Path.GetDirectoryName
                            // returns the base directory itself.
                            var filePath = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "emptypdf.pdf");
                            //释放文件资源
                            pdfViewer1.Document = PdfDocument.Load(this, filePath);
                        }

                        // If the delete fails, for example because the file is still locked, the
                        // message is shown and the download below still runs against the same
                        // path.
                        File.Delete(localTempFilePath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }
                
                try
                {
                    // The async download writes to the same cache path, so the next left click on
                    // the node finds the new copy.
                    webClientDownloadFileAsync(remoteFilePath, localTempFilePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }
            else
            {
                // Picture-set branch: every picture is deleted and downloaded again in order.
                string[] filesArray = data.PicListFiles.ToString().Split('|');
                Item[] itemArray = new Item[filesArray.Length];
                try
                {
                    //正在下载...
                    this.lblProgress.Text = string.Format(GlobalResource.GetString("正在下载..."));
                    // Thumbnail images are disposed before the panel is cleared so their handles
                    // are released. The following GC.Collect and WaitForPendingFinalizers release
                    // anything still holding the cached files before they are deleted.
                    for (int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
                    {
                        PictureBox p = (PictureBox)flowLayoutPanel1.Controls[i];
                        if (p.Image != null)
                        {
                            p.Image.Dispose();
                            p.Image = null;
                        }
                    }

                    flowLayoutPanel1.Controls.Clear();
                    //强制进行垃圾回收
                    GC.Collect();
                    GC.WaitForPendingFinalizers();//等待垃圾回收进程完成

                    // Each picture is re-fetched with the blocking helper. Download errors only
                    // reach the label, while a failed delete throws and stops the remaining
                    // pictures. The panel is not rebuilt here, so thumbnails reappear only when
                    // the node is clicked again.
                    for (int i = 0; i < filesArray.Length; i++)
                    {
                        itemArray[i] = new Item()
                        {
                            FilePath = filesArray[i]
                        };
                        var remoteFilePath = itemArray[i].FilePath;

                        var md5 = ToolFunctions.CalculateMD5(remoteFilePath);
                        var localTempFilePath = Path.Combine(MainForm.MyNormeroCourseFolder, md5 + ".tmp");
                        if (File.Exists(localTempFilePath))
                        {
                            File.Delete(localTempFilePath);
                        }
                        webClientDownloadFile(remoteFilePath, localTempFilePath);
                    }
                    //蜂堡课程平台
                    this.lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }


            }
        }
        /// <summary>
        /// Blocking download. Errors are caught and written to the status label instead of being
        /// thrown, so callers check File.Exists afterwards to learn whether the download succeeded.
        /// </summary>
        private void webClientDownloadFile(string remoteFilePath, string localTempFilePath)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // 构造课程位置
                    // 检查目录是否存在
                    MyNormeroCourseFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Courses", "NORMERO" + MainForm.COSNUM.ToString());
                    if (!Directory.Exists(MyNormeroCourseFolder))
                    {
                        Directory.CreateDirectory(MyNormeroCourseFolder);
                    }
                    //开始下载需要一段时间
                    this.lblProgress.Text = string.Format(GlobalResource.GetString("正在下载..."));
                    wc.DownloadFile(remoteFilePath, localTempFilePath);
                    //临时文件下载成功，更改提示信息
                    this.lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
                }
            }
            catch (Exception ex)
            {
                this.lblProgress.Text = GlobalResource.GetString("下载出错：") + ex.Message;
            }
        }
        /// <summary>
        /// Starts a non-blocking download. DownloadProgressCallback and DownloadCompletedCallback
        /// receive its progress and its result.
        /// </summary>
        private void webClientDownloadFileAsync(string remoteFilePath, string localTempFilePath)
        {
          
            this.lblProgress.Text = GlobalResource.GetString("准备下载...");
            this.lblProgress.Visible = true;
            // Refresh repaints the label at once, so the "preparing" text appears before the
            // download begins.
            this.lblProgress.Refresh();
            WebClient client = new WebClient();
            // 禁用缓存的HTTP头部例如 "Pragma" 和 "Cache-Control"
            client.Headers.Add("Cache-Control", "no-cache");
            client.Headers.Add("Pragma", "no-cache");
            // 添加事件处理程序来跟踪下载进度和完成情况
            client.DownloadProgressChanged += DownloadProgressCallback;
            client.DownloadFileCompleted += DownloadCompletedCallback;
            try
            {
                // The catch covers folder creation and setup only. Errors from the download itself
                // arrive through the completed event or inside the Task.
                MyNormeroCourseFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Courses", "NORMERO" + MainForm.COSNUM.ToString());
                if (!Directory.Exists(MyNormeroCourseFolder))
                {
                    Directory.CreateDirectory(MyNormeroCourseFolder);
                }
                // 开始异步下载
                Task.Run(() => client.DownloadFileAsync(new Uri(remoteFilePath), localTempFilePath));
             
            }
            catch (Exception ex)
            {
                //下载文件时出错
                MessageBox.Show(GlobalResource.GetString("下载文件时出错：") + ex.Message);
            }
        }

        private void btnStartCloudDisk_Click(object sender, EventArgs e)
        {
            startCloudDiskSystem();
        }
        /// <summary>
        /// Looks up the helper program's install folder in the InstallDirectory value of a per-user
        /// registry key, then starts the executable with the account, password and COSNUM as three
        /// space-separated arguments.
        /// </summary>
        private void startCloudDiskSystem()
        {
            string filename = "";
            bool exists = false;
            try
            {
                // 访问HKEY_CURRENT_USER\Software\Jallatra\CloudDisk，用于读取值
                RegistryKey regkey = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CloudDisk");
                if (regkey != null)
                {
                    // 取值安装路径
                    string InstallDirectory = (string)regkey.GetValue("InstallDirectory");
                    regkey.Close();
                    // A missing key, a missing or empty value, or a missing executable all leave
                    // exists false and lead to the "not found" message.
                    if (InstallDirectory != null && !InstallDirectory.Equals(""))
                    {
                        //带后缀名
                        filename = Path.Combine(InstallDirectory, "蜂堡云盘.exe");
                        if (File.Exists(filename)) exists = true;
                    }
                }
                if (exists)
                {
                    // 构建参数字符串
                    string username = MainForm.ACCOUNT;
                    string password = MainForm.PASSWORD;
                    string cosnum = MainForm.COSNUM;
                    string argument = string.Format("{0} {1} {2}", username,password,cosnum);
                    // UseShellExecute is false, so the executable is started directly and not
                    // through the shell.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = filename,
                        Arguments = argument,
                        UseShellExecute = false
                    });
                }
                else
                {
                    //未找到蜂堡云盘启动文件！
                    MessageBox.Show(GlobalResource.GetString("未找到蜂堡云盘启动文件！"), GlobalResource.GetString("提示"));
                }

            }
            catch (Exception ex)
            {
                //蜂堡云盘启动失败
                MessageBox.Show("蜂堡云盘启动失败: " + ex.Message);
            }
        }

        private void btnStartNormeRo_Click(object sender, EventArgs e)
        {
            startNormeRoSystem();
        }
        /// <summary>
        /// Opens the portal login page in the default browser, with cosNum, the escaped user name
        /// and the escaped password in the query string. Any failure shows one fixed message.
        /// </summary>
        private void startNormeRoSystem()
        {
            try
            {
                // 构建参数字符串
                string url = "https://www.portal.example/#/loginfbwl";
                ToolFunctions.OpenInSystemBrowser(url + "?&cosNum=" + MainForm.COSNUM + "&userName=" + Uri.EscapeDataString(MainForm.ACCOUNT) + "&password=" + Uri.EscapeDataString(MainForm.PASSWORD));
            }
            catch (Exception)
            {
                //无法在系统默认浏览器打开网页！
                MessageBox.Show(GlobalResource.GetString("无法在系统默认浏览器打开网页！"), GlobalResource.GetString("提示"));
            }
        }

        /// <summary>
        /// Decides whether the lecture-hall tab and its toolbar items are offered. They are hidden
        /// in the global version and in trial mode. Otherwise they are shown only when "NORMERO"
        /// plus COSNUM (for COSNUM 42, "NORMERO42") is in CourseNumList.
        /// </summary>
        private void setNormeroVisibleStatus()
        {
            bool visibleStatus = true;
            if (GlobalResource.IsGlobalVersion())
            {
                visibleStatus = false;
            }
            else if(CommonConst.IS_TRIAL)
            {
                visibleStatus = false;
            }
            else
            {
                string curCOSNUM = "NORMERO" + MainForm.COSNUM.ToString();
                bool exist = false;
                //判断机构号是否存在
                for (int i = 0; i < MainForm.CourseNumList.Count; i++)
                {
                    if (MainForm.CourseNumList[i].Equals(curCOSNUM))
                    {
                        exist = true;
                        break;
                    }
                }
                visibleStatus = exist;
            }
            if (visibleStatus)
            {
                // The visible items depend on the current tab: tab 0 shows the card and evaluation
                // buttons, and any other tab shows the lecture-hall, cloud-disk and separator
                // items.
                this.btnCourse.BackColor = SystemColors.Control;
                this.btnActivity.BackColor = Color.LightBlue;

                toolTip1.SetToolTip(btnCourse, GlobalResource.GetString("显示讲堂里的课程"));
                toolTip1.SetToolTip(btnActivity, GlobalResource.GetString("显示讲堂里的活动"));
                toolTip1.SetToolTip(comboBoxYear, GlobalResource.GetString("选择年份"));
                toolTip1.SetToolTip(comboBoxPartition, GlobalResource.GetString("选择分区"));
                this.未来思维ToolStripMenuItem.Visible = this.tabControl1.SelectedIndex == 0;
                this.我的讲堂ToolStripMenuItem.Visible = this.tabControl1.SelectedIndex != 0;

                this.toolStripBtnCardManage.Visible = this.tabControl1.SelectedIndex == 0;
                this.toolStripBtnEvaluateManage.Visible = this.tabControl1.SelectedIndex == 0;
                this.separator_Toolbar_2.Visible = this.tabControl1.SelectedIndex == 0;
                this.toolStripBtnBeeclass.Visible = this.tabControl1.SelectedIndex != 0;
                this.toolStripBtnCloudDisk.Visible = this.tabControl1.SelectedIndex != 0;
                this.separator_Toolbar_3.Visible = this.tabControl1.SelectedIndex != 0;
            }
            else
            {
                // When not allowed, tabPage2 is removed from the tab control entirely, and its
                // related menu and toolbar items are hidden.
                tabControl1.TabPages.Remove(tabPage2);
                this.我的讲堂ToolStripMenuItem.Visible = false;
                this.toolStripBtnBeeclass.Visible = false;
                this.toolStripBtnCloudDisk.Visible = false;
                this.separator_Toolbar_3.Visible = false;
            }
        }

        /// <summary>
        /// 生成QR码
        /// </summary>
        /// <param name="data">数据信息</param>
        private void ShowQRCode(string data)
        {
            // The QR bitmap is shown in pictureBox1, the same box used for single pictures,
            // replacing whatever image it held.
            InitializeDesktop(false, false, false, true);
            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = ZXing.BarcodeFormat.QR_CODE;//二维码类型
            // Output is 300x300 pixels. The zoom mode set for single pictures is not changed here.
            writer.Options = new EncodingOptions()
            {
                Width = 300,
                Height = 300,
            };
            Bitmap img = writer.Write(data);
            pictureBox1.Image = img;
        }

        public static bool IsValidYearMonth(string input)
        {
            // 正则表达式解释：
            // ^ 开始字符串匹配
            // \d{4} 匹配四位数字
            // - 匹配 "-"
            // (0[1-9]|1[0-2]) 匹配月份，必须是01到12
            // $ 结束字符串匹配
            string pattern = @"^\d{4}-(0[1-9]|1[0-2])$";
            // "1234-07" matches, while "1234-7", "1234-00" and "1234-13" do not. A null input
            // makes Regex.IsMatch throw ArgumentNullException.
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// Only the top-level nodes are expanded, so their children become visible while staying
        /// collapsed.
        /// </summary>
        private void ExpandToSecondLevel()
        {
            // 遍历所有一级节点
            foreach (TreeNode node in treeViewLectureHall.Nodes)
            {
                // 展开一级节点
                node.Expand();
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose. The base Form then
            // disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
