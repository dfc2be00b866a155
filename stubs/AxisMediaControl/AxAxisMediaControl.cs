// Stand-in for the Axis Media Control ActiveX (namespaces AxAXISMEDIACONTROLLib and
// AXISMEDIACONTROLLib), a video renderer and camera client that can't be had here (see README.md).
// It decodes no video: Play() connects to the camera named in MediaURL and counts frames at the
// rate the URL asks for; while recording, each frame appends a line with its position in ms, counted
// from the StartRecordMedia call, to the record file; a file set in MediaFile plays for the length its
// last line gives. It paints the source and the position as text.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using AXISMEDIACONTROLLib;

namespace AXISMEDIACONTROLLib
{
    public enum MediaControlStatus
    {
        AMC_Status_Opening = 1,
        AMC_Status_Playing = 2,
        AMC_Status_Paused = 4,
        AMC_Status_Recording = 8
    }

    public enum MediaControlVideoRenderer { AMC_VideoRenderer_PreferOverlay }

    public enum MediaControlClientOverlay { AMC_ClientOverlay_TriState }

    public enum MediaControlPopups
    {
        AMC_Popups_SaveSnapshot = 1,
        AMC_Popups_StartPlay = 2,
        AMC_Popups_Settings = 4
    }

    public enum MediaControlFileFormat { AMC_FileFormat_AVI, AMC_FileFormat_MP4 }
}

namespace AxAXISMEDIACONTROLLib
{
    public class _IAxisMediaControlEvents_OnErrorEvent
    {
        public int theErrorCode;
        public string theErrorInfo;

        public _IAxisMediaControlEvents_OnErrorEvent(int code, string info)
        {
            theErrorCode = code;
            theErrorInfo = info;
        }
    }

    public class _IAxisMediaControlEvents_OnStatusChangeEvent
    {
        public int theOldStatus;
        public int theNewStatus;

        public _IAxisMediaControlEvents_OnStatusChangeEvent(int oldStatus, int newStatus)
        {
            theOldStatus = oldStatus;
            theNewStatus = newStatus;
        }
    }

    public class _IAxisMediaControlEvents_OnNewVideoSizeEvent
    {
    }

    public delegate void _IAxisMediaControlEvents_OnErrorEventHandler(object sender, _IAxisMediaControlEvents_OnErrorEvent e);
    public delegate void _IAxisMediaControlEvents_OnStatusChangeEventHandler(object sender, _IAxisMediaControlEvents_OnStatusChangeEvent e);
    public delegate void _IAxisMediaControlEvents_OnNewVideoSizeEventHandler(object sender, _IAxisMediaControlEvents_OnNewVideoSizeEvent e);

    public class AxAxisMediaControl : Control, ISupportInitialize
    {
        const int Opening = (int)MediaControlStatus.AMC_Status_Opening;
        const int Playing = (int)MediaControlStatus.AMC_Status_Playing;
        const int Paused = (int)MediaControlStatus.AMC_Status_Paused;
        const int Recording = (int)MediaControlStatus.AMC_Status_Recording;
        const int DefaultFps = 30;

        public event _IAxisMediaControlEvents_OnErrorEventHandler OnError;
        public event _IAxisMediaControlEvents_OnStatusChangeEventHandler OnStatusChange;
#pragma warning disable 67 // a stand-in has no video size to report
        public event _IAxisMediaControlEvents_OnNewVideoSizeEventHandler OnNewVideoSize;
#pragma warning restore 67

        // Settings of the real control's look and toolbar; the stand-in keeps them only.
        public AxHost.State OcxState { get; set; }
        public bool StretchToFit { get; set; }
        public bool MaintainAspectRatio { get; set; }
        public bool ShowStatusBar { get; set; }
        public int BackgroundColor { get; set; }
        public int VideoRenderer { get; set; }
        public bool EnableAreaZoom { get; set; }
        public bool EnableOverlays { get; set; }
        public int ClientOverlay { get; set; }
        public string UIMode { get; set; }
        public string MediaUsername { get; set; }
        public string MediaPassword { get; set; }
        public bool EnableContextMenu { get; set; }
        public string ToolbarConfiguration { get; set; }
        public int Popups { get; set; }
        public string PTZPresetURL { get; set; }
        public string PTZControlURL { get; set; }

        string mediaURL = "";
        string mediaFile = "";
        bool fromFile;
        string source = "";
        int status;
        int fps;
        int frames;
        int recordFrom;
        ulong duration;
        DateTime started;
        DateTime pausedAt;
        Task<Exception> connecting;
        StreamWriter record;
        readonly Timer clock = new Timer();

        public AxAxisMediaControl()
        {
            clock.Interval = 20;
            clock.Tick += clock_Tick;
        }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, whereas the AxHost wrapper of the real
        /// control uses EndInit to finish initialization and create the ActiveX control.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public string MediaURL
        {
            get { return mediaURL; }
            set { mediaURL = value; fromFile = false; }
        }

