// Stand-in for AxWMPLib and WMPLib (the Windows Media Player control, a host program that Mono lacks). Only the
// members the program calls: setting URL to an MP4 file ('ftyp' at byte 4) shows its name and plays, any other
// file raises MediaError, "" stops; a mouse press or double click raises the player's own events.
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3
    }

    public interface IWMPControls
    {
        void play();
        void pause();
    }
}

namespace AxWMPLib
{
    public class _WMPOCXEvents_MouseDownEvent
    {
        public short nButton;

        public _WMPOCXEvents_MouseDownEvent(short nButton)
        {
            this.nButton = nButton;
        }
    }

    public class _WMPOCXEvents_DoubleClickEvent { }

    public class _WMPOCXEvents_MediaErrorEvent { }

    public delegate void _WMPOCXEvents_MouseDownEventHandler(object sender, _WMPOCXEvents_MouseDownEvent e);
    public delegate void _WMPOCXEvents_DoubleClickEventHandler(object sender, _WMPOCXEvents_DoubleClickEvent e);
    public delegate void _WMPOCXEvents_MediaErrorEventHandler(object sender, _WMPOCXEvents_MediaErrorEvent e);

    public class AxWindowsMediaPlayer : Control, ISupportInitialize, WMPLib.IWMPControls
    {
        private readonly Label label = new Label();
        private string url = "";

        public AxWindowsMediaPlayer()
        {
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            label.MouseDown += (s, e) => OnMouseDown(e);
            label.DoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(label);
        }

        public event _WMPOCXEvents_MouseDownEventHandler MouseDownEvent;
        public event _WMPOCXEvents_DoubleClickEventHandler DoubleClickEvent;
        public event _WMPOCXEvents_MediaErrorEventHandler MediaError;

        public WMPLib.WMPPlayState playState { get; private set; }

        public WMPLib.IWMPControls Ctlcontrols { get { return this; } }

        public string URL
        {
            get { return url; }
            set
            {
                url = value ?? "";
                label.Text = "";
                playState = WMPLib.WMPPlayState.wmppsStopped;
                if (url == "") return;
                if (!IsMp4(url))
                {
                    MediaError?.Invoke(this, new _WMPOCXEvents_MediaErrorEvent());
                    return;
                }
                label.Text = Path.GetFileName(url);
                playState = WMPLib.WMPPlayState.wmppsPlaying;
            }
        }

        /// <summary>
        /// Only an MP4 header is accepted here; the real player also plays other formats, such as
        /// WMV or MP3, without raising MediaError.
        /// </summary>
        private static bool IsMp4(string path)
        {
            try
            {
                byte[] head = new byte[8];
                using (FileStream stream = File.OpenRead(path))
                {
                    return stream.Read(head, 0, 8) == 8 && Encoding.ASCII.GetString(head, 4, 4) == "ftyp";
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// play() in this stub only turns paused into playing and does nothing from the stopped
        /// state, whereas the real player's play starts the current media again.
        /// </summary>
        public void play()
        {
            if (playState == WMPLib.WMPPlayState.wmppsPaused) playState = WMPLib.WMPPlayState.wmppsPlaying;
        }

        public void pause()
        {
            if (playState == WMPLib.WMPPlayState.wmppsPlaying) playState = WMPLib.WMPPlayState.wmppsPaused;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            MouseDownEvent?.Invoke(this, new _WMPOCXEvents_MouseDownEvent((short)(e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Right ? 2 : 4)));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            DoubleClickEvent?.Invoke(this, new _WMPOCXEvents_DoubleClickEvent());
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
