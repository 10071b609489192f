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
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            string filename = e.Argument as string;
            _webClient = new WebClient();

            // 设置进度回调函数
            _webClient.DownloadProgressChanged += delegate (object s, DownloadProgressChangedEventArgs args)
            {
                progressBar1.Invoke(new Action(() => progressBar1.Value = args.ProgressPercentage));
            };

            // 设置下载完成回调函数
            _webClient.DownloadFileCompleted += delegate (object s, AsyncCompletedEventArgs args)
            {
                if (!args.Cancelled)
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
                        if (args.Error != null)
                        {
                            MessageBox.Show(GlobalResource.GetString("下载出错：") + args.Error.Message, GlobalResource.GetString("提示"));
                        }
                        else if (_serverFileToDownload.Equals("http://study-app.example/gameDownload/thinking_platform.zip"))
                        {
                            MessageBox.Show(GlobalResource.GetString("文件下载成功！解压缩之后无需安装，直接双击目录下的'蜂堡未来思维.exe'文件，即可运行。"), GlobalResource.GetString("下载完成"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else if (_serverFileToDownload.Equals("https://course-files.example/course_platform_installer_cn.zip")
                            || _serverFileToDownload.Equals("https://course-files.example/course_platform_installer_en.zip")
                            || _serverFileToDownload.Equals("https://course-files.example/course_platform_installer_jp.zip"))
                        {
                            MessageBox.Show(GlobalResource.GetString("文件下载成功！解压缩后双击目录下的‘蜂堡课程平台安装程序.exe’文件即可完成安装！注意安装时请选择既有安装目录，否则已下载的课件将需要重新下载。"), GlobalResource.GetString("下载完成"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Application.Exit();
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            };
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
            _webClient.DownloadFileAsync(new Uri(_serverFileToDownload), filename);
        }

        private void btnCancelDownload_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(GlobalResource.GetString("是否要取消下载？"), GlobalResource.GetString("取消下载"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _webClient.CancelAsync();
            }
        }

        private static string GetFileNameFromUrl(string url)
        {
            Uri uri = new Uri(url);
            return Path.GetFileName(uri.LocalPath);
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            setNormeroVisibleStatus();

            if (tabControl1.SelectedTab.Name == "tabPage1")
            {
                treeViewCourses.Visible = true;
                if (comboBoxClass.Text.Equals(""))
                {
                    comboBoxPartition.DataSource = null;
                }
            }
            if (tabControl1.SelectedTab.Name == "tabPage2")
            {
                treeViewCourses.Visible = false;
                tabPage2.Refresh();

                if (comboBoxClass.Text.Equals(""))
                {
                    getBeeclassList();
                }
            }
        }

        private void getBeeclassList()
        {
            LoadingProgress rd = new LoadingProgress(GlobalResource.GetString("正在刷新列表，请稍候..."));
            rd.StartPosition = FormStartPosition.Manual;
            rd.Location = new Point(webBrowser1.Left + (webBrowser1.Width - rd.Width) / 2, webBrowser1.Top + (webBrowser1.Height - rd.Height) / 2);
            rd.TopMost = true;
            rd.ShowInTaskbar = false;
            rd.Show();
            rd.Refresh();

            JObject jobject;
            try
            {
                jobject = JObject.Parse(ToolFunctions.CreateGetHttpResponse("http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getMyCreateClassCourse&cosNum=" + COSNUM + "&staffID=" + STAFFID + "&pageNo=1&pageSize=200&reviewStatus=OnLive"));
            }
            finally
            {
                rd.Close();
            }

            List<CourseInfo> comboBoxItems = new List<CourseInfo>();
            for (int i = 0; i < jobject["data"].Count(); i++)
            {
                JObject jobject2 = JObject.Parse(jobject["data"][i].ToString());
                comboBoxItems.Add(new CourseInfo
                {
                    ID = jobject2["ID"].ToString(),
                    CourseName = jobject2["CourseName"].ToString(),
                    CourseNum = jobject2["CourseNum"].ToString()
                });
            }

            if (comboBoxItems.Count == 0) return;
            comboBoxClass.DataSource = comboBoxItems;
            comboBoxClass.DisplayMember = "CourseName";
            comboBoxClass.ValueMember = "ID";

            if (CA == "0")
            {
                initComboBoxYear();
                comboBoxYear.Text.ToString();
                getCategory();
                getCurriculum();
            }
            else if (CA == "1")
            {
                initComboBoxYear();
                comboBoxYear.Text.ToString();
                getCategory();
                getActivity();
            }
        }

        private void getCurriculum()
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

            string item2 = comboBoxClass.SelectedValue.ToString();
            string item3 = comboBoxClass.Text.ToString();
            if (comboBoxPartition.DataSource != null)
            {
                string at = comboBoxPartition.SelectedValue.ToString();
                string text2 = "";
                string text3 = "";
                string a = "";
                bool flag6 = true;


                if (comboBoxYear.Text != GlobalResource.GetString("日期不挂钩"))
                {
                    a = comboBoxYear.Text.ToString();
                    for (int k = 1; k <= 12; k++)
                    {
                        DateTime dt = new DateTime(Convert.ToInt32(a), k, 1);
                        DateTime endDt = dt.AddMonths(1).AddDays(-1);
                        text2 = dt.ToString("yyyy-MM-dd");
                        text3 = endDt.ToString("yyyy-MM-dd");
                        JObject jobject3 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", item2, text2, text3, "2", "-1", "", at)));

                        if (jobject3["data"].Count() > 0)
                        {
                            flag6 = false;
                            string text = a + string.Format("-{0:D2}", k);
                            TreeNode treeNode = new TreeNode(text);
                            treeNode.Tag = "category";
                            treeNode.ImageIndex = 1;
                            treeNode.SelectedImageIndex = 1;
                            treeNode.ToolTipText = text;
                            treeViewLectureHall.Nodes.Add(treeNode);
                            for (int i = 0; i < jobject3["data"].Count(); i++)
                            {
                                JObject jobject4 = JObject.Parse(jobject3["data"][i].ToString());
                                string text2_2 = jobject4["CalendarName"].ToString();
                                string text3_2 = jobject4["ID"].ToString();
                                TreeNode treeNode2 = new TreeNode(text2_2);
                                treeNode2.Tag = "category";
                                treeNode2.ImageIndex = 2;
                                treeNode2.SelectedImageIndex = 2;
                                treeNode2.ToolTipText = text2_2;
                                treeNode.Nodes.Add(treeNode2);

                                TreeNode treeNode3 = null;
                                string uRI12 = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + item2 + "&calendarID=" + text3_2;
                                JObject jobject5 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(uRI12));
                                for (int j = 0; j < jobject5["data"].Count(); j++)
                                {
                                    JObject jobject6 = JObject.Parse(jobject5["data"][j].ToString());
                                    string text4 = jobject6["FileName"].ToString();
                                    string text5 = jobject6["Path"].ToString();
                                    string text6 = jobject6["Type"].ToString();
                                    treeNode3 = new TreeNode(text4);
                                    CoursewareNodeData tag = new CoursewareNodeData
                                    {
                                        File = text5,
                                        Type = text6,
                                        PicListFiles = ""
                                    };
                                    treeNode3.Tag = tag;
                                    if (text6 == "ChapterFile")
                                    {
                                        string text7 = text5.Split('.')[text5.Split('.').Length - 1];
                                        treeNode3.ImageIndex = getIconIndexByFileType(text7);
                                        treeNode3.SelectedImageIndex = getIconIndexByFileType(text7);
                                    }
                                    else
                                    {
                                        treeNode3.ImageIndex = getIconIndexByFileType(text6);
                                        treeNode3.SelectedImageIndex = getIconIndexByFileType(text6);
                                    }
                                    treeNode2.Nodes.Add(treeNode3);
                                }
                            }
                        }
                    }
                    if (flag6 == true)
                    {
                        TreeNode treeNode = new TreeNode(GlobalResource.GetString("没有课程"));
                        treeNode.ImageIndex = 14;
                        treeNode.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(treeNode);
                    }
                }
                else
                {
                    text2 = "";
                    text3 = "";

                    JObject jobject7 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}&fromWF=1", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", item2, text2, text3, "2", "-1", "", at)));
                    if (jobject7["data"].Count() > 0)
                    {
                        for (int i = 0; i < jobject7["data"].Count(); i++)
                        {
                            JObject jobject8 = JObject.Parse(jobject7["data"][i].ToString());
                            string text7_2 = jobject8["CalendarName"].ToString();
                            string text8 = jobject8["ID"].ToString();
                            TreeNode treeNode2 = new TreeNode(text7_2);
                            treeNode2.ImageIndex = 1;
                            treeNode2.SelectedImageIndex = 1;
                            treeNode2.ToolTipText = text7_2;
                            treeViewLectureHall.Nodes.Add(treeNode2);
                            TreeNode treeNode3 = null;
                            string uRI14 = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + item2 + "&calendarID=" + text8;
                            JObject jobject9 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(uRI14));
                            for (int j = 0; j < jobject9["data"].Count(); j++)
                            {
                                JObject jobject10 = JObject.Parse(jobject9["data"][j].ToString());
                                string text9 = jobject10["FileName"].ToString();
                                string text10 = jobject10["Path"].ToString();
                                string text11 = jobject10["Type"].ToString();
                                treeNode3 = new TreeNode(text9);
                                CoursewareNodeData tag = new CoursewareNodeData
                                {
                                    File = text10,
                                    Type = text11,
                                    PicListFiles = ""
                                };
                                treeNode3.Tag = tag;
                                if (ToolFunctions.IsValidJson(text10))
                                {
                                    List<FilePath> filePaths = JsonConvert.DeserializeObject<List<FilePath>>(tag.File);

                                    string[] s = new string[filePaths.Count];
                                    if (filePaths.Count > 1)
                                    {
                                        for (int z = 0; z < filePaths.Count; z++)
                                        {
                                            s[z] = filePaths[z].Path;
                                        }
                                        text10 = "";
                                        text11 = "piclist";
                                        string ff = String.Join("|", s);
                                        tag = new CoursewareNodeData
                                        {
                                            File = text10,
                                            Type = text11,
                                            PicListFiles = ff
                                        };
                                        treeNode3.Tag = tag;
                                    }
                                }
                                if (text11 == "ChapterFile")
                                {
                                    string text12 = text10.Split('.')[text10.Split('.').Length - 1];
                                    treeNode3.ImageIndex = getIconIndexByFileType(text12);
                                    treeNode3.SelectedImageIndex = getIconIndexByFileType(text12);
                                }
                                else
                                {
                                    treeNode3.ImageIndex = getIconIndexByFileType(text11);
                                    treeNode3.SelectedImageIndex = getIconIndexByFileType(text11);
                                }
                                treeNode2.Nodes.Add(treeNode3);

                            }
                        }
                    }
                    else
                    {
                        TreeNode treeNode = new TreeNode(GlobalResource.GetString("没有课程"));
                        treeNode.ImageIndex = 14;
                        treeNode.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(treeNode);
                    }
                }
            }
            else
            {
                TreeNode treeNode = new TreeNode(GlobalResource.GetString("没有课程"));
                treeNode.ImageIndex = 14;
                treeNode.SelectedImageIndex = 14;
                treeViewLectureHall.Nodes.Add(treeNode);
            }
            rd.Close();

            if (IsValidYearMonth(treeViewLectureHall.Nodes[0].Text))
            {
                ExpandToSecondLevel();
            }
        }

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

            string item2 = comboBoxClass.SelectedValue.ToString();
            string item3 = comboBoxClass.Text.ToString();
            if (comboBoxPartition.DataSource != null)
            {
                string item5 = comboBoxPartition.SelectedValue.ToString();
                string text2 = "";
                string text3 = "";
                string text4 = "";
                bool flag6 = true;
                if (comboBoxYear.Text != GlobalResource.GetString("日期不挂钩"))
                {
                    text4 = comboBoxYear.Text.ToString();
                    for (int i = 1; i <= 12; i++)
                    {
                        DateTime dt = new DateTime(Convert.ToInt32(text4), i, 1);
                        DateTime endDt = dt.AddMonths(1).AddDays(-1);
                        text2 = dt.ToString("yyyy-MM-dd");
                        text3 = endDt.ToString("yyyy-MM-dd");
                        JObject jobject11 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", item2, text2, text3, "2", "-1", "ACTIVITY", item5)));
                        if (jobject11["data"].Count() > 0)
                        {
                            flag6 = false;
                            string text5 = text4 + string.Format("-{0:D2}", i);
                            TreeNode treeNode2 = new TreeNode(text5);
                            treeNode2.Tag = "category";
                            treeNode2.ImageIndex = 1;
                            treeNode2.SelectedImageIndex = 1;
                            treeNode2.ToolTipText = text5;
                            treeViewLectureHall.Nodes.Add(treeNode2);
                            for (int j = 0; j < jobject11["data"].Count(); j++)
                            {
                                JObject jobject12 = JObject.Parse(jobject11["data"][j].ToString());
                                string text6 = jobject12["CalendarName"].ToString();
                                string text7 = jobject12["ID"].ToString();
                                int num2 = Convert.ToInt32(jobject12["TargetSettingNum"]);
                                TreeNode treeNode3 = new TreeNode(text6);
                                treeNode3.Tag = "category";
                                treeNode3.ImageIndex = 2;
                                treeNode3.SelectedImageIndex = 2;
                                treeNode3.ToolTipText = text6;
                                treeNode2.Nodes.Add(treeNode3);
                                string text8 = GlobalResource.GetString("ADT观察记录");
                                TreeNode treeNode4 = null;
                                TreeNode treeNode5 = null;
                                string uRI15 = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + item2 + "&calendarID=" + text7;
                                JObject jobject13 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(uRI15));
                                for (int k = 0; k < jobject13["data"].Count(); k++)
                                {
                                    JObject jobject14 = JObject.Parse(jobject13["data"][k].ToString());
                                    string text9 = jobject14["FileName"].ToString();
                                    string text10 = jobject14["Path"].ToString();
                                    string text11 = jobject14["Type"].ToString();
                                    treeNode5 = new TreeNode(text9);
                                    CoursewareNodeData tag = new CoursewareNodeData
                                    {
                                        File = text10,
                                        Type = text11,
                                        PicListFiles = ""
                                    };
                                    treeNode5.Tag = tag;
                                    if (ToolFunctions.IsValidJson(text10))
                                    {
                                        List<FilePath> filePaths = JsonConvert.DeserializeObject<List<FilePath>>(tag.File);
                                        string[] s = new string[filePaths.Count];
                                        if (filePaths.Count > 1)
                                        {
                                            for (int z = 0; z < filePaths.Count; z++)
                                            {
                                                s[z] = filePaths[z].Path;
                                            }
                                            text10 = "";
                                            text11 = "piclist";
                                            string ff = String.Join("|", s);
                                            tag = new CoursewareNodeData
                                            {
                                                File = text10,
                                                Type = text11,
                                                PicListFiles = ff
                                            };
                                            treeNode5.Tag = tag;
                                        }
                                    }
                                    if (text11 == "ChapterFile")
                                    {
                                        string text12 = text10.Split('.')[text10.Split('.').Length - 1];
                                        treeNode5.ImageIndex = getIconIndexByFileType(text12);
                                        treeNode5.SelectedImageIndex = getIconIndexByFileType(text12);
                                    }
                                    else
                                    {
                                        treeNode5.ImageIndex = getIconIndexByFileType(text11);
                                        treeNode5.SelectedImageIndex = getIconIndexByFileType(text11);
                                    }
                                    treeNode3.Nodes.Add(treeNode5);
                                }
                                if (num2 > 0)
                                {
                                    treeNode4 = new TreeNode(text8);
                                    treeNode4.Tag = new NodeData
                                    {
                                        CourseId = item2,
                                        CalendarId = text7,
                                        CourseName = item3 + "-" + text6
                                    };
                                    treeNode4.ImageIndex = 13;
                                    treeNode4.SelectedImageIndex = 13;
                                    treeNode3.Nodes.Add(treeNode4);
                                }
                            }
                        }
                    }
                    if (flag6 == true)
                    {
                        TreeNode treeNode2 = new TreeNode(GlobalResource.GetString("没有活动"));
                        treeNode2.ImageIndex = 14;
                        treeNode2.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(treeNode2);
                    }
                }
                else
                {
                    text2 = "";
                    text3 = "";
                    JObject jobject16 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(string.Format("{0}getCalendarByCourseID&courseID={1}&dateFrom={2}&dateTo={3}&courseMode={4}&reviewStatus={5}&type={6}&typeID={7}&fromWF=1", "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=", item2, text2, text3, "2", "-1", "ACTIVITY", item5)));
                    if (jobject16["data"].Count() > 0)
                    {
                        for (int i = 0; i < jobject16["data"].Count(); i++)
                        {
                            JObject jobject17 = JObject.Parse(jobject16["data"][i].ToString());
                            string text6 = jobject17["CalendarName"].ToString();
                            string text7 = jobject17["ID"].ToString();
                            int num2 = Convert.ToInt32(jobject17["TargetSettingNum"]);
                            TreeNode treeNode2 = new TreeNode(text6);
                            treeNode2.ImageIndex = 1;
                            treeNode2.SelectedImageIndex = 1;
                            treeNode2.ToolTipText = text6;
                            treeViewLectureHall.Nodes.Add(treeNode2);
                            string text8 = GlobalResource.GetString("ADT观察记录");
                            TreeNode treeNode3 = null;
                            TreeNode treeNode5 = null;
                            string uRI18 = "http://www.courseplatform.example/COSCLASS/BeeClassRoom/CosClass.aspx?method=getCourseFiles&courseID=" + item2 + "&calendarID=" + text7;
                            JObject jobject18 = JObject.Parse(ToolFunctions.CreateGetHttpResponse(uRI18));
                            for (int j = 0; j < jobject18["data"].Count(); j++)
                            {
                                JObject jobject19 = JObject.Parse(jobject18["data"][j].ToString());
                                string text11 = jobject19["FileName"].ToString();
                                string text12 = jobject19["Path"].ToString();
                                string text13 = jobject19["Type"].ToString();
                                treeNode5 = new TreeNode(text11);
                                CoursewareNodeData tag = new CoursewareNodeData
                                {
                                    File = text12,
                                    Type = text13,
                                    PicListFiles = ""
                                };
                                treeNode5.Tag = tag;
                                if (text13 == "ChapterFile")
                                {
                                    string text14 = text12.Split('.')[text12.Split('.').Length - 1];
                                    treeNode5.ImageIndex = getIconIndexByFileType(text14);
                                    treeNode5.SelectedImageIndex = getIconIndexByFileType(text14);
                                }
                                else
                                {
                                    treeNode5.ImageIndex = getIconIndexByFileType(text13);
                                    treeNode5.SelectedImageIndex = getIconIndexByFileType(text13);
                                }
                                treeNode2.Nodes.Add(treeNode5);
                            }
                            if (num2 > 0)
                            {
                                treeNode3 = new TreeNode(text8);
                                treeNode3.Tag = new NodeData
                                {
                                    CourseId = item2,
                                    CalendarId = text7,
                                    CourseName = item3 + "-" + text6
                                };
                                treeNode3.ImageIndex = 13;
                                treeNode3.SelectedImageIndex = 13;
                                treeNode2.Nodes.Add(treeNode3);
                            }

                        }
                    }
                    else
                    {
                        TreeNode treeNode2 = new TreeNode(GlobalResource.GetString("没有活动"));
                        treeNode2.ImageIndex = 14;
                        treeNode2.SelectedImageIndex = 14;
                        treeViewLectureHall.Nodes.Add(treeNode2);
                    }

                }
            }
            else
            {
                TreeNode treeNode2 = new TreeNode(GlobalResource.GetString("没有活动"));
                treeNode2.ImageIndex = 14;
                treeNode2.SelectedImageIndex = 14;
                treeViewLectureHall.Nodes.Add(treeNode2);
            }
            rd.Close();

            if (IsValidYearMonth(treeViewLectureHall.Nodes[0].Text))
            {
                ExpandToSecondLevel();
            }
        }

        private void initComboBoxYear()
        {
            comboBoxYear.Items.Add(GlobalResource.GetString("日期不挂钩"));
            int t = DateTime.Now.Year;
            for (int i = 3; i >= 1; i--)
            {
                comboBoxYear.Items.Add(string.Format("{0:D4}", t - i));
            }
            comboBoxYear.Items.Add(string.Format("{0:D4}", t));
            comboBoxYear.Items.Add(string.Format("{0:D4}", t + 1));
            setComboBoxYearDefaultValue();
        }

        private void setComboBoxYearDefaultValue()
        {
            int t = DateTime.Now.Year;

            if (comboBoxYear.Items.Count > 0)
            {
                if (comboBoxYear.Items.Contains(t.ToString()))
                {
                    //选择年份
                    comboBoxYear.SelectedItem = t.ToString();
                    //确认年份是否是有效年份，如果无效，默认为日期不挂钩
                    if (!IsValidYearMonth(treeViewLectureHall.Nodes[0].Text))
                    {
                        comboBoxYear.SelectedIndex = 0;
                    }
                }
            }
        }

        private void getCategory()
        {
            string item = comboBoxClass.SelectedValue.ToString();
            string text = comboBoxYear.Text.ToString();
            string isLinkDate = "";
            if (text == GlobalResource.GetString("日期不挂钩"))
            {
                isLinkDate = "0";
            }
            else
            {
                isLinkDate = "1";
            }

            string type = "";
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

                comboBoxPartition.DataSource = typeList;
                comboBoxPartition.DisplayMember = "Value";
                comboBoxPartition.ValueMember = "Key";

            }
            catch (Exception ex)
            {
                comboBoxPartition.DataSource = null;
                Console.WriteLine(string.Format("Error: {0}", ex.Message));
            }

        }

        private void comboBoxClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            if (CA == "0")
            {
                comboBoxYear.Text.ToString();
                getCategory();
                getCurriculum();
            }
            else if (CA == "1")
            {
                getCategory();
                getActivity();
            }

            setComboBoxYearDefaultValue();
        }

        private void btnBeeclassInfo_Click(object sender, EventArgs e)
        {
            string linkURL = "";


            if (comboBoxClass.SelectedItem is CourseInfo selectedItem)
            {
                CourseNum = selectedItem.CourseNum;

                string uRI10 = "https://schoolapi.courseplatform.example/train-web-api/QRCodeMessage/getQRURL?courseID=" + selectedItem.ID;
                JObject jobject = JObject.Parse(ToolFunctions.CreateGetHttpResponse(uRI10));

                linkURL = jobject["url"].ToString();

            }

            string strClassName = comboBoxClass.Text;
            string strClassCode = CourseNum;

            BeeclassInfo di = new BeeclassInfo(strClassName, strClassCode, linkURL);
            di.StartPosition = FormStartPosition.CenterScreen;
            di.ShowDialog();
        }

        private void btnCourse_Click(object sender, EventArgs e)
        {
            InitializeDesktop(false, false, false, false, false, false);
            btnCourse.BackColor = Color.LightBlue;
            btnActivity.BackColor = SystemColors.Control;
            CA = "0";
            getCategory();
            getCurriculum();
            setComboBoxYearDefaultValue();
        }
    }

}
