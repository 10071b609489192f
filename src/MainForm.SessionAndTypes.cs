/*
 * Static session state for the course player's main window (login parameters, staff identity,
 * course numbers, offline flag and working folders) sits beside a CefSharp download handler and
 * plain property classes. The handler does not let the browser run its own download. It asks the
 * user for a save path, downloads the original URL itself with WebClient on a background task, and
 * reports progress and completion back through the owning MainForm. The data classes carry a
 * version list (Ret plus DataItem entries) and single path strings.
 */
using Microsoft.Win32;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.XPath;
using ZXing;
using ZXing.QrCode;
using System.Collections; // 主窗口中需要用到ArrayList因此增加
using PdfiumViewer;

namespace CoursePlayer
{
    public partial class MainForm : Form
    {
        // 启动参数
        public static string ACCOUNT = "";
        /// <summary>
        /// Like the other static fields here, these are shared by every MainForm instance for the
        /// life of the process and start as empty strings.
        /// </summary>
        public static string PASSWORD = "";
        public static string COSNUM = "";
        
        /*==职员ID、职员姓名==*/
        public static string STAFFID = "";
        public static string STAFFNAME = "";

        /*==课程编号ICL管理器==*/
        public static ArrayList CourseNumList = new ArrayList();

        public static bool IsAccess = false;
        public static bool IsOffline = false; //离线
        public static string CurriculumName = "";  //课程单元名称
        public static string AppTempFolder = "";  //儲存課程包縮圖與下載檔案用的臨時資料夾
        public static string MyNormeroCourseFolder = ""; // 课程包数据文件夹路径
        public static string CA = "1"; // 讲堂显示课程（"0"）或活动（"1"）

        // 所选课堂的课堂编码，在课堂信息中显示
        public static string CourseNum = "";

        public static string QrCode = "";

        // CefSharp應用程式必須知道怎麼處理資料下載，因此須定義一個繼承IDownloadHandler的核心下載處理類別
        public class DownloadHandler : IDownloadHandler
        {
            /// <summary>
            /// Progress from both download routes is pushed to this form, so the handler must be
            /// built with the window that shows the progress bar.
            /// </summary>
            private MainForm mainForm; // 添加MainForm的引用

            public DownloadHandler(MainForm mainForm)
            {
                this.mainForm = mainForm;
            }

            /**
             * 處理是否進行下載動作
             */
            public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
            {
                // 总是允许下载
                return true;
            }

            /**
             * 處理下載前詢問要儲存到本機的檔案路徑
             */
            public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, CefSharp.DownloadItem downloadItem, IBeforeDownloadCallback callback)
            {
                // The browser's suggested name is only the dialog's default. If the user cancels,
                // nothing is downloaded at all.
                string filePath = downloadItem.SuggestedFileName;
                SaveFileDialog s = new SaveFileDialog();

                s.FileName = filePath;
                // The localized text must keep the "description|pattern" form, or assigning Filter
                // throws ArgumentException.
                s.Filter = GlobalResource.GetString("所有文件 (*.*)|*.*");
                if (s.ShowDialog() == DialogResult.OK)
                {
                    filePath = s.FileName;

                    // 这里是重点，使用WebClient进行下载操作
                    WebClient client = new WebClient();
                    try
                    {
                        client.Headers.Add("Cache-Control", "no-cache");
                        client.Headers.Add("Pragma", "no-cache");

                        // The browser's own download is not continued, so this download's progress and end are
                        // what the main window shows.
                        client.DownloadProgressChanged += delegate (object sender, DownloadProgressChangedEventArgs args)
                        {
                            mainForm.UpdateProgress(args.ProgressPercentage);
                        };
                        // The download is started from a thread-pool task, so WebClient raises its
                        // events off the UI thread. MessageBox is therefore marshalled with
                        // Invoke, while UpdateProgress is called from that thread directly.
                        client.DownloadFileCompleted += delegate (object sender, System.ComponentModel.AsyncCompletedEventArgs args)
                        {
                            // The client is disposed before anything else, and the bar is set to
                            // 100 whether the download succeeded or failed.
                            client.Dispose();
                            mainForm.UpdateProgress(100);
                            mainForm.Invoke(new Action(() =>
                            {
                                if (args.Error != null)
                                    MessageBox.Show(GlobalResource.GetString("下载文件时出错：") + args.Error.Message);
                                else
                                    MessageBox.Show(GlobalResource.GetString("下载完毕！"), GlobalResource.GetString("提示"));
                            }));
                        };

                        // 启动一个新的线程来异步下载
                        Task.Run(() =>
                        {
                            Thread.Yield();
                            // DownloadFileAsync returns at once. Network failures arrive later as
                            // args.Error, so the surrounding catch only sees errors raised while
                            // setting headers and handlers.
                            client.DownloadFileAsync(new Uri(downloadItem.OriginalUrl), filePath);
                        });
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(GlobalResource.GetString("下载文件时出错：") + ex.Message);
                    }
                }
                // The dialog is disposed whether or not the user confirmed it.
                s.Dispose();
            }

            /**
             * 處理依據下載時間點所觸發的進度
             */
            public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefSharp.DownloadItem downloadItem, IDownloadItemCallback callback)
            {
                // 下载进度检查
                if (downloadItem.IsInProgress)
                {
                    // An item at 42% calls UpdateProgress(42) and returns early, so an in-progress
                    // item never reaches the completion check.
                    long downloadProgress = downloadItem.PercentComplete;

                    // 在主窗体上更新进度条
                    mainForm.UpdateProgress((int)downloadProgress);
                    return;
                }
                // After completion no further updates are expected for this item, so its callback
                // is disposed before the notice is shown.
                if (downloadItem.IsComplete)
                {
                    callback.Dispose();

                    // 显示下载完成提示
                    MessageBox.Show(GlobalResource.GetString("下载完毕！"), GlobalResource.GetString("提示"));
                }
            }
        }

        /// <summary>
        /// DataItem and ResponseData are plain property classes. Data stays null unless assigned.
        /// </summary>
        public class DataItem
        {
            public int Id
            {
                get; set;
            }
            public string VersionNum
            {
                get; set;
            }
            public DateTime ReleaseDate
            {
                get; set;
            }
        }

        public class ResponseData
        {
            public string Ret
            {
                get; set;
            }
            public DataItem[] Data
            {
                get; set;
            }
        }

        /// <summary>
        /// FilePath and Item each carry one path string, under different property names.
        /// </summary>
        public class FilePath
        {
            public string Path { get; set; }
        }

        public class Item
        {
            public string FilePath { get; set; }
        }
    }
}
