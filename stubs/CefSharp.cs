// Stand-in for CefSharp and CefSharp.WinForms (the Chromium browser engine), which no registry serves for
// Mono. Only the members the program calls. ChromiumWebBrowser fetches a page with WebClient (so through the
// proxy setting), shows its text, keeps a history for Back and Forward, and hands files to the DownloadHandler
// as a browser does: a download that OnBeforeDownload does not continue is cancelled, so nothing more is reported
// of it. It renders no HTML and runs no script.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
    public interface IWebBrowser { }

    public interface IBrowser { }

    /// <summary>
    /// This stub's version has no members; CefSharp's IBeforeDownloadCallback has Continue, which a
    /// handler calls to save the file.
    /// </summary>
    public interface IBeforeDownloadCallback { }

    public interface IDownloadItemCallback : IDisposable { }

    public interface IFrame
    {
        bool IsMain { get; }
    }

    public interface IDownloadHandler
    {
        bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod);
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
        public string OriginalUrl { get; set; }
        public bool IsInProgress { get; set; }
        public bool IsComplete { get; set; }
        public int PercentComplete { get; set; }
    }

    /// <summary>
    /// This stub's version carries no properties; CefSharp's has IsLoading, CanGoBack and
    /// CanGoForward. Its event fires when loading starts and again when it ends, whereas Fetch
    /// raises it only once, after the page text is set.
    /// </summary>
    public class LoadingStateChangedEventArgs : EventArgs { }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address) { Address = address; }
        public string Address { get; private set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame) { Frame = frame; }
        public IFrame Frame { get; private set; }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private class MainFrame : IFrame
        {
            public bool IsMain { get { return true; } }
        }

        private class Callback : IBeforeDownloadCallback { }

        private readonly TextBox page = new TextBox();
        private readonly List<string> history = new List<string>();
        private int current = -1;

        public ChromiumWebBrowser()
        {
            page.Multiline = true;
            page.ReadOnly = true;
            page.ScrollBars = ScrollBars.Both;
            page.Dock = DockStyle.Fill;
            Controls.Add(page);
        }

        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public void Load(string url)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(url);
            current = history.Count - 1;
            Navigate(url);
        }

        public void Back()
        {
            if (current > 0) Navigate(history[--current]);
        }

        public void Forward()
        {
            if (current < history.Count - 1) Navigate(history[++current]);
        }

        private void Navigate(string url)
        {
            Task.Run(() => Fetch(url));
        }

        private void OnUiThread(Action action)
        {
            if (IsHandleCreated) Invoke(action); else action();
        }

        private void Fetch(string url)
        {
            string text;
            try
            {
                using (WebClient client = new WebClient())
                using (Stream stream = client.OpenRead(url))
                {
                    string type = client.ResponseHeaders[HttpResponseHeader.ContentType] ?? "";
                    string disposition = client.ResponseHeaders["Content-Disposition"] ?? "";
                    if (!type.StartsWith("text/html", StringComparison.OrdinalIgnoreCase) || disposition.StartsWith("attachment", StringComparison.OrdinalIgnoreCase))
                    {
                        Download(url, disposition);
                        return;
                    }
                    text = Regex.Replace(new StreamReader(stream).ReadToEnd(), "<[^>]*>", "");
                }
            }
            catch (Exception ex)
            {
                text = ex.Message;
            }
            OnUiThread(() => page.Text = text);
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(url));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs());
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(new MainFrame()));
        }

        private void Download(string url, string disposition)
        {
            // This stub passes null as the browser to CanDownload and OnBeforeDownload, where
            // CefSharp passes the page's IBrowser.
            if (DownloadHandler == null || !DownloadHandler.CanDownload(this, null, url, "GET")) return;
            Match name = Regex.Match(disposition, "filename=\"?([^\";]+)");
            DownloadItem item = new DownloadItem
            {
                SuggestedFileName = name.Success ? name.Groups[1].Value : Path.GetFileName(new Uri(url).LocalPath),
                OriginalUrl = url
            };
            OnUiThread(() => DownloadHandler.OnBeforeDownload(this, null, item, new Callback()));
        }
    }
}
