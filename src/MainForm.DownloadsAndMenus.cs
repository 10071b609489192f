/*
 * Handles the course tree's download menu items, the application's menu and toolbar commands, and
 * update checks. A course or single courseware download works out server URLs and local paths from
 * the selected tree node's data and deletes any cached "_decrypt" temp copy. It then starts one
 * WebClient per file; their shared callbacks report into lblProgress and recolour the node once
 * its file arrives. While a download runs, the status label's text doubles as a busy flag that
 * other commands check before acting. The installer and update downloads instead hand the URL to a
 * BackgroundWorker through the _serverFileToDownload field. The version checks compare the
 * assembly or local curriculum version with what the server returns and choose between a forced
 * and an optional update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using WMPLib;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.Text;
using System.Net;
using CefSharp;
using CefSharp.WinForms;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CoursePlayer
{
    public partial class MainForm : Form
    {
        #region 课程加载和显示

        // 下载课程或目录下的所有课件
        private void miDownloadFolder_Click(object sender, EventArgs e)
        {
            // A root node is itself the course; for any other selected node the course id is read
            // from its parent. So this handler expects to be used on a course or one level below
            // it.
            TreeNode selectedNode = treeViewCourses.SelectedNode;
            string courseId = "";
            if (selectedNode.Parent == null)
                courseId = Convert.ToString((selectedNode.Tag as CourseNodeData).CourseId);
            else
                courseId = Convert.ToString((selectedNode.Parent.Tag as CourseNodeData).CourseId);

            // The label text acts as the download lock: it holds "下载进度" while progress is reported
            // and "正在下载..." while starting, so either text means another transfer is still
            // running.
            if (lblProgress.Text.IndexOf(GlobalResource.GetString("下载进度")) != -1 || lblProgress.Text.IndexOf(GlobalResource.GetString("正在下载...")) != -1)
            {
                MessageBox.Show(GlobalResource.GetString("请等待文件下载完成后再操作！"), GlobalResource.GetString("提示"));
                return;
            }

            // LightGray marks nodes that were queued for download and are not yet complete. Those
            // are fetched again without asking; a node of any other colour asks for confirmation
            // first.
            if (selectedNode.ForeColor != Color.LightGray)
            {
                if (MessageBox.Show(GlobalResource.GetString("确定要执行该操作吗？"), GlobalResource.GetString("提示"), MessageBoxButtons.OKCancel) != DialogResult.OK)
                    return;
            }

            // The course folder under the application's Courses directory is created up front. If
            // creation fails, a message is shown and the handler still goes on.
            string downloadToLocalFolder = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "\\Courses\\" + courseId + "\\";

            if (!Directory.Exists(downloadToLocalFolder))
            {
                try
                {
                    Directory.CreateDirectory(downloadToLocalFolder);
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }

            // Urls and SelectedNodes are parallel lists: index i of each describes the same file.
            // The later loop depends on this pairing to pass the right node to each download.
            List<String> Urls = new List<string>();
            List<TreeNode> SelectedNodes = new List<TreeNode>();
            // Each child of the course is either a category (its Tag string is "category") holding
            // courseware nodes, or a courseware node placed directly under the course.
            foreach (TreeNode tn_folder in selectedNode.Nodes)    // 类别层
            {
                if (tn_folder.Tag.ToString() == "category")
                {
                    foreach (TreeNode tn in tn_folder.Nodes)    // 课件层
                    {
                        var this_node_data = tn.Tag as CoursewareNodeData;
                        // A non-piclist courseware is a single file. A piclist is a folder whose
                        // image names are joined by '|'; each name becomes its own URL paired with
                        // the same node. For example, "a.png|b.png" gives two URLs and two list
                        // entries.
                        if (this_node_data.Type != "piclist")
                        {
                            string url = "http://course-files.example/Courses/" + Convert.ToString(this_node_data.File);
                            Urls.Add(url);
                            SelectedNodes.Add(tn);

                            // 加密后的课件文件将被保存到临时目录
                            string localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + Convert.ToString(this_node_data.File);
                            // The decrypted temp copy is named from the local path, so it is
                            // deleted here. That keeps it from outliving the file that is about to
                            // be replaced.
                            string tempFilePath = GetTempFileFullPath(localFilePath);
                            if (File.Exists(tempFilePath))
                            {
                                try
                                {
                                    File.Delete(tempFilePath);
                                }
                                catch (Exception err)
                                {
                                    MessageBox.Show(err.Message);
                                }
                            }
                        }
                        else
                        {
                            string[] files = this_node_data.PicListFiles.Split(new char[] { '|' });
                            foreach (string fn in files)
                            {
                                string url = "http://course-files.example/Courses/" + Convert.ToString(this_node_data.File);
                                Urls.Add(url + "/" + fn);
                                SelectedNodes.Add(tn);

                                // 加密后的课件文件将被保存到临时目录
                                string localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + Convert.ToString(this_node_data.File) + "/" + fn;
                                string tempFilePath = GetTempFileFullPath(localFilePath);
                                if (File.Exists(tempFilePath))
                                {
                                    try
                                    {
                                        File.Delete(tempFilePath);
                                    }
                                    catch (Exception err)
                                    {
                                        MessageBox.Show(err.Message);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A courseware directly under the course gets the same treatment as one inside
                    // a category: a single URL for an ordinary file, or one URL per picture for a
                    // piclist.
                    var this_node_data = tn_folder.Tag as CoursewareNodeData;
                    string urlBase = "http://course-files.example/Courses/" + Convert.ToString(this_node_data.File);
                    if (this_node_data.Type != "piclist")
                    {
                        Urls.Add(urlBase);
                        SelectedNodes.Add(tn_folder);

                        // 加密后的课件文件将被保存到临时目录
                        string localFilePath11 = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + Convert.ToString(this_node_data.File);
                        string tempFilePath11 = GetTempFileFullPath(localFilePath11);
                        if (File.Exists(tempFilePath11))
                        {
                            try
                            {
                                File.Delete(tempFilePath11);
                            }
                            catch (Exception err)
                            {
                                MessageBox.Show(err.Message);
                            }
                        }
                    }
                    else
                    {
                        string[] files = this_node_data.PicListFiles.Split(new char[] { '|' });
                        foreach (string fn in files)
                        {
                            Urls.Add(urlBase + "/" + fn);
                            SelectedNodes.Add(tn_folder);

                            // 加密后的课件文件将被保存到临时目录
                            string localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + Convert.ToString(this_node_data.File) + "/" + fn;
                            string tempFilePath = GetTempFileFullPath(localFilePath);
                            if (File.Exists(tempFilePath))
                            {
                                try
                                {
                                    File.Delete(tempFilePath);
                                }
                                catch (Exception err)
                                {
                                    MessageBox.Show(err.Message);
                                }
                            }
                        }
                    }
                }
            }
            // Every queued node turns LightGray except "url" type coursewares. The compare is
            // case-insensitive, so "URL" and "Url" are also left as they are. The completion
            // callback turns a node black again.
            foreach (TreeNode this_tn in SelectedNodes)
            {
                if ((this_tn.Tag as CoursewareNodeData).Type.ToLower() != "url")
                {
                    this_tn.ForeColor = Color.LightGray;
                }
            }

            if (Urls.Count > 0)
            {
                lblProgress.Text = GlobalResource.GetString("准备下载...");
                lblProgress.Visible = true;
                lblProgress.Refresh();

                // Local paths are worked out again from each node. For a piclist the file name
                // comes from the URL's last segment, matching the name split from PicListFiles
                // earlier.
                for (int i = 0; i < Urls.Count; i++)
                {
                    string url = Urls[i];
                    TreeNode this_tn = SelectedNodes[i];
                    CoursewareNodeData this_node_data = this_tn.Tag as CoursewareNodeData;

                    string localFilePath = "";

                    if (this_node_data.Type != "piclist")
                    {
                        localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + this_node_data.File;
                        // A path that IsUnderCoursesFolder rejects is skipped, so the File value
                        // cannot write outside the Courses directory.
                        if (!IsUnderCoursesFolder(localFilePath))
                            continue;
                    }
                    else
                    {
                        string fileName = System.IO.Path.GetFileName(url);
                        localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + this_node_data.File + "/" + fileName;
                        if (!IsUnderCoursesFolder(localFilePath))
                            continue;

                        // Picture files go into a folder named after the courseware's File value,
                        // so that folder must exist before WebClient can save into it.
                        string localFolder = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + this_node_data.File;
                        if (!Directory.Exists(localFolder))
                        {
                            try
                            {
                                Directory.CreateDirectory(localFolder);
                            }
                            catch (Exception err)
                            {
                                MessageBox.Show(err.Message);
                            }
                        }
                    }

                    // Each file gets its own WebClient, and the same callbacks are attached to
                    // every one. All downloads started here therefore run at once and write to one
                    // shared label.
                    WebClient client = new WebClient();
                    client.Headers.Add("Cache-Control", "no-cache");
                    client.Headers.Add("Pragma", "no-cache");

                    client.DownloadProgressChanged += DownloadProgressCallback;
                    client.DownloadFileCompleted += DownloadCompletedCallback;

                    try
                    {
                        // The download starts on the thread pool. The node is passed as userToken,
                        // so it comes back as UserState in DownloadCompletedCallback.
                        Task.Run(() =>
                        {
                            Thread.Yield();
                            client.DownloadFileAsync(new Uri(url), localFilePath, this_tn);
                        });
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("下载文件时出错：") + ex.Message);
                    }
                }
            }
            else
            {
                // With no files to fetch, the label returns to its idle title text, which also
                // releases the busy check.
                lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
                MessageBox.Show(GlobalResource.GetString("没有需要下载的文件！"), GlobalResource.GetString("提示"));
            }
        }

        private void miDownloadFile_Click(object sender, EventArgs e)
        {
            // Works on one courseware node. The busy check and the LightGray confirmation rule are
            // the same as for a whole course.
            TreeNode tn = treeViewCourses.SelectedNode;
            CoursewareNodeData nd = tn.Tag as CoursewareNodeData;
            string courseFile = nd.File;
            if (lblProgress.Text.IndexOf(GlobalResource.GetString("下载进度")) != -1 || lblProgress.Text.IndexOf(GlobalResource.GetString("正在下载...")) != -1)
            {
                MessageBox.Show(GlobalResource.GetString("请等待文件下载完成后再操作！"), GlobalResource.GetString("提示"));
                return;
            }

            if (tn.ForeColor != Color.LightGray)
            {
                if (MessageBox.Show(GlobalResource.GetString("确定要执行该操作吗？"), GlobalResource.GetString("提示"), MessageBoxButtons.OKCancel) != DialogResult.OK)
                    return;
            }

            List<String> Urls = new List<string>();
            if (nd.Type != "piclist")
            {
                string url = "http://course-files.example/Courses/" + courseFile;
                Urls.Add(url);

                // 加密后的课件文件将被保存到临时目录
                string localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + Convert.ToString(nd.File);
                string tempFilePath = GetTempFileFullPath(localFilePath);
                if (System.IO.File.Exists(tempFilePath))
                {
                    try
                    {
                        // Before the temp copy is deleted, an image or PDF shown from it is
                        // released so the file isn't held by the viewer. The check is on the
                        // extension of the courseware's own path.
                        string ext = System.IO.Path.GetExtension(localFilePath).ToLower();
                        if (ext.Equals(".jpg") || ext.Equals(".png") || ext.Equals(".gif") || ext.Equals(".bmp"))
                        {
                            if (pictureBox1.Image != null)
                            {
                                pictureBox1.Image.Dispose();
                                pictureBox1.Image = null;
                            }
                        }

                        if (ext.Equals(".pdf"))
                        {
                            if (pdfViewer1.Document != null)
                            {
                                pdfViewer1.Document.Dispose();
                                pdfViewer1.Document = null;

                                // After the PDF is disposed, a blank PDF next to the executable is
                                // loaded so the viewer still has a document.
                                string localEmptyPdf = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory), "emptypdf.pdf");
                                pdfViewer1.Document = PdfiumViewer.PdfDocument.Load(this, localEmptyPdf);
                            }
                        }

                        System.IO.File.Delete(tempFilePath);
                    }
                    catch (Exception err)
                    {
                        MessageBox.Show(err.Message);
                    }
                }

            }
            else
            {
                // For a piclist, every picture's temp copy is removed. No viewer release is done
                // in this branch.
                string[] files = nd.PicListFiles.Split(new char[] { '|' });
                string urlBase = "http://course-files.example/Courses/" + courseFile;
                foreach (string fn in files)
                {
                    Urls.Add(urlBase + "/" + fn);

                    // 加密后的课件文件将被保存到临时目录
                    string localFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + Convert.ToString(nd.File) + "/" + fn;
                    string tempFilePath = GetTempFileFullPath(localFilePath);
                    if (System.IO.File.Exists(tempFilePath))
                    {
                        try
                        {
                            System.IO.File.Delete(tempFilePath);
                        }
                        catch (Exception err)
                        {
                            MessageBox.Show(err.Message);
                        }
                    }
                }
            }

            string localFolder = "";
            if (nd.Type != "piclist")
            {
                // For a single file the target folder is the parent of its local path. For
                // example, "c1/v.mp4" gives "<base>/Courses/c1". For a piclist the File value
                // itself names the folder.
                localFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + courseFile);
            }
            else
            {
                localFolder = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + courseFile;
            }
            // The courseware's own path is checked before any folder is created. A rejected path
            // shows an error and nothing is downloaded.
            if (!IsUnderCoursesFolder(System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + courseFile))
            {
                MessageBox.Show(GlobalResource.GetString("下载文件时出错：") + courseFile);
                return;
            }
            // Unlike the folder handler, this creation is not wrapped in try/catch, so a failure
            // here ends the handler with an exception.
            if (!Directory.Exists(localFolder))
            {
                Directory.CreateDirectory(localFolder);
            }

            foreach (var url in Urls)
            {
                lblProgress.Text = GlobalResource.GetString("准备下载...");
                lblProgress.Visible = true;
                lblProgress.Refresh();

                WebClient client = new WebClient();
                client.Headers.Add("Cache-Control", "no-cache");
                client.Headers.Add("Pragma", "no-cache");

                client.DownloadProgressChanged += DownloadProgressCallback;
                client.DownloadFileCompleted += DownloadCompletedCallback;

                // Each file is saved in localFolder under the last segment of its URL, and each
                // saved path is checked again on its own.
                string path = localFolder + "/" + System.IO.Path.GetFileName(url);
                if (!IsUnderCoursesFolder(path))
                    continue;

                try
                {
                    // The single tree node is the userToken for every URL, so each completed
                    // picture colours the same node.
                    Task.Run(() =>
                    {
                        client.DownloadFileAsync(new Uri(url), path, tn);
                    });
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("下载文件时出错：") + ex.Message);
                }
            }
        }

        private void miOfficialPage_Click(object sender, EventArgs e)
        {
            // Both page handlers read a link from CourseNodeData, so they only work when the
            // selected node is a course root.
            CourseNodeData nd = treeViewCourses.SelectedNode.Tag as CourseNodeData;
            string officialPage = nd.OfficialPage;

            ShowPageInRequiredWebBrowser(officialPage);
        }

        private void miTeacherPage_Click(object sender, EventArgs e)
        {
            CourseNodeData nd = treeViewCourses.SelectedNode.Tag as CourseNodeData;
            string teacherPage = nd.TeacherPage;

            ShowPageInRequiredWebBrowser(teacherPage);
        }

        private void DownloadProgressCallback(Object sender, DownloadProgressChangedEventArgs e)
        {
            // The text is built before marshalling. It begins with "下载进度", which is what the busy
            // check looks for.
            string msgProgress = string.Format(GlobalResource.GetString("下载进度：") + "{0}%", e.ProgressPercentage);
            try
            {
                // WebClient events can come from a non-UI thread, so the label is updated through
                // Invoke.
                this.Invoke(new System.Action(() =>
                {
                    // A progress event that arrives after the client finished is dropped.
                    // Otherwise it could overwrite "下载完成！" with progress text and leave the busy
                    // check blocked.
                    if (!((WebClient)sender).IsBusy) return;    // 下载完成之后才到达的进度通知
                    lblProgress.Text = msgProgress;
                    lblProgress.Refresh();
                }));
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// The client is disposed first, on the event's thread; only the label and node updates are
        /// marshalled to the UI.
        /// </summary>
        private void DownloadCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            try
            {
                this.Invoke(new System.Action(() =>
                {
                    // On error the label shows the message, which contains neither busy marker,
                    // and the node stays LightGray so a later download is fetched without
                    // confirmation.
                    if (e.Error != null)
                    {
                        string msgOut = GlobalResource.GetString("下载出错：") + e.Error.Message;
                        lblProgress.Text = msgOut;
                        lblProgress.Refresh();
                        return;
                    }

                    lblProgress.Text = GlobalResource.GetString("下载完成！");
                    lblProgress.Refresh();

                    // UserState is the TreeNode passed to DownloadFileAsync. It turns black, and
                    // so do up to two ancestors, which covers the courseware, its category and the
                    // course.
                    var tn = (TreeNode)e.UserState;
                    if (tn != null)
                    {
                        tn.ForeColor = Color.Black;
                        if (tn.Parent != null)
                        {
                            tn.Parent.ForeColor = Color.Black;
                            if (tn.Parent.Parent != null)
                                (tn.Parent.Parent).ForeColor = Color.Black;
                        }
                    }
                }));
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Maps a courseware path to its decrypted temp file in AppTempFolder. Both slash kinds
        /// become the platform separator before the MD5, so "Courses/a/v.mp4" and "Courses\a\v.mp4"
        /// map to the same name. ".mp4" files keep that extension and all others end in ".tmp", for
        /// example "&lt;md5&gt;_decrypt.tmp" for a PDF.
        /// </summary>
        private String GetTempFileFullPath(string fileName)
        {
            fileName = fileName.Replace('/', System.IO.Path.DirectorySeparatorChar).Replace('\\', System.IO.Path.DirectorySeparatorChar);
            string md5OfFileName = ToolFunctions.CalculateMD5(fileName);
            string fileNameExt = System.IO.Path.GetExtension(fileName);

            string ext = (fileNameExt == ".mp4") ? ".mp4" : ".tmp";

            string tempFolder = AppTempFolder;

            return System.IO.Path.Combine(tempFolder, md5OfFileName + "_decrypt" + ext);
        }

        /// <summary>
        /// Same naming as GetTempFileFullPath, but the folder is the TEMP environment variable and
        /// only '/' is normalised before hashing.
        /// </summary>
        private String GetTempFileFullPathInTempVariable(string fileName)
        {
            fileName = fileName.Replace('/', System.IO.Path.DirectorySeparatorChar);
            string md5OfFileName = ToolFunctions.CalculateMD5(fileName);
            string fileNameExt = System.IO.Path.GetExtension(fileName);

            string ext = (fileNameExt == ".mp4") ? ".mp4" : ".tmp";

            string tempFolder = System.Environment.GetEnvironmentVariable("TEMP");

            return tempFolder + "\\" + md5OfFileName + "_decrypt" + ext;
        }

        /// <summary>
        /// Same naming again, in the Temp folder under the Windows directory.
        /// </summary>
        private String GetTempFileFullPathInWindowsTemp(string fileName)
        {
            fileName = fileName.Replace('/', System.IO.Path.DirectorySeparatorChar);
            string md5OfFileName = ToolFunctions.CalculateMD5(fileName);
            string fileNameExt = System.IO.Path.GetExtension(fileName);

            string ext = (fileNameExt == ".mp4") ? ".mp4" : ".tmp";

            string tempFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows), @"Temp");

            return tempFolder + "\\" + md5OfFileName + "_decrypt" + ext;
        }

        /// <summary>
        /// GetFullPath resolves ".." segments before the prefix test, so "Courses/../x" fails. The
        /// separator added after the folder keeps a sibling such as "CoursesOld\x" from matching.
        /// The test ignores case, and any exception from a malformed path gives false.
        /// </summary>
        private static bool IsPathUnderCoursesFolder(string path)
        {
            try
            {
                string coursesFolder = System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "\\Courses").TrimEnd(System.IO.Path.DirectorySeparatorChar);
                string fullPath = System.IO.Path.GetFullPath(path);
                return fullPath.StartsWith(coursesFolder + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }


        #endregion

        #region 启动课程中心界面

        private void 课程中心ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartupCurriculumCenter();
        }

        /// <summary>
        /// The curriculum dialog is modal, and its static downloadSucceeded flag is read after it
        /// closes. Only when it is true are the desktop, tree and window title reloaded.
        /// ShowCancelButton is false when this is called from the curriculum version check.
        /// </summary>
        private void StartupCurriculumCenter(bool ShowCancelButton = true)
        {
            if (lblProgress.Text.IndexOf(GlobalResource.GetString("下载进度")) != -1 || lblProgress.Text.IndexOf(GlobalResource.GetString("正在下载...")) != -1)
            {
                MessageBox.Show(GlobalResource.GetString("请等待文件下载完成后再操作！"), GlobalResource.GetString("提示"));
                return;
            }

            CurriculumCenterForm curriculaForm = new CurriculumCenterForm(ShowCancelButton);
            curriculaForm.ShowDialog();

            if (CurriculumCenterForm.downloadSucceeded)
            {
                InitializeDesktop();
                lblProgress.Text = GlobalResource.GetString("正在刷新课程列表...");

                refreshTreeview();

                this.Text = GlobalResource.GetString("蜂堡课程平台") + " - " + CurriculumName;

                lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");

                // 如果没有权限播放该系列课程
                if (treeViewCourses.Nodes.Count == 0)
                {
                    lblProgress.Text = GlobalResource.GetString("您没有该系列课程权限");
                }
            }
        }
        #endregion 启动课程中心界面

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // 清空之前加密解密过程中留下来的临时文件
            try
            {
                // 键加载到图片显示控件之前，需要确保图片显示控件的对象被销毁
                if (pictureBox1.Image != null)
                {
                    // The image and PDF are disposed first so the "*_decrypt*" files they came
                    // from can be deleted. The pattern matches the names built by
                    // GetTempFileFullPath. Any error during cleanup is ignored.
                    pictureBox1.Image.Dispose();
                    pictureBox1.Image = null;
                }
                if (pdfViewer1.Document != null)
                {
                    pdfViewer1.Document.Dispose();
                    pdfViewer1.Document = null;
                }

                ToolFunctions.DeleteFilesWithWildCards(AppTempFolder, "*_decrypt*");
            }
            catch (Exception err)
            {                
            }

            // Cleanup runs before this prompt, so cancelling the exit still leaves the viewers
            // cleared.
            if (lblProgress.Text.IndexOf(GlobalResource.GetString("下载进度")) != -1 || lblProgress.Text.IndexOf(GlobalResource.GetString("正在下载...")) != -1)
            {
                if (MessageBox.Show(GlobalResource.GetString("有文件在下载中，继续退出将停止下载。您确定要继续吗？"), GlobalResource.GetString("提示"), MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    Application.ExitThread();
                }
            }
            else
                Application.ExitThread();
        }

        private void 关于蜂堡课程平台ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About form = new About();
            form.ShowDialog();
        }

        private void 关于本电脑ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The message combines the OS bitness with the version string returned by
            // ToolFunctions.GetWindowsVersion.
            string os_version = ToolFunctions.GetWindowsVersion();
            if (System.Environment.Is64BitOperatingSystem)
                MessageBox.Show(GlobalResource.GetString("当前电脑为64位系统") + "，Windows " + os_version, GlobalResource.GetString("关于本电脑"));
            else
                MessageBox.Show(GlobalResource.GetString("当前电脑为32位系统") + "，Windows " + os_version, GlobalResource.GetString("关于本电脑"));
        }

        private void 选项ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OptionForm form = new OptionForm();
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ShowDialog();
        }


        #region 工具栏>下载、安装和启动

        private void 下载蜂堡未来思维互动平台ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The server URL is passed to Worker_DoWork through the shared _serverFileToDownload
            // field, and the chosen save path is passed as the worker argument.
            _serverFileToDownload = "http://study-app.example/gameDownload/thinking_platform.zip";

            string saveFileName = GetFileNameFromUrl(_serverFileToDownload);
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.FileName = saveFileName;
            sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // The dialog filter follows the extension taken from the URL's file name. Any
            // extension other than .zip or .rar keeps the default filter.
            string fileNameExt = System.IO.Path.GetExtension(saveFileName).ToLower();
            if (fileNameExt.Equals(".zip"))
            {
                sfd.Filter = GlobalResource.GetString("ZIP 压缩文件 (*.zip)|*.zip|所有文件 (*.*)|*.*");
            }
            else if (fileNameExt.Equals(".rar"))
            {
                sfd.Filter = GlobalResource.GetString("RAR 压缩文件 (*.rar)|*.rar|所有文件 (*.*)|*.*");
            }

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // The course tree is hidden while the download panel, progress bar and cancel
                // button are shown in its place.
                this.treeViewCourses.Visible = false;
                _worker = new BackgroundWorker();
                _worker.DoWork += Worker_DoWork;
                _worker.RunWorkerAsync(sfd.FileName);

                this.groupBoxDownload.Text = GlobalResource.GetString("正在下载蜂堡未来思维互动平台");
                this.groupBoxDownload.Visible = true;
                this.progressBar1.Visible = true;
                this.btnCancelDownload.Visible = true;
            }
        }

        private void 下载蜂堡云盘ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Same flow as the download above, with a different URL and panel title.
            _serverFileToDownload = "https://download-center.example/cloud_disk_installer.zip";

            string saveFileName = GetFileNameFromUrl(_serverFileToDownload);
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.FileName = saveFileName;
            sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            string fileNameExt = System.IO.Path.GetExtension(saveFileName).ToLower();
            if (fileNameExt.Equals(".zip"))
            {
                sfd.Filter = GlobalResource.GetString("ZIP 压缩文件 (*.zip)|*.zip|所有文件 (*.*)|*.*");
            }
            else if (fileNameExt.Equals(".rar"))
            {
                sfd.Filter = GlobalResource.GetString("RAR 压缩文件 (*.rar)|*.rar|所有文件 (*.*)|*.*");
            }

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                this.treeViewCourses.Visible = false;
                _worker = new BackgroundWorker();
                _worker.DoWork += Worker_DoWork;
                _worker.RunWorkerAsync(sfd.FileName);

                this.groupBoxDownload.Text = GlobalResource.GetString("正在下载蜂堡云盘");
                this.groupBoxDownload.Visible = true;
                this.progressBar1.Visible = true;
                this.btnCancelDownload.Visible = true;
            }
        }

        private void 学习卡管理ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowPageInRequiredWebBrowser(GlobalResource.GetString("学习卡管理"));
        }

        private void 评测管理ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowPageInRequiredWebBrowser(GlobalResource.GetString("幼儿评测管理"));
        }

        private void 因材施教管理ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowPageInRequiredWebBrowser(GlobalResource.GetString("因材施教管理"));
        }

        private void 启动蜜小蜂讲堂ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startNormeRoSystem();
        }

        private void 启动蜂堡云盘ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startCloudDiskSystem();
        }

        private void 检测是否有新版本ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passing true makes build-level updates prompt as well. HasNewVersion also stays
            // false when the check fails, so a network error shows the same "no new version"
            // message.
            bool HasNewVersion = false;
            bool bCheckVersion3rdBit = true;
            CheckPlatformNewVersion(out HasNewVersion, bCheckVersion3rdBit);

            if (!HasNewVersion)
            {
                MessageBox.Show(GlobalResource.GetString("没有发现新版本！"), GlobalResource.GetString("更新提示"));
            }
        }

        #endregion 工具栏>下载、安装和启动

        #region 工具栏>课程中心按钮、讲演按钮

        private void toolStripBtnCurriculumCenter_Click(object sender, EventArgs e)
        {
            StartupCurriculumCenter();
        }        

        private void toolStripBtnCardManage_Click(object sender, EventArgs e)
        {
            ShowPageInRequiredWebBrowser(GlobalResource.GetString("学习卡管理"));
        }

        private void toolStripBtnEvaluateManage_Click(object sender, EventArgs e)
        {
            ShowPageInRequiredWebBrowser(GlobalResource.GetString("幼儿评测管理"));
        }

        private void toolStripBtnCMS_Click(object sender, EventArgs e)
        {
            ShowPageInRequiredWebBrowser(GlobalResource.GetString("因材施教管理"));
        }

        private void toolStripBtnOption_Click(object sender, EventArgs e)
        {
            OptionForm form = new OptionForm();
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ShowDialog();
        }
        #endregion 工具栏>课程中心按钮、讲演按钮

        /// <summary>
        /// 检查课程中心是否有新版本，有则启动课程中心
        /// </summary>
        /// <returns>-1</returns>
        public int CheckCurriculumNewVersion()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // The local curriculum definition is decrypted and parsed. Every top-level
                    // property is read, and the version of the last one is kept.
                    string jsonData_local = EncryptStringHelper.Decrypt(System.IO.File.ReadAllText(@"Courses_Series_Definition/courses_series_definition.json"), "YOUR_DECRYPTION_PASSWORD");
                    string version_local = "";
                    foreach (KeyValuePair<string, JToken> keyValue in JObject.Parse(jsonData_local))
                    {
                        version_local = keyValue.Value["version"].Value<string>();
                    }

                    Version CourseSeriesDefinitionVersion_local = new Version(version_local);

                    string CheckVersion_Url = "http://course-center.example/CosCenter.aspx?method=getCoursePlatformCurriculumVersion";
                    string jsonWebData_server = client.DownloadString(CheckVersion_Url);
                    // Only the first entry of the server's Data array is used. If the server
                    // version is greater, the curriculum center opens without a cancel button.
                    Version CourseSeriesDefinitionVersion_server = new Version(JsonConvert.DeserializeObject<ResponseData>(jsonWebData_server).Data[0].VersionNum);

                    if (CourseSeriesDefinitionVersion_server > CourseSeriesDefinitionVersion_local)
                    {
                        StartupCurriculumCenter(false);
                    }
                }
            }
            catch (Exception err)
            {
            }
            // The result is -1 on every path. A failure in reading, decrypting, parsing or
            // downloading is caught and ignored.
            return -1;
        }

        public void CheckPlatformNewVersion(out bool HasNewVersion, bool bCheckVersion3rdBit)
        {
            HasNewVersion = false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    Version CurrentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    string CheckVersion_Url = "https://course-center.example/CosCenter.aspx?method=getCoursePlatformVersion";
                    string jsonWebData = client.DownloadString(CheckVersion_Url);
                    Version Server_CurrentVersion = new Version(JsonConvert.DeserializeObject<ResponseData>(jsonWebData).Data[0].VersionNum);

                    // Version comparison also counts the revision part, so a server value that is
                    // higher only in revision sets HasNewVersion but matches none of the prompt
                    // branches below.
                    HasNewVersion = Server_CurrentVersion > CurrentVersion;
                    if (HasNewVersion)
                    {
                        string downloadUrl = "";
                        // The installer URL depends on the UI language. Any language other than
                        // the three listed leaves it empty.
                        if (GlobalResource.GetLanguage() == "Chinese")
                        {
                            downloadUrl = "https://course-files.example/course_platform_installer_cn.zip";
                        }
                        else if (GlobalResource.GetLanguage() == "English")
                        {
                            downloadUrl = "https://course-files.example/course_platform_installer_en.zip";
                        }
                        else if (GlobalResource.GetLanguage() == "Japanese")
                        {
                            downloadUrl = "https://course-files.example/course_platform_installer_jp.zip";
                        }

                        // For example, server 3.0.0 against current 2.9.9 gives major_delta 1, a
                        // forced update: declining exits the application. Server 2.1.0 against
                        // 2.0.5 gives minor_delta 1, an optional prompt. Server 2.0.6 against
                        // 2.0.5 prompts only when bCheckVersion3rdBit is true.
                        int major_delta = Server_CurrentVersion.Major - CurrentVersion.Major;
                        int minor_delta = Server_CurrentVersion.Minor - CurrentVersion.Minor;
                        int build_delta = Server_CurrentVersion.Build - CurrentVersion.Build;

                        if (major_delta > 0)
                        {
                            if (System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("发现新版本！请下载并安装，否则系统无法使用。现在立即开始下载吗？"), GlobalResource.GetString("更新提示"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                DownloadAndInstallUpdate(downloadUrl, true);
                            }
                            else
                            {
                                System.Windows.Forms.Application.Exit();
                            }
                        }
                        else if (major_delta == 0 && minor_delta > 0)
                        {
                            if (System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("发现新版本！是否立即下载并安装？"), GlobalResource.GetString("更新提示"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                DownloadAndInstallUpdate(downloadUrl, false);
                            }
                        }
                        else if (major_delta == 0 && minor_delta == 0 && build_delta > 0)
                        {
                            if (bCheckVersion3rdBit)
                            {
                                if (System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("发现新版本！是否立即下载并安装？"), GlobalResource.GetString("更新提示"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    DownloadAndInstallUpdate(downloadUrl, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
            }
        }

        private void DownloadAndInstallUpdate(string downloadUrl, bool forceDownload)
        {
            // Uses the same worker path as the toolbar downloads, with the installer URL in
            // _serverFileToDownload.
            _serverFileToDownload = downloadUrl;

            string saveFileName = GetFileNameFromUrl(_serverFileToDownload);
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.FileName = saveFileName;
            sfd.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            string fileNameExt = System.IO.Path.GetExtension(saveFileName).ToLower();
            if (fileNameExt.Equals(".zip"))
            {
                sfd.Filter = GlobalResource.GetString("ZIP 压缩文件 (*.zip)|*.zip|所有文件 (*.*)|*.*");
            }
            else if (fileNameExt.Equals(".rar"))
            {
                sfd.Filter = GlobalResource.GetString("RAR 压缩文件 (*.rar)|*.rar|所有文件 (*.*)|*.*");
            }

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                this.treeViewCourses.Visible = false;
                _worker = new BackgroundWorker();
                _worker.DoWork += Worker_DoWork;
                _worker.RunWorkerAsync(sfd.FileName);

                this.groupBoxDownload.Text = GlobalResource.GetString("正在下载蜂堡课程平台");
                this.groupBoxDownload.Visible = true;
                this.progressBar1.Visible = true;
                this.btnCancelDownload.Visible = true;
            }
            else
            {
                // For a forced update, cancelling the save dialog shows a notice and exits the
                // application.
                if (forceDownload)
                {
                    System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("在安装新版本之前，系统无法使用！"), GlobalResource.GetString("更新提示"));
                    System.Windows.Forms.Application.Exit();
                }
            }
        }
    }
}
