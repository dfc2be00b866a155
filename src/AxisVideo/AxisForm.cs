/*
 * Hosts an Axis Media Control ActiveX viewer in a form that shows a camera stream, records it to
 * rolling files in the log folder, and replays those files with a clickable timeline strip. A
 * one-second UI timer drives the work. Each tick samples the frame rate, repaints the timeline
 * when flagged, jumps to a clicked file, steps through archive files, and starts, rolls over or
 * stops recording. The control's status-change event sets the Playing, Recording and PlayingFile
 * flags that the tick reads, while the mouse and resize handlers only set flags or positions for
 * the tick to act on. The guard lock covers the fps, media type, record start position and motion
 * deadline shared with outside callers, and fileInfoList serves as its own lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AxAXISMEDIACONTROLLib;
using AXISMEDIACONTROLLib;
using System.Threading;
using System.IO;
using System.Drawing.Drawing2D;
using Common;

namespace AxisVideo
{
    public class AxisForm : Form
    {
        /// <summary>
        /// Each tick it is given the control's FramesDrawn count, and its result, rounded, becomes
        /// fps.
        /// </summary>
        Common.FramePerSecond frame = new Common.FramePerSecond();
        string id = "";
        /// <summary>
        /// Protects lastErrorMsg, which the error event writes and the tick clears, so only a
        /// change of error text and the first Playing after an error get logged.
        /// </summary>
        object lastErrorGuard = new object();
        object guard = new object();
        private AxAxisMediaControl Amc;
        string lastErrorMsg = "";
        MainForm main;
        AxisControl controlPanel;

        System.Windows.Forms.ToolTip toolTip1;
        string tooltipMsg;

        /// <summary>
        /// These four are written only by amc_OnStatusChange from the control's status bits;
        /// PlayingFile is true when playback has started and the media reports a positive duration.
        /// </summary>
        public bool PlayingFile;
        public bool PlayingStarted;
        public bool Recording;
        public bool Playing;
        bool Opening;
        bool Paused;
        /// <summary>
        /// Terminated is set by Dispose and makes the control calls below it skip;
        /// TerminatedComplete is set by the last tick, or directly by Dispose, and makes any later
        /// tick return at once.
        /// </summary>
        bool Terminated;
        bool TerminatedComplete;

        /// <summary>
        /// Stream position captured when the recording bit turns on; the tick compares it plus
        /// main.DurationMs with the current position to roll over to a new file.
        /// </summary>
        ulong startRecordPositionMs;
        int fps;
        MediaType media;

        Bitmap bm;
        string recordFileName;
        int durationMs;
        /// <summary>
        /// Archive files sorted by creation time, which the binary search in gotoMouseClickFile
        /// depends on; archiveSpan runs from the first creation to the later of the last write or
        /// now, and is zero when the list is empty.
        /// </summary>
        List<FileInfo> fileInfoList = new List<FileInfo>();
        TimeSpan archiveSpan = TimeSpan.Zero;
        /// <summary>
        /// X of the last red archive marker, painted over in gray on the next tick before the new
        /// marker is drawn.
        /// </summary>
        int archivePosX;
        /// <summary>
        /// The two previous recordings; after a rollover the older one may be deleted when no
        /// motion signal covers its creation time.
        /// </summary>
        string prevRecordFileName = "";
        string prevPrevRecordFileName = "";
        /// <summary>
        /// Starts at -1 so the tick's first increment selects index 0.
        /// </summary>
        int currentFileIndex = -1;
        bool amcRecording;
        bool amcPlaying;
        DateTime motionEnd = DateTime.Now;
        System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Requests raised by event handlers and carried out on the next timer tick, which also
        /// clears them.
        /// </summary>
        bool doPaintProgressBar;
        bool doGotoMouseClickFile;
        int mouseClickX;

        System.Drawing.Graphics grTimeLine;
        System.Windows.Forms.PictureBox pbTimeLine;

        public AxisForm(MainForm Main, AxisControl ControlPanel, string Id)
        {
            InitializeComponent();

            id = Id;
            main = Main;
            Owner = Main;
            controlPanel = ControlPanel;

            // Настраиваем встраеваемый ActiveX контрол Axis Media Control

            Amc.StretchToFit = true;
            Amc.MaintainAspectRatio = true;
            Amc.ShowStatusBar = true;
            Amc.BackgroundColor = 0;


            Amc.VideoRenderer = (int)MediaControlVideoRenderer.AMC_VideoRenderer_PreferOverlay;
            Amc.EnableAreaZoom = true;
            Amc.EnableOverlays = false;
            Amc.ClientOverlay = (int)MediaControlClientOverlay.AMC_ClientOverlay_TriState;
            Amc.UIMode = "ptz-absolute";

            // An empty user or password leaves the control's own credential unchanged.
            if (main.User != "")
            {
                Amc.MediaUsername = main.User;
            }
            if (main.Pw != "")
            {
                Amc.MediaPassword = main.Pw;
            }

            Amc.EnableContextMenu = true;
            Amc.ToolbarConfiguration = "+play,+ptz,+snapshot,+fullscreen,+settings,-pixcount";
            Amc.Popups = (int)MediaControlPopups.AMC_Popups_SaveSnapshot;
            Amc.Popups |= (int)MediaControlPopups.AMC_Popups_StartPlay;
            Amc.Popups |= (int)MediaControlPopups.AMC_Popups_Settings;

            // Backing bitmap for the timeline: the lower half shows archive coverage, the upper
            // half the position inside the current file.
            bm = new Bitmap(pbTimeLine.Width, pbTimeLine.Height);
        }

        public int Fps
        {
            get
            {
                // Read under guard because the tick writes fps while other callers read it.
                lock (guard)
                {
                    return fps;
                }
            }
        }

        /// <summary>
        /// The media type is stored even after termination, since the tick uses it to choose the
        /// recording format. Resolution and fps are appended as query parameters only when given;
        /// with NeedFps 15 and an empty Resolution only "&amp;fps=15" is added to CompleteURL's
        /// result.
        /// </summary>
        public void SetIp(string Ip, string Resolution, int NeedFps, MediaType Media)
        {
            lock (guard)
            {
                media = Media;
            }
            if (!Terminated)
            {
                Amc.PTZPresetURL = "http://" + Ip + "/axis-cgi/param.cgi?usergroup=anonymous&action=list&group=PTZ.Preset.P0";
                Amc.PTZControlURL = "http://" + Ip + "/axis-cgi/com/ptz.cgi";


                string fpsStr = "";
                if (NeedFps > 0) fpsStr = "&fps=" + NeedFps.ToString();
                string resolStr = "";
                if (Resolution != "") resolStr = "&resolution=" + Resolution;

                Amc.MediaURL = AxisMediaType.CompleteURL(Ip, Media) + resolStr + fpsStr;

            }
        }

        public void ProcessMotionSignal()
        {
            lock (guard)
            {
                // Each motion signal pushes the deadline 40 seconds ahead; a rolled-over file
                // created after this deadline is deleted when confirmation is required.
                motionEnd = DateTime.Now.AddSeconds(40);
            }
        }

        public void PlayLive()
        {
            // Stop, then a 100 ms pause before Play, so playback restarts from a stopped control.
            StopPlay();
            Common.Other.Wait(100);
            amcPlay();
        }

        /// <summary>
        /// Rescans the log folder for prefix-matching record files and sorts them by creation time.
        /// With the first file created at 10:00, the last written at 11:30 and now 12:00,
        /// archiveSpan is two hours. The repaint is requested rather than done here.
        /// </summary>
        private void prepareFileInfo()
        {
            lock (fileInfoList)
            {
                fileInfoList.Clear();
                archiveSpan = TimeSpan.Zero;
                fileInfoList.AddRange(new DirectoryInfo(this.main.LogPath).GetFiles(this.controlPanel.FileNamePrefix + "*" + AxisMediaType.RecordFileExt));
                if (fileInfoList.Count > 0)
                {
                    fileInfoList.Sort((f1, f2) => DateTime.Compare(f1.CreationTime, f2.CreationTime));
                    DateTime fEnd = fileInfoList[fileInfoList.Count - 1].LastWriteTime;
                    if (fEnd < DateTime.Now) fEnd = DateTime.Now;
                    archiveSpan = fEnd - fileInfoList[0].CreationTime;
                }
            }
            doPaintProgressBar = true;
        }

        /// <summary>
        /// Only a width change triggers a new bitmap. Each file's creation-to-last-write interval
        /// is mapped onto x from 0 to Width-1 relative to the first creation; with Width 345, a
        /// two-hour span and a file created 30 minutes after the first, x1 is 344*0.25 = 86.
        /// </summary>
        private void paintProgressBar()
        {
            if (bm.Width != pbTimeLine.Width)
                bm = new Bitmap(bm, pbTimeLine.Width, pbTimeLine.Height);

            grTimeLine = Graphics.FromImage(bm);
            grTimeLine.FillRectangle(Brushes.LightGray, 0, pbTimeLine.Height / 2, pbTimeLine.Width, pbTimeLine.Height / 2);
            // A replaced bitmap is disposed once neither the background nor the image shows it.
            Image oldBackground = pbTimeLine.BackgroundImage;
            pbTimeLine.BackgroundImage = bm;
            // The old background is disposed only when it is neither the new bitmap nor the image
            // still shown in the foreground.
            if (oldBackground != null && oldBackground != bm && oldBackground != pbTimeLine.Image) oldBackground.Dispose();
            pbTimeLine.Refresh();
            if (archiveSpan > TimeSpan.Zero)
            {
                lock (fileInfoList)
                {
                    foreach (FileInfo fi in fileInfoList)
                    {
                        DateTime f1 = fi.CreationTime;
                        int x1 = (int)((pbTimeLine.Width - 1) * (f1 - fileInfoList[0].CreationTime).TotalMilliseconds / archiveSpan.TotalMilliseconds);

                        DateTime f2 = fi.LastWriteTime;
                        // A green bar covers at most 30 minutes from the file's creation, even
                        // when its last write is later.
                        if (f2 - f1 > TimeSpan.FromMinutes(30))
                            f2 = f1.AddMinutes(30);
                        int x2 = (int)((pbTimeLine.Width - 1) * (f2 - fileInfoList[0].CreationTime).TotalMilliseconds / archiveSpan.TotalMilliseconds);

                        // The +1 gives even a zero-length file a one-pixel bar.
                        grTimeLine.FillRectangle(Brushes.Green, x1, pbTimeLine.Height / 2, x2 - x1 + 1, pbTimeLine.Height / 2);
                    }
                }
            }
            grTimeLine.Dispose();
            doPaintProgressBar = false;
        }

        public void StopPlay()
        {
            if (!Terminated) Amc.Stop();
        }

        public void TogglePause()
		{
            if (!Terminated) Amc.TogglePause();
		}

        private void amcPlayFile(string FileName)
        {
            // MediaFile is set before the stop and play, so the restart opens this file.
            Amc.MediaFile = FileName;
            StopPlay();
            Common.Other.Wait(100);
            amcPlay();
        }

        /// <summary>
        /// MPEG-4 media is recorded as MP4 and anything else as AVI. The name is the prefix, an
        /// underscore, an eight-digit date, a dash and a six-digit time, all from the local clock,
        /// plus the record extension.
        /// </summary>
        private void amcStartRecord(MediaType Type)
        {
            int fileFormat;
            if(Type == MediaType.mpeg4)
                fileFormat = (int)MediaControlFileFormat.AMC_FileFormat_MP4;
            else
                fileFormat = (int)MediaControlFileFormat.AMC_FileFormat_AVI;
            DateTime dt = DateTime.Now;
            // Shifts the names down before building the new one, so prevPrevRecordFileName is the
            // recording before the one just finished.
            prevPrevRecordFileName = prevRecordFileName;
            prevRecordFileName = recordFileName;
            recordFileName = main.LogPath + "\\" + controlPanel.FileNamePrefix + "_"
                                            + dt.Year.ToString("0000") + dt.Month.ToString("00") + dt.Day.ToString("00") + "-"
                                            + dt.Hour.ToString("00") + dt.Minute.ToString("00") + dt.Second.ToString("00") + AxisMediaType.RecordFileExt;
            Amc.StartRecordMedia(recordFileName, fileFormat, "");
        }

        private void stopRecordMedia()
        {
            Amc.StopRecordMedia();
        }

        private void amcPlay()
        {
            if (!Terminated) Amc.Play();
        }

        private void amc_OnError(object sender, _IAxisMediaControlEvents_OnErrorEvent e)
        {
            // The code is shown as eight hex digits; a message equal to the last one is not logged
            // again, so a repeating error is written once.
            string errorMsg = e.theErrorInfo + " (" + e.theErrorCode.ToString("X8") + ")";
            lock (lastErrorGuard)
            {
                if (errorMsg != lastErrorMsg)
                {
                    main.WriteMessage(id + "_" + errorMsg);
                }
                lastErrorMsg = errorMsg;
            }
        }

        private void amc_OnNewVideoSize(object sender, _IAxisMediaControlEvents_OnNewVideoSizeEvent e)
        {
        }

        /// <summary>
        /// Decodes the status bitmask. The record start position is taken only on the rising edge
        /// of the recording bit, which is also how each rollover's new file gets its start.
        /// </summary>
        private void amc_OnStatusChange(object sender, _IAxisMediaControlEvents_OnStatusChangeEvent e)
        {
            int oldStatus = e.theOldStatus;
            int newStatus = e.theNewStatus;
            bool isPaused = (newStatus & (int)MediaControlStatus.AMC_Status_Paused) > 0;
            bool isOpening = (newStatus & (int)MediaControlStatus.AMC_Status_Opening) > 0;
            bool wasRecording = (oldStatus & (int)MediaControlStatus.AMC_Status_Recording) > 0;
            this.amcPlaying = ((newStatus & (int)MediaControlStatus.AMC_Status_Playing) > 0);
            this.amcRecording = (newStatus & (int)MediaControlStatus.AMC_Status_Recording) > 0;

            Recording = amcRecording && !isOpening;

            if (amcRecording && !wasRecording)
            {
                lock (guard)
                {
                    startRecordPositionMs = Amc.CurrentPosition64;
                }
            }


            Opening = isOpening;
            Paused = isPaused;
            PlayingStarted = amcPlaying && !Opening;
            Playing = amcPlaying && !Opening && PlayingStarted;
            // Duration is read only while playing and not recording; a zero or failed read leaves
            // PlayingFile false, which the tick takes as a cue to open the next archive file.
            if (PlayingStarted && !amcRecording)
            {
                try
                {
                    durationMs = (int)Amc.Duration64;
                }
                catch
                {
                    durationMs = 0;
                }
            }
            else
            {
                durationMs = 0;
            }

            PlayingFile = PlayingStarted && durationMs > 0;

        }

        private void AxisForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Hide();
            // A user close only hides the form and is cancelled; other close reasons proceed after
            // hiding.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Disposal on the UI thread waits for the timer to finish. Terminated tells the tick to stop
        /// rescheduling itself, and the loop pumps messages until the next tick sets TerminatedComplete.
        /// If the timer is already stopped, no tick will come and the wait is skipped entirely; so it
        /// is when the finalizer calls Dispose(false), as no tick runs on its thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Terminated = true;
            TerminatedComplete = !disposing || !timer1.Enabled;
            while (!TerminatedComplete)
            {
                Application.DoEvents();
            }

            bm.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps the clicked x to a time across archiveSpan and finds the first file created at or
        /// after it. With files created at 10:00, 10:30 and 11:00 and a click at 10:40,
        /// BinarySearch returns ~2, index becomes 2, and currentFileIndex 1. The stop then lets the
        /// next tick, once PlayingFile drops, increment to 2 and play that file.
        /// </summary>
        void gotoMouseClickFile()
        {
            lock (fileInfoList)
            {
                if (fileInfoList.Count > 0)
                {
                    DateTime clickedTime = fileInfoList[0].CreationTime.AddSeconds(archiveSpan.TotalSeconds * mouseClickX / pbTimeLine.Width);

                    int index = fileInfoList.ConvertAll(f => f.CreationTime).BinarySearch(clickedTime); // must be then List sorted by time
                    if (index < 0) index = ~index;
                    if (index < 0) index = 0;
                    if (index > fileInfoList.Count - 1) index = fileInfoList.Count - 1;
                    currentFileIndex = index - 1;
                    StopPlay();
                }
            }
            doGotoMouseClickFile = false;
        }

        private void pbTimeLine_MouseClick(object sender, MouseEventArgs e)
        {
            // The lower half picks an archive file through the tick; the upper half seeks inside
            // the current file, so with durationMs 60000 and x 172 of 344 the position becomes
            // 30000 ms.
            if (e.Y > pbTimeLine.Height / 2)
            {
                mouseClickX = e.X;
                doGotoMouseClickFile = true;
            }
            else
            {
                if (!Terminated) Amc.CurrentPosition64 = (ulong)(durationMs * e.X / pbTimeLine.Width);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (TerminatedComplete) return;
            // The timer stops itself here and restarts at the end, so a tick with its 100 ms waits
            // never overlaps the next one.
            timer1.Stop();
            int newfps = (int)Math.Round(frame.Fps(Amc.FramesDrawn));
            lock (guard)
            {
                fps = newfps;
            }

            if (doPaintProgressBar) paintProgressBar();

            if (doGotoMouseClickFile) gotoMouseClickFile();

            // After an error, the first tick that sees Playing logs the recovery once and clears
            // the stored error.
            if (Playing)
            {
                lock (lastErrorGuard)
                {
                    if (lastErrorMsg != "")
                    {
                        main.WriteMessage(id + "_Playing");
                        lastErrorMsg = "";
                    }
                }
            }

            pbTimeLine.Visible = controlPanel.NeedPlayFile;
            // In archive mode a tick without file playback moves to the next file, wrapping from
            // the last back to 0; an empty list is rescanned first.
            if (controlPanel.NeedPlayFile && !PlayingFile)
            {
                lock (fileInfoList)
                {
                    if (fileInfoList.Count > 0)
                    {
                        currentFileIndex++;
                        if (currentFileIndex >= fileInfoList.Count)
                            currentFileIndex = 0;
                    }
                    else
                    {
                        prepareFileInfo();
                        currentFileIndex = 0;
                    }
                    if (currentFileIndex >= 0 && currentFileIndex < fileInfoList.Count)
                        amcPlayFile(fileInfoList[currentFileIndex].FullName);
                }
            }

            // Leaving archive mode drops the list, so the next entry rescans the folder.
            if (!controlPanel.NeedPlayFile)
            {
                lock (fileInfoList)
                {
                    fileInfoList.Clear();
                    archiveSpan = TimeSpan.Zero;
                }
            }

            // запись в файл
            ulong curPos = 0;
            if (!Terminated)
                curPos = Amc.CurrentPosition64;
            MediaType m;
            lock (guard)
            {
                m = media;
            }
            if (!Terminated)
            {
                if (Recording)
                {
                    // Recording stops once the panel no longer wants it; otherwise the file rolls
                    // over after main.DurationMs of stream position.
                    if (!controlPanel.NeedRecord)
                    {
                        stopRecordMedia();
                    }
                    else
                    {
                        lock (guard)
                        {
                            if (curPos > startRecordPositionMs + main.DurationMs)
                            {
                                stopRecordMedia();
                                Common.Other.Wait(100);
                                amcStartRecord(m);
                                // After a rollover, the recording before the one just closed is
                                // deleted when confirmation is needed and the motion deadline came
                                // before its creation.
                                if (main.NeedTcpConfirmation && File.Exists(prevPrevRecordFileName))
                                {
                                    DateTime motionEndLocal;
                                    lock (guard)
                                    {
                                        motionEndLocal = motionEnd;
                                    }
                                    if (motionEndLocal < new FileInfo(prevPrevRecordFileName).CreationTime)
                                    {
                                        try
                                        {
                                            File.Delete(prevPrevRecordFileName);
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.Txt.AddBugToFile(main.LogPath, "AxisVideoForm616", ex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A new recording starts only once the stream is actually Playing.
                    if (controlPanel.NeedRecord && Playing)
                    {
                        amcStartRecord(m);
                    }
                }
            }
            // конец - запись в файл

            if (PlayingFile)
            {
                lock (fileInfoList)
                {
                    if(currentFileIndex >= 0 && currentFileIndex < fileInfoList.Count) {
                        string nameForTitle = fileInfoList[currentFileIndex].Name;
                        // The title keeps the file name up to its last underscore, so
                        // "prefix_stamp.ext" shows as "prefix", followed by seconds played of
                        // total.
                        int pos = nameForTitle.LastIndexOf("_");
                        if (pos > 0) nameForTitle = nameForTitle.Substring(0, pos);
                        this.Text = (nameForTitle + " (" + (curPos / 1000).ToString() + "/" + (durationMs / 1000).ToString() + "sec)");
                        bm = new Bitmap(bm, pbTimeLine.Width, pbTimeLine.Height);
                        grTimeLine = Graphics.FromImage(bm);
                        // Paints over the previous marker in gray before drawing the red one at
                        // the new place.
                        grTimeLine.DrawLine(Pens.Gray, archivePosX, pbTimeLine.Height / 2, archivePosX, pbTimeLine.Height - 1);
                        {
                            // The archive marker sits at the file's creation time plus the current
                            // position, mapped the same way as paintProgressBar's bars.
                            DateTime newPos = fileInfoList[currentFileIndex].CreationTime.AddMilliseconds(curPos);
                            archivePosX = (int)((pbTimeLine.Width - 1) * (newPos - fileInfoList[0].CreationTime).TotalMilliseconds / archiveSpan.TotalMilliseconds);
                            grTimeLine.DrawLine(Pens.Red, archivePosX, pbTimeLine.Height / 2, archivePosX, pbTimeLine.Height - 1);
                        }
                        int h2 = pbTimeLine.Height / 2;
                        // PlayingFile guarantees durationMs above zero here; with Width 344,
                        // curPos 30000 and durationMs 60000, piX is 172.
                        int piX = pbTimeLine.Width * (int)curPos / durationMs;
                        grTimeLine.FillRectangle(Brushes.Gray, 0, 1, piX + 1, h2 - 2);
                        grTimeLine.DrawLine(Pens.Red, piX + 1, 1, piX + 1, h2 - 2);
                        grTimeLine.FillRectangle(Brushes.LightGray, piX + 2, 1, pbTimeLine.Width - piX, h2 - 2);
                        grTimeLine.Dispose();
                        Image oldImage = pbTimeLine.Image;
                        pbTimeLine.Image = bm;
                        // The old image is disposed unless it is also the background.
                        if (oldImage != null && oldImage != pbTimeLine.BackgroundImage) oldImage.Dispose();
                        pbTimeLine.Refresh();
                    }
                }
            }

            // The tick that sees Terminated reports completion to the waiting Dispose and leaves
            // the timer stopped.
            if (Terminated)
            {
                TerminatedComplete = true;
                return;
            }
            timer1.Start();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisForm));
            Amc = new AxAXISMEDIACONTROLLib.AxAxisMediaControl();
            this.pbTimeLine = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(Amc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTimeLine)).BeginInit();
            this.SuspendLayout();
            // 
            // Amc
            // 
            Amc.Dock = System.Windows.Forms.DockStyle.Fill;
            Amc.Enabled = true;
            Amc.Location = new System.Drawing.Point(0, 0);
            Amc.Name = "Amc";
            Amc.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("Amc.OcxState")));
            Amc.Size = new System.Drawing.Size(344, 163);
            Amc.TabIndex = 0;
            Amc.TabStop = false;
            Amc.OnError += new AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnErrorEventHandler(this.amc_OnError);
            Amc.OnStatusChange += new AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnStatusChangeEventHandler(this.amc_OnStatusChange);
            Amc.OnNewVideoSize += new AxAXISMEDIACONTROLLib._IAxisMediaControlEvents_OnNewVideoSizeEventHandler(this.amc_OnNewVideoSize);
            // 
            // pbTimeLine
            // 
            this.pbTimeLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbTimeLine.Location = new System.Drawing.Point(0, 141);
            this.pbTimeLine.Name = "pbTimeLine";
            this.pbTimeLine.Size = new System.Drawing.Size(344, 22);
            this.pbTimeLine.TabIndex = 2;
            this.pbTimeLine.TabStop = false;
            this.pbTimeLine.Visible = false;
            this.pbTimeLine.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbTimeLine_MouseClick);
            this.pbTimeLine.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbTimeLine_MouseMove);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 500;
            this.toolTip1.UseAnimation = false;
            this.toolTip1.UseFading = false;
            // 
            // AxisForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(344, 163);
            this.Controls.Add(this.pbTimeLine);
            this.Controls.Add(Amc);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AxisForm";
            this.Text = "AxisForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AxisForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AxisForm_FormClosed);
            this.VisibleChanged += new System.EventHandler(this.AxisForm_VisibleChanged);
            this.Resize += new System.EventHandler(this.AxisForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(Amc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTimeLine)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        private void AxisForm_VisibleChanged(object sender, EventArgs e)
        {
            controlPanel.OnAmcFormVisibleChanged();
        }

        private void AxisForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the form instead and resets it to normal; any resize requests a
            // repaint, since the strip width may have changed.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
                Hide();
            }

            doPaintProgressBar = true;
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The tooltip shows seconds into the file over the upper half and the archive date and
        /// time over the lower half; it is re-shown only when the text changes, and h2 stays 0 over
        /// the upper half.
        /// </summary>
        private void pbTimeLine_MouseMove(object sender, MouseEventArgs e)
        {
            string msg = "";
            int h2 = 0;
            if (e.Y < pbTimeLine.Height / 2)
            {
                msg = (durationMs * e.X / pbTimeLine.Width / 1000).ToString() + "sec";
            }
            else
            {
                lock (fileInfoList)
                {
                    if (fileInfoList.Count > 0)
                    {
                        DateTime df = fileInfoList[0].CreationTime;
                        df = df.AddSeconds(archiveSpan.TotalSeconds * e.X / pbTimeLine.Width);
                        msg = df.ToString();
                    }
                    h2 = pbTimeLine.Height / 2;
                }
            }
            if (tooltipMsg != msg)
            {
                toolTip1.Show(msg, pbTimeLine, e.X + 2, h2 - 3 * this.Font.Height / 2);
            }
            tooltipMsg = msg;
        }

        private void AxisForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
    }
}