        public string MediaFile
        {
            get { return mediaFile; }
            set { mediaFile = value; fromFile = true; }
        }

        public int FramesDrawn { get { return frames; } }

        /// <summary>Live streams have no length: 0. A file: the position of its last frame.</summary>
        public ulong Duration64 { get { return duration; } }

        public ulong CurrentPosition64
        {
            get { return (status & Playing) == 0 ? 0 : (ulong)(now() - started).TotalMilliseconds; }
            set { started = now().AddMilliseconds(-(double)value); }
        }

        DateTime now()
        {
            return (status & Paused) != 0 ? pausedAt : DateTime.Now;
        }

        public void Play()
        {
            Stop();
            clock.Start();
            source = fromFile ? mediaFile : mediaURL;
            fps = DefaultFps;
            duration = 0;
            if (fromFile)
            {
                try
                {
                    string[] lines = File.ReadAllLines(mediaFile);
                    if (lines.Length > 0) duration = ulong.Parse(lines[lines.Length - 1]);
                }
                catch (Exception ex)
                {
                    raiseError(ex);
                    return;
                }
                begin();
                return;
            }
            Uri uri;
            try
            {
                uri = new Uri(mediaURL);
            }
            catch (Exception ex)
            {
                raiseError(ex);
                return;
            }
            foreach (string part in uri.Query.TrimStart('?').Split('&'))
                if (part.StartsWith("fps=")) int.TryParse(part.Substring(4), out fps);
            // Any scheme without a port of its own, axrtsphttp among them, goes to port 80 as http does.
            int port = uri.Port > 0 ? uri.Port : 80;
            connecting = Task.Run(() => connect(uri.Host, port));
        }

        static Exception connect(string host, int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    if (!client.ConnectAsync(host, port).Wait(2000)) return new TimeoutException("connection timed out");
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.GetBaseException();
            }
        }

        void begin()
        {
            frames = 0;
            started = DateTime.Now;
            setStatus(Opening);
            setStatus(Playing);
        }

        public void Stop()
        {
            connecting = null;
            closeRecord();
            setStatus(0);
        }

        public void TogglePause()
        {
            if ((status & Playing) == 0) return;
            if ((status & Paused) == 0)
            {
                pausedAt = DateTime.Now;
                setStatus(status | Paused);
            }
            else
            {
                started += DateTime.Now - pausedAt;
                setStatus(status & ~Paused);
            }
        }

        public void StartRecordMedia(string fileName, int format, string options)
        {
            closeRecord();
            try
            {
                record = new StreamWriter(fileName);
                recordFrom = frames;
            }
            catch (Exception ex)
            {
                raiseError(ex);
                return;
            }
            setStatus(status | Recording);
        }

        public void StopRecordMedia()
        {
            closeRecord();
            setStatus(status & ~Recording);
        }

        void closeRecord()
        {
            if (record != null) record.Close();
            record = null;
        }

        void setStatus(int newStatus)
        {
            int oldStatus = status;
            status = newStatus;
            if (oldStatus != newStatus && OnStatusChange != null)
                OnStatusChange(this, new _IAxisMediaControlEvents_OnStatusChangeEvent(oldStatus, newStatus));
        }

        void raiseError(Exception ex)
        {
            SocketException socketError = ex as SocketException;
            int code = socketError != null ? socketError.ErrorCode : ex.HResult;
            if (OnError != null) OnError(this, new _IAxisMediaControlEvents_OnErrorEvent(code, ex.Message));
        }

        /// <summary>
        /// Runs on the UI thread: finishes a connection attempt, counts frames, writes them into
        /// the record file and ends a file at its length.
        /// </summary>
        void clock_Tick(object sender, EventArgs e)
        {
            if (connecting != null && connecting.IsCompleted)
            {
                Exception error = connecting.Result;
                connecting = null;
                if (error != null) raiseError(error);
                else begin();
            }
            if ((status & Playing) == 0 || (status & Paused) != 0) return;
            ulong position = CurrentPosition64;
            int drawn = (int)(position * (ulong)fps / 1000);
            for (; frames < drawn; frames++)
                if (record != null) record.WriteLine(((ulong)(frames + 1 - recordFrom) * 1000 / (ulong)fps).ToString());
            if (record != null) record.Flush();
            if (fromFile && position >= duration) setStatus(0);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Black);
            string text = (status & Playing) == 0 ? "stopped" : source + "\n" + (CurrentPosition64 / 1000) + " s";
            e.Graphics.DrawString(text, Font, Brushes.White, 4, 4);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                clock.Dispose();
                closeRecord();
            }
            base.Dispose(disposing);
        }
    }
}
