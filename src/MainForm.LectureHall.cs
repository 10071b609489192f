/*
 * Drives the lecture-hall side of the main form: it downloads one server file in the background
 * with a progress bar, and it fills the class, year and partition combo boxes. It also builds
 * treeViewLectureHall from JSON returned by the course server over HTTP GET. The CA field switches
 * between two modes: "0" lists curricula through getCurriculum and "1" lists activities through
 * getActivity. Fields shared with the rest of the form are _webClient, _serverFileToDownload,
 * CourseNum, COSNUM and STAFFID. The tree builders read comboBoxClass, comboBoxYear and
 * comboBoxPartition, so the year items and getCategory must run before a tree is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CefSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AxWMPLib;
using WMPLib;

namespace CoursePlayer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Starts the download of _serverFileToDownload into the path passed as the worker
        /// argument. The transfer itself runs asynchronously in the WebClient, so this method
        /// returns almost at once, and all later UI work happens in the WebClient callbacks.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            string filename = e.Argument as string;
            // A new client replaces the field on every run; btnCancelDownload_Click cancels
            // whichever client this field holds at that moment.
            _webClient = new WebClient();

            // 设置进度回调函数
            _webClient.DownloadProgressChanged += delegate (object s, DownloadProgressChangedEventArgs args)
            {
                // The progress event may not arrive on the UI thread, so the bar is updated
                // through Invoke.
                progressBar1.Invoke(new Action(() => progressBar1.Value = args.ProgressPercentage));
            };

            // 设置下载完成回调函数
            _webClient.DownloadFileCompleted += delegate (object s, AsyncCompletedEventArgs args)
            {
                // Two completion handlers are attached and both run on every completion, each
                // filtering on Cancelled. This one handles finished downloads, including failed
                // ones; the second handler handles cancelled ones.
                if (!args.Cancelled)
                {
                    try
                    {
                        // The download panel is hidden and the course tree shown again before any
                        // message box, whether the download succeeded or failed.
                        this.Invoke(new Action(() =>
                        {
                            groupBoxDownload.Visible = false;
                            progressBar1.Visible = false;
                            btnCancelDownload.Visible = false;
                            treeViewCourses.Visible = true;
                        }
                        ));
                        // A failed transfer still counts as not cancelled, so errors are reported
                        // here with the exception message.
                        if (args.Error != null)
                        {
                            MessageBox.Show(GlobalResource.GetString("下载出错：") + args.Error.Message, GlobalResource.GetString("提示"));
                        }
                        else if (_serverFileToDownload.Equals("http://study-app.example/gameDownload/thinking_platform.zip"))
                        {
                            // The source is matched by exact string equality, so only that one
                            // value gets this hint; after it the application keeps running.
                            MessageBox.Show(GlobalResource.GetString("文件下载成功！解压缩之后无需安装，直接双击目录下的'蜂堡未来思维.exe'文件，即可运行。"), GlobalResource.GetString("下载完成"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else if (_serverFileToDownload.Equals("https://course-files.example/course_platform_installer_cn.zip")
                            || _serverFileToDownload.Equals("https://course-files.example/course_platform_installer_en.zip")
                            || _serverFileToDownload.Equals("https://course-files.example/course_platform_installer_jp.zip"))
                        {
                            // For the three installer archives the user is told how to install,
                            // and then the application closes, presumably so the installer can
                            // replace its files. Any other successful download ends with the UI
                            // reset and no message at all.
                            MessageBox.Show(GlobalResource.GetString("文件下载成功！解压缩后双击目录下的‘蜂堡课程平台安装程序.exe’文件即可完成安装！注意安装时请选择既有安装目录，否则已下载的课件将需要重新下载。"), GlobalResource.GetString("下载完成"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Application.Exit();
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception from Invoke or from the message boxes is shown as a plain
                        // message, so it does not escape the WebClient callback.
                        MessageBox.Show(ex.Message);
                    }
                }
            };
            // Runs only after CancelAsync and restores the same UI as a finished download, without
            // showing a message.
            _webClient.DownloadFileCompleted += delegate (object s, AsyncCompletedEventArgs args)
            {
                if (args.Cancelled)
                {
                    try
                    {
                        this.Invoke(new Action(() =>
                        {
                            groupBoxDownload.Visible = false;
                            progressBar1.Visible = false;
                            btnCancelDownload.Visible = false;
                            treeViewCourses.Visible = true;
                        }
                        ));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            };
            // The destination is the string taken from e.Argument; if that argument is not a
            // string it becomes null, and WebClient rejects it.
            _webClient.DownloadFileAsync(new Uri(_serverFileToDownload), filename);
        }

        private void btnCancelDownload_Click(object sender, EventArgs e)
        {
            // Cancels only after a Yes answer. CancelAsync then completes the download with
            // Cancelled set, which the second completion handler uses to restore the UI.
            if (MessageBox.Show(GlobalResource.GetString("是否要取消下载？"), GlobalResource.GetString("取消下载"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _webClient.CancelAsync();
            }
        }

        /// <summary>
        /// Returns the last path segment of the URL. A URL whose path is /dir/pack.zip yields
        /// "pack.zip", and a query string is dropped because LocalPath leaves it out. A relative or
        /// malformed URL throws in the Uri constructor.
        /// </summary>
        private static string GetFileNameFromUrl(string url)
        {
            Uri uri = new Uri(url);
            return Path.GetFileName(uri.LocalPath);
        }

        /// <summary>
        /// Every tab switch first resets the desktop area and the visibility state, and then
        /// applies the settings for the chosen tab, matched by the page's Name.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            setNormeroVisibleStatus();

            if (tabControl1.SelectedTab.Name == "tabPage1")
            {
                treeViewCourses.Visible = true;
                // With no class chosen, clearing the partition source makes later tree builds show
                // the empty node.
                if (comboBoxClass.Text.Equals(""))
                {
                    comboBoxPartition.DataSource = null;
                }
            }
            if (tabControl1.SelectedTab.Name == "tabPage2")
            {
                treeViewCourses.Visible = false;
                // The lecture-hall tab loads its class list lazily: the server is only queried
                // while the class combo is still empty.
                tabPage2.Refresh();

                if (comboBoxClass.Text.Equals(""))
                {
                    getBeeclassList();
                }
            }
        }

        /// <summary>
        /// Loads the classes this staff member created and binds them to comboBoxClass. It then
        /// sets up the year combo and the partitions and builds the tree that matches the current
        /// CA mode.
        /// </summary>
        private void getBeeclassList()
        {
            LoadingProgress rd = new LoadingProgress(GlobalResource.GetString("正在刷新列表，请稍候..."));
            rd.StartPosition = FormStartPosition.Manual;
            // Centres the loading form over webBrowser1. For example, Left 100, Width 800 and a
            // form width of 200 give x = 100 + (800 - 200) / 2 = 400.
            rd.Location = new Point(webBrowser1.Left + (webBrowser1.Width - rd.Width) / 2, webBrowser1.Top + (webBrowser1.Height - rd.Height) / 2);
            rd.TopMost = true;
            rd.ShowInTaskbar = false;
            rd.Show();
            rd.Refresh();

            JObject classList;
            try
            {
                // A single page of up to 200 live classes is requested. COSNUM and STAFFID are
                // appended to the query unescaped.
                classList = JObject.Parse(ToolFunctions.CreateGetHttpResponse("http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getMyCreateClassCourse&cosNum=" + COSNUM + "&staffID=" + STAFFID + "&pageNo=1&pageSize=200&reviewStatus=OnLive"));
            }
            finally
            {
                // The finally block closes the loading form even when the request or the JSON
                // parse throws; the exception itself still propagates to the caller.
                rd.Close();
            }

            List<CourseInfo> comboBoxItems = new List<CourseInfo>();
            // Each element of "data" is re-parsed into its own JObject and then mapped to a
            // CourseInfo. The ID field becomes the combo value, which the tree builders later send
            // to the server as courseID.
            for (int i = 0; i < classList["data"].Count(); i++)
            {
                JObject classItem = JObject.Parse(classList["data"][i].ToString());
                comboBoxItems.Add(new CourseInfo
                {
                    ID = classItem["ID"].ToString(),
                    CourseName = classItem["CourseName"].ToString(),
                    CourseNum = classItem["CourseNum"].ToString()
                });
            }

            // With no classes the combo keeps its previous binding, and neither the years nor the
            // partitions are loaded.
            if (comboBoxItems.Count == 0) return;
            comboBoxClass.DataSource = comboBoxItems;
            comboBoxClass.DisplayMember = "CourseName";
            comboBoxClass.ValueMember = "ID";

            // The order of calls matters. getCategory reads the year combo to decide whether
            // partitions are date-linked, and the tree builders read the partition selection that
            // getCategory binds. With a CA value other than "0" or "1", nothing further is loaded.
            if (CA == "0")
            {
                initComboBoxYear();
                getCategory();
                getCurriculum();
            }
            else if (CA == "1")
            {
                initComboBoxYear();
                getCategory();
                getActivity();
            }
        }

        /// <summary>
        /// Rebuilds treeViewLectureHall for the selected class and partition in curriculum mode.
        /// Each call blocks the UI thread for every HTTP request it makes.
        /// </summary>
        private void getCurriculum()
        {
            LoadingProgress rd = new LoadingProgress(GlobalResource.GetString("正在刷新列表，请稍候..."));
            rd.StartPosition = FormStartPosition.Manual;
            rd.Location = new Point(webBrowser1.Left + (webBrowser1.Width - rd.Width) / 2, webBrowser1.Top + (webBrowser1.Height - rd.Height) / 2);
            rd.TopMost = true;
            rd.ShowInTaskbar = false;
            rd.Show();
            rd.Refresh();

            // The tree is cleared first, so every exit path below adds at least one top-level
            // node; the Nodes[0] check at the end depends on that.
            treeViewLectureHall.Nodes.Clear();
            treeViewLectureHall.ShowNodeToolTips = true;

            string courseId = comboBoxClass.SelectedValue.ToString();
            string courseName = comboBoxClass.Text.ToString();
            // A null partition source, set by getCategory when there are no types or an error
            // occurs, leads straight to the single empty node.
            if (comboBoxPartition.DataSource != null)
            {
                string typeId = comboBoxPartition.SelectedValue.ToString();
                string dateFrom = "";
                string dateTo = "";
                string year = "";
                bool noCourses = true;


                // When a real year is chosen rather than the sentinel first entry, the tree is
                // grouped by month, with one calendar request for each of the twelve months.
                if (comboBoxYear.Text != GlobalResource.GetString("日期不挂钩"))
                {
                    year = comboBoxYear.Text.ToString();
                    for (int k = 1; k <= 12; k++)
                    {
                        DateTime dt = new DateTime(Convert.ToInt32(year), k, 1);
                        // The month end is the first day of the next month minus one day. For
                        // February 2024: 2024-02-01 plus one month is 2024-03-01, and minus one
                        // day gives 2024-02-29.
                        DateTime endDt = dt.AddMonths(1).AddDays(-1);
                        dateFrom = dt.ToString("yyyy-MM-dd");
                        dateTo = endDt.ToString("yyyy-MM-dd");
                        // The type parameter stays empty in curriculum mode, while getActivity
                        // sends "ACTIVITY"; typeId may be "-1" when the all-partitions entry is
                        // selected.
                        JObject calendars = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", courseId, dateFrom, dateTo, "2", "-1", "", typeId)));

                        // Months with no calendars get no node. noCourses stays true only if all
                        // twelve months come back empty.
                        if (calendars["data"].Count() > 0)
                        {
                            noCourses = false;
                            string month = year + string.Format("-{0:D2}", k);
                            TreeNode monthNode = new TreeNode(month);
                            // Month and calendar nodes carry the string tag "category", which sets
                            // them apart from file nodes, whose tag is a CoursewareNodeData.
                            monthNode.Tag = "category";
                            monthNode.ImageIndex = 1;
                            monthNode.SelectedImageIndex = 1;
                            monthNode.ToolTipText = month;
                            treeViewLectureHall.Nodes.Add(monthNode);
                            for (int i = 0; i < calendars["data"].Count(); i++)
                            {
                                JObject calendar = JObject.Parse(calendars["data"][i].ToString());
                                string calendarName = calendar["CalendarName"].ToString();
                                string calendarId = calendar["ID"].ToString();
                                TreeNode calendarNode = new TreeNode(calendarName);
                                calendarNode.Tag = "category";
                                calendarNode.ImageIndex = 2;
                                calendarNode.SelectedImageIndex = 2;
                                calendarNode.ToolTipText = calendarName;
                                monthNode.Nodes.Add(calendarNode);

                                TreeNode fileNode = null;
                                // One extra request is made for every calendar, so a year with
                                // many calendars costs twelve calls plus one call per calendar.
                                string filesUrl = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + courseId + "&calendarID=" + calendarId;
                                JObject files = JObject.Parse(ToolFunctions.CreateGetHttpResponse(filesUrl));
                                for (int j = 0; j < files["data"].Count(); j++)
                                {
                                    JObject file = JObject.Parse(files["data"][j].ToString());
                                    string fileName = file["FileName"].ToString();
                                    string filePath = file["Path"].ToString();
                                    string fileType = file["Type"].ToString();
                                    fileNode = new TreeNode(fileName);
                                    CoursewareNodeData tag = new CoursewareNodeData
                                    {
                                        File = filePath,
                                        Type = fileType,
                                        PicListFiles = ""
                                    };
                                    fileNode.Tag = tag;
                                    // For chapter files the icon comes from the text after the
                                    // last '.' in the path: "unit1/intro.mp4" gives "mp4". A path
                                    // with no dot passes the whole path to getIconIndexByFileType.
                                    // In this dated branch the Path value is stored exactly as
                                    // received.
                                    if (fileType == "ChapterFile")
                                    {
                                        string extension = filePath.Split('.')[filePath.Split('.').Length - 1];
                                        fileNode.ImageIndex = getIconIndexByFileType(extension);
                                        fileNode.SelectedImageIndex = getIconIndexByFileType(extension);
                                    }
                                    else
                                    {
                                        fileNode.ImageIndex = getIconIndexByFileType(fileType);
                                        fileNode.SelectedImageIndex = getIconIndexByFileType(fileType);
                                    }
                                    calendarNode.Nodes.Add(fileNode);
                                }
                            }
                        }
                    }
                    // A year with no calendars in any month shows the single empty node, with icon
                    // 14.
                    if (noCourses == true)
                    {
                        TreeNode emptyNode = new TreeNode(GlobalResource.GetString("没有课程"));
                        emptyNode.ImageIndex = 14;
                        emptyNode.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(emptyNode);
                    }
                }
                else
                {
                    dateFrom = "";
                    dateTo = "";

                    // The undated query sends empty dates and adds fromWF=1, and it returns all
                    // calendars in one call. Calendars then become top-level nodes with icon 1 and
                    // no "category" tag.
                    JObject calendars = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}&fromWF=1", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", courseId, dateFrom, dateTo, "2", "-1", "", typeId)));
                    if (calendars["data"].Count() > 0)
                    {
                        for (int i = 0; i < calendars["data"].Count(); i++)
                        {
                            JObject calendar = JObject.Parse(calendars["data"][i].ToString());
                            string calendarName = calendar["CalendarName"].ToString();
                            string calendarId = calendar["ID"].ToString();
                            TreeNode calendarNode = new TreeNode(calendarName);
                            calendarNode.ImageIndex = 1;
                            calendarNode.SelectedImageIndex = 1;
                            calendarNode.ToolTipText = calendarName;
                            treeViewLectureHall.Nodes.Add(calendarNode);
                            TreeNode fileNode = null;
                            string filesUrl = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + courseId + "&calendarID=" + calendarId;
                            JObject files = JObject.Parse(ToolFunctions.CreateGetHttpResponse(filesUrl));
                            for (int j = 0; j < files["data"].Count(); j++)
                            {
                                JObject file = JObject.Parse(files["data"][j].ToString());
                                string fileName = file["FileName"].ToString();
                                string filePath = file["Path"].ToString();
                                string fileType = file["Type"].ToString();
                                fileNode = new TreeNode(fileName);
                                CoursewareNodeData tag = new CoursewareNodeData
                                {
                                    File = filePath,
                                    Type = fileType,
                                    PicListFiles = ""
                                };
                                fileNode.Tag = tag;
                                // A Path that is valid JSON is read as a list of FilePath entries.
                                // With more than one entry, the node turns into a "piclist" whose
                                // PicListFiles joins the paths with '|'; for example, a.png and
                                // b.png become "a.png|b.png". With one entry or none, the tag
                                // keeps the raw JSON text and the original type.
                                if (ToolFunctions.IsValidJson(filePath))
                                {
                                    List<FilePath> filePaths = JsonConvert.DeserializeObject<List<FilePath>>(tag.File);

                                    string[] paths = new string[filePaths.Count];
                                    if (filePaths.Count > 1)
                                    {
                                        for (int z = 0; z < filePaths.Count; z++)
                                        {
                                            paths[z] = filePaths[z].Path;
                                        }
                                        // The emptied filePath and the "piclist" type also feed
                                        // the icon choice below, so a picture list never goes
                                        // through the extension branch.
                                        filePath = "";
                                        fileType = "piclist";
                                        string picListFiles = String.Join("|", paths);
                                        tag = new CoursewareNodeData
                                        {
                                            File = filePath,
                                            Type = fileType,
                                            PicListFiles = picListFiles
                                        };
                                        fileNode.Tag = tag;
                                    }
                                }
                                if (fileType == "ChapterFile")
                                {
                                    string extension = filePath.Split('.')[filePath.Split('.').Length - 1];
                                    fileNode.ImageIndex = getIconIndexByFileType(extension);
                                    fileNode.SelectedImageIndex = getIconIndexByFileType(extension);
                                }
                                else
                                {
                                    fileNode.ImageIndex = getIconIndexByFileType(fileType);
                                    fileNode.SelectedImageIndex = getIconIndexByFileType(fileType);
                                }
                                calendarNode.Nodes.Add(fileNode);

                            }
                        }
                    }
                    else
                    {
                        // Reached when the undated query returns no calendars; the tree then holds
                        // only the empty node.
                        TreeNode emptyNode = new TreeNode(GlobalResource.GetString("没有课程"));
                        emptyNode.ImageIndex = 14;
                        emptyNode.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(emptyNode);
                    }
                }
            }
            else
            {
                // Reached when there is no partition binding at all.
                TreeNode emptyNode = new TreeNode(GlobalResource.GetString("没有课程"));
                emptyNode.ImageIndex = 14;
                emptyNode.SelectedImageIndex = 14;
                treeViewLectureHall.Nodes.Add(emptyNode);
            }
            // The loading form is closed here, after all requests, and not in a finally block.
            rd.Close();

            // Nodes[0] always exists at this point. Only a month label such as "2024-03" passes
            // IsValidYearMonth, so the tree expands only in the dated view.
            if (IsValidYearMonth(treeViewLectureHall.Nodes[0].Text))
            {
                ExpandToSecondLevel();
            }
        }

        /// <summary>
        /// Builds the tree in the same way as getCurriculum, but for activities. It sends type
        /// ACTIVITY, uses its own empty label and may add an ADT record node under each calendar.
        /// </summary>
        private void getActivity()
        {
            LoadingProgress rd = new LoadingProgress(GlobalResource.GetString("正在刷新列表，请稍候..."));
            rd.StartPosition = FormStartPosition.Manual;
            rd.Location = new Point(webBrowser1.Left + (webBrowser1.Width - rd.Width) / 2, webBrowser1.Top + (webBrowser1.Height - rd.Height) / 2);
            rd.TopMost = true;
            rd.ShowInTaskbar = false;
            rd.Show();
            rd.Refresh();

            treeViewLectureHall.Nodes.Clear();
            treeViewLectureHall.ShowNodeToolTips = true;

            string courseId = comboBoxClass.SelectedValue.ToString();
            string courseName = comboBoxClass.Text.ToString();
            if (comboBoxPartition.DataSource != null)
            {
                string typeId = comboBoxPartition.SelectedValue.ToString();
                string dateFrom = "";
                string dateTo = "";
                string year = "";
                // noActivities works like noCourses: it stays true only when every one of the
                // twelve monthly queries returns no calendars.
                bool noActivities = true;
                if (comboBoxYear.Text != GlobalResource.GetString("日期不挂钩"))
                {
                    year = comboBoxYear.Text.ToString();
                    for (int i = 1; i <= 12; i++)
                    {
                        DateTime dt = new DateTime(Convert.ToInt32(year), i, 1);
                        DateTime endDt = dt.AddMonths(1).AddDays(-1);
                        dateFrom = dt.ToString("yyyy-MM-dd");
                        dateTo = endDt.ToString("yyyy-MM-dd");
                        JObject calendars = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", courseId, dateFrom, dateTo, "2", "-1", "ACTIVITY", typeId)));
                        if (calendars["data"].Count() > 0)
                        {
                            noActivities = false;
                            string month = year + string.Format("-{0:D2}", i);
                            TreeNode monthNode = new TreeNode(month);
                            monthNode.Tag = "category";
                            monthNode.ImageIndex = 1;
                            monthNode.SelectedImageIndex = 1;
                            monthNode.ToolTipText = month;
                            treeViewLectureHall.Nodes.Add(monthNode);
                            for (int j = 0; j < calendars["data"].Count(); j++)
                            {
                                JObject calendar = JObject.Parse(calendars["data"][j].ToString());
                                string calendarName = calendar["CalendarName"].ToString();
                                string calendarId = calendar["ID"].ToString();
                                // A missing TargetSettingNum gives a null token, and
                                // Convert.ToInt32 of null is 0, so that calendar gets no ADT node.
                                // A value that is not numeric throws.
                                int targetSettingNum = Convert.ToInt32(calendar["TargetSettingNum"]);
                                TreeNode calendarNode = new TreeNode(calendarName);
                                calendarNode.Tag = "category";
                                calendarNode.ImageIndex = 2;
                                calendarNode.SelectedImageIndex = 2;
                                calendarNode.ToolTipText = calendarName;
                                monthNode.Nodes.Add(calendarNode);
                                // The ADT label is looked up once for each calendar through
                                // GlobalResource and is used only if the ADT node is created.
                                string adtRecordName = GlobalResource.GetString("ADT观察记录");
                                TreeNode adtNode = null;
                                TreeNode fileNode = null;
                                string filesUrl = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + courseId + "&calendarID=" + calendarId;
                                JObject files = JObject.Parse(ToolFunctions.CreateGetHttpResponse(filesUrl));
                                for (int k = 0; k < files["data"].Count(); k++)
                                {
                                    JObject file = JObject.Parse(files["data"][k].ToString());
                                    string fileName = file["FileName"].ToString();
                                    string filePath = file["Path"].ToString();
                                    string fileType = file["Type"].ToString();
                                    fileNode = new TreeNode(fileName);
                                    CoursewareNodeData tag = new CoursewareNodeData
                                    {
                                        File = filePath,
                                        Type = fileType,
                                        PicListFiles = ""
                                    };
                                    fileNode.Tag = tag;
                                    // In activity mode the picture-list conversion happens in the
                                    // dated branch, while the undated branch below stores Path as
                                    // received; getCurriculum does it the other way round.
                                    if (ToolFunctions.IsValidJson(filePath))
                                    {
                                        List<FilePath> filePaths = JsonConvert.DeserializeObject<List<FilePath>>(tag.File);
                                        string[] paths = new string[filePaths.Count];
                                        if (filePaths.Count > 1)
                                        {
                                            for (int z = 0; z < filePaths.Count; z++)
                                            {
                                                paths[z] = filePaths[z].Path;
                                            }
                                            filePath = "";
                                            fileType = "piclist";
                                            string picListFiles = String.Join("|", paths);
                                            tag = new CoursewareNodeData
                                            {
                                                File = filePath,
                                                Type = fileType,
                                                PicListFiles = picListFiles
                                            };
                                            fileNode.Tag = tag;
                                        }
                                    }
                                    if (fileType == "ChapterFile")
                                    {
                                        string extension = filePath.Split('.')[filePath.Split('.').Length - 1];
                                        fileNode.ImageIndex = getIconIndexByFileType(extension);
                                        fileNode.SelectedImageIndex = getIconIndexByFileType(extension);
                                    }
                                    else
                                    {
                                        fileNode.ImageIndex = getIconIndexByFileType(fileType);
                                        fileNode.SelectedImageIndex = getIconIndexByFileType(fileType);
                                    }
                                    calendarNode.Nodes.Add(fileNode);
                                }
                                // The ADT node is added after all the file nodes, so it is always
                                // the last child of its calendar. Its NodeData carries the course
                                // and calendar IDs, and its name reads "course-calendar".
                                if (targetSettingNum > 0)
                                {
                                    adtNode = new TreeNode(adtRecordName);
                                    adtNode.Tag = new NodeData
                                    {
                                        CourseId = courseId,
                                        CalendarId = calendarId,
                                        CourseName = courseName + "-" + calendarName
                                    };
                                    adtNode.ImageIndex = 13;
                                    adtNode.SelectedImageIndex = 13;
                                    calendarNode.Nodes.Add(adtNode);
                                }
                            }
                        }
                    }
                    if (noActivities == true)
                    {
                        TreeNode emptyNode = new TreeNode(GlobalResource.GetString("没有活动"));
                        emptyNode.ImageIndex = 14;
                        emptyNode.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(emptyNode);
                    }
                }
                else
                {
                    dateFrom = "";
                    dateTo = "";
                    // Same undated query as in getCurriculum, with fromWF=1 and all calendars in
                    // one call, but with type ACTIVITY.
                    JObject calendars = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}&fromWF=1", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", courseId, dateFrom, dateTo, "2", "-1", "ACTIVITY", typeId)));
                    if (calendars["data"].Count() > 0)
                    {
                        for (int i = 0; i < calendars["data"].Count(); i++)
                        {
                            JObject calendar = JObject.Parse(calendars["data"][i].ToString());
                            string calendarName = calendar["CalendarName"].ToString();
                            string calendarId = calendar["ID"].ToString();
                            int targetSettingNum = Convert.ToInt32(calendar["TargetSettingNum"]);
                            TreeNode calendarNode = new TreeNode(calendarName);
                            // Top-level calendar nodes in the undated view use icon 1 and have no
                            // "category" tag, just like the month nodes in the dated view.
                            calendarNode.ImageIndex = 1;
                            calendarNode.SelectedImageIndex = 1;
                            calendarNode.ToolTipText = calendarName;
                            treeViewLectureHall.Nodes.Add(calendarNode);
                            string adtRecordName = GlobalResource.GetString("ADT观察记录");
                            TreeNode adtNode = null;
                            TreeNode fileNode = null;
                            string filesUrl = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + courseId + "&calendarID=" + calendarId;
                            JObject files = JObject.Parse(ToolFunctions.CreateGetHttpResponse(filesUrl));
                            for (int j = 0; j < files["data"].Count(); j++)
                            {
                                JObject file = JObject.Parse(files["data"][j].ToString());
                                string fileName = file["FileName"].ToString();
                                string filePath = file["Path"].ToString();
                                string fileType = file["Type"].ToString();
                                fileNode = new TreeNode(fileName);
                                CoursewareNodeData tag = new CoursewareNodeData
                                {
                                    File = filePath,
                                    Type = fileType,
                                    PicListFiles = ""
                                };
                                fileNode.Tag = tag;
                                if (fileType == "ChapterFile")
                                {
                                    string extension = filePath.Split('.')[filePath.Split('.').Length - 1];
                                    fileNode.ImageIndex = getIconIndexByFileType(extension);
                                    fileNode.SelectedImageIndex = getIconIndexByFileType(extension);
                                }
                                else
                                {
                                    fileNode.ImageIndex = getIconIndexByFileType(fileType);
                                    fileNode.SelectedImageIndex = getIconIndexByFileType(fileType);
                                }
                                calendarNode.Nodes.Add(fileNode);
                            }
                            // The same ADT rule as in the dated branch: the node is appended last,
                            // and only when the target count is positive.
                            if (targetSettingNum > 0)
                            {
                                adtNode = new TreeNode(adtRecordName);
                                adtNode.Tag = new NodeData
                                {
                                    CourseId = courseId,
                                    CalendarId = calendarId,
                                    CourseName = courseName + "-" + calendarName
                                };
                                adtNode.ImageIndex = 13;
                                adtNode.SelectedImageIndex = 13;
                                calendarNode.Nodes.Add(adtNode);
                            }

                        }
                    }
                    else
                    {
                        TreeNode emptyNode = new TreeNode(GlobalResource.GetString("没有活动"));
                        emptyNode.ImageIndex = 14;
                        emptyNode.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(emptyNode);
                    }

                }
            }
            else
            {
                // Without a partition binding the activity tree shows only its own empty label.
                TreeNode emptyNode = new TreeNode(GlobalResource.GetString("没有活动"));
                emptyNode.ImageIndex = 14;
                emptyNode.SelectedImageIndex = 14;
                treeViewLectureHall.Nodes.Add(emptyNode);
            }
            rd.Close();

            // As in getCurriculum, the tree expands to its second level only when the first
            // top-level node is a month label.
            if (IsValidYearMonth(treeViewLectureHall.Nodes[0].Text))
            {
                ExpandToSecondLevel();
            }
        }

        /// <summary>
        /// Adds the sentinel entry at index 0 and then six year strings, from three years back to
        /// next year. In 2025 the list is the sentinel followed by 2022, 2023, 2024, 2025 and 2026.
        /// Existing items are not removed first.
        /// </summary>
        private void initComboBoxYear()
        {
            comboBoxYear.Items.Add(GlobalResource.GetString("日期不挂钩"));
            int t = DateTime.Now.Year;
            // Counting i down from 3 to 1 keeps the years in ascending order.
            for (int i = 3; i >= 1; i--)
            {
                comboBoxYear.Items.Add(string.Format("{0:D4}", t - i));
            }
            comboBoxYear.Items.Add(string.Format("{0:D4}", t));
            comboBoxYear.Items.Add(string.Format("{0:D4}", t + 1));
            setComboBoxYearDefaultValue();
        }

        /// <summary>
        /// Selects the current year when the combo lists it. It falls back to the sentinel at index
        /// 0 when the existing tree does not start with a month label, so the selection matches the
        /// tree that was actually built.
        /// </summary>
        private void setComboBoxYearDefaultValue()
        {
            int t = DateTime.Now.Year;

            if (comboBoxYear.Items.Count > 0)
            {
                // Items hold strings from D4 formatting, and for four-digit years t.ToString()
                // gives the same text, so Contains can find the current year.
                if (comboBoxYear.Items.Contains(t.ToString()))
                {
                    //选择年份
                    comboBoxYear.SelectedItem = t.ToString();
                    //确认年份是否是有效年份，如果无效，默认为日期不挂钩
                    if (!IsValidYearMonth(treeViewLectureHall.Nodes[0].Text))
                    {
                        // Index 0 is the sentinel entry that initComboBoxYear inserts first.
                        comboBoxYear.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the partition types for the selected class and binds them to comboBoxPartition
        /// as Key/Value pairs. It sets the source to null on an empty reply, a reply with no types,
        /// or any error.
        /// </summary>
        private void getCategory()
        {
            string item = comboBoxClass.SelectedValue.ToString();
            string text = comboBoxYear.Text.ToString();
            string isLinkDate = "";
            // isLinkDate is "0" when the sentinel entry is selected and "1" for any real year.
            if (text == GlobalResource.GetString("日期不挂钩"))
            {
                isLinkDate = "0";
            }
            else
            {
                isLinkDate = "1";
            }

            string type = "";
            // Curriculum mode asks for CalendarType partitions. Any other CA value asks for
            // ActivityType, and activity partitions are always requested as not date-linked,
            // whatever year is selected.
            if (CA == "0")
            {
                type = "CalendarType";
            }
            else
            {
                type = "ActivityType";
                isLinkDate = "0";
            }

            try
            {
                string json = ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarType&cosNum=&createStaff=&type={1}&isLinkDate={2}&courseID={3}", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", type, isLinkDate, item));

                // An empty reply and an empty list both give a null source; getCurriculum and
                // getActivity read that as "no partitions" and show their empty node.
                if (string.IsNullOrEmpty(json))
                {
                    comboBoxPartition.DataSource = null;
                    return;
                }

                List<TypeInfo> types = JsonConvert.DeserializeObject<List<TypeInfo>>(json);
                if (types == null || types.Count == 0)
                {
                    comboBoxPartition.DataSource = null;
                    return;
                }

                List<KeyValuePair<string, string>> typeList = new List<KeyValuePair<string, string>>();

                // The all-partitions entry with key "-1" comes first only when there is more than
                // one type. Types with IDs 3 and 5 give keys -1, 3 and 5, while a single type with
                // ID 7 gives just 7.
                if (types.Count > 1)
                {
                    typeList = new List<KeyValuePair<string, string>>
                       {
                          new KeyValuePair<string, string>("-1", GlobalResource.GetString("全部分区")), // 第一个选项
                       };
                }

                foreach (TypeInfo item1 in types)
                {
                    typeList.Add(new KeyValuePair<string, string>(item1.TypeId.ToString(), item1.TypeName));
                }

                // DisplayMember and ValueMember name the KeyValuePair properties, so SelectedValue
                // returns the Key string that the tree queries send as typeID.
                comboBoxPartition.DataSource = typeList;
                comboBoxPartition.DisplayMember = "Value";
                comboBoxPartition.ValueMember = "Key";

            }
            catch (Exception ex)
            {
                // Network and JSON errors are swallowed here: the partition list is cleared and
                // the message goes only to the console, and the tree builders then show the empty
                // node.
                comboBoxPartition.DataSource = null;
                Console.WriteLine(string.Format("Error: {0}", ex.Message));
            }

        }

        /// <summary>
        /// Reloads the partitions and the tree for the newly selected class in the current CA mode,
        /// then reapplies the default year.
        /// </summary>
        private void comboBoxClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            if (CA == "0")
            {
                getCategory();
                getCurriculum();
            }
            else if (CA == "1")
            {
                getCategory();
                getActivity();
            }

            // This runs after the tree has been rebuilt, so the month-label check inside it sees
            // the new tree rather than the old one.
            setComboBoxYearDefaultValue();
        }

        /// <summary>
        /// Shows a modal dialog with the class name, its course number and a QR link fetched for
        /// the selected class.
        /// </summary>
        private void btnBeeclassInfo_Click(object sender, EventArgs e)
        {
            string linkURL = "";


            // When the selected item is not a CourseInfo, linkURL stays empty and CourseNum keeps
            // whatever value it held before.
            if (comboBoxClass.SelectedItem is CourseInfo selectedItem)
            {
                // CourseNum is a form field, so this assignment is visible to the rest of the form
                // after the dialog closes.
                CourseNum = selectedItem.CourseNum;

                string qrUrlAddress = "https://schoolapi.courseplatform.example/train-web-api/QRCodeMessage/getQRURL?courseID=" + selectedItem.ID;
                // The request and parse run on the UI thread without a try; a failed call or a
                // reply without "url" throws out of this click handler.
                JObject qrUrlResponse = JObject.Parse(ToolFunctions.CreateGetHttpResponse(qrUrlAddress));

                linkURL = qrUrlResponse["url"].ToString();

            }

            string strClassName = comboBoxClass.Text;
            string strClassCode = CourseNum;

            BeeclassInfo di = new BeeclassInfo(strClassName, strClassCode, linkURL);
            di.StartPosition = FormStartPosition.CenterScreen;
            di.ShowDialog();
        }

        /// <summary>
        /// Switches to curriculum mode: it marks the course button as active and rebuilds the
        /// partitions and the tree in the same order as a class change.
        /// </summary>
        private void btnCourse_Click(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            btnCourse.BackColor = Color.LightBlue;
            btnActivity.BackColor = SystemColors.Control;
            // CA must be set before getCategory, because getCategory picks CalendarType or
            // ActivityType from it.
            CA = "0";
            getCategory();
            getCurriculum();
            // Runs last so that the year default is checked against the curriculum tree just
            // built.
            setComboBoxYearDefaultValue();
        }
    }

}
