/*
 * A per-camera row control holds one camera's address, title, resolution and show, record and
 * play-file toggles, and drives a separate AxisForm viewer window whose bounds and settings it
 * writes to XML. A one-second timer does the periodic work: it colours the check boxes from the
 * viewer's state, starts live playback when showing or recording, reads a product label and a
 * resolution list from the camera over FTP in setup mode, sets the viewer's caption, and applies
 * limits when unlicensed. The tick stops the timer on entry and restarts it at the end, so ticks
 * never overlap, and Dispose relies on this to wait for a last tick. AxisMediaType turns codec
 * names into stream URLs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using Common;

namespace AxisVideo
{
	public class AxisMediaType
	{
		public static string RecordFileExt = ".asf";

		/// <summary>
		/// Opens the SDK key under the current user, creating it if absent, and returns its
		/// recording_dir value; a failure to open or read gives an empty string.
		/// </summary>
		public static string GetAxisRecordDir()
		{
			Microsoft.Win32.RegistryKey rk;
			try
			{
				rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Axis Communications\AXIS Media Control SDK");
			}
			catch
			{
				return "";
			}

			string axisRecordDir;
			try
			{
				axisRecordDir = (string)rk.GetValue("recording_dir", "");
			}
			catch
			{
				return "";
			}

			rk.Close();

			return axisRecordDir;
		}

		/// <summary>
		/// Matching is case-sensitive, so anything other than exactly "h264" or "mpeg4", null
		/// included, selects MJPEG.
		/// </summary>
		public static MediaType stringToMediaType(string Media)
		{
			switch (Media)
			{
				case "h264":
					return MediaType.h264;
				case "mpeg4":
					return MediaType.mpeg4;
				default:
					return MediaType.mjpeg;
			}
		}

		public static string CompleteURL(string Ip, MediaType mediaType)
		{
			string res = Ip;
			if (!res.EndsWith(@"/")) res += @"/";
			switch (mediaType)
			{
				case MediaType.mpeg4:
					res += @"mpeg4/media.amp?videocodec=mpeg4";
					break;
				case MediaType.h264:
					res += @"axis-media/media.amp?videocodec=h264";
					break;
				default:
					res += @"axis-cgi/mjpg/video.cgi?camera=1";
					break;
			}
			return CompleteProtocol(res, mediaType);
		}

		public static string CompleteProtocol(string MediaUrl, MediaType mediaType)
		{
			string newMedia = MediaUrl;
			// A URL that already has a scheme is kept as given, so no second prefix is added.
			if (MediaUrl.Contains(@"://")) return newMedia;
			switch (mediaType)
			{
				case MediaType.h264:
				case MediaType.mpeg4:
					newMedia = @"axrtsphttp://" + MediaUrl;
					break;
				default:
					newMedia = @"http://" + MediaUrl;
					break;
			}
			return newMedia;
		}
	}

	public class AxisControl : UserControl
	{
		/// <summary>
		/// Terminated is set by Dispose and makes later calls and ticks skip their work;
		/// TerminatedComplete is set by the final tick and ends Dispose's wait loop.
		/// </summary>
		private bool Terminated = false;
		private bool TerminatedComplete = false;
		/// <summary>
		/// Holds the address only while tbDomain holds valid IPv4 text, and is emptied otherwise.
		/// </summary>
		public string Ip = "";

		private WebClient webClient = new WebClient();
		private AxisForm amcForm;
		private MainForm main;
		private DateTime startTime = DateTime.Now;
		private bool lic;
		private int brandRequestTime;
		private Color fontColor;
		private Color activeFontColor = SystemColors.Highlight;

		/// <summary>
		/// main must be assigned before tbDomain.Text is set, because that raises
		/// tbDomain_TextChanged, which reads main. The channel label must also be set before
		/// AxisForm is built, since Id reads it. The height starts collapsed to the title row.
		/// </summary>
		public AxisControl(MainForm Main, int Channel, string Ip, string Title, string Resolution, bool Lic)
		{
			lic = Lic;
			this.InitializeComponent();

			fontColor = cbShow.ForeColor;

			main = Main;
			this.Parent = Main;
 
			lbChannel.Text = Channel.ToString("00");
			cbRecord.Visible = main.EnableRecord;
			cbPlayFile.Visible = main.EnableRecord;

			amcForm = new AxisForm(Main, this, Id);

			// An empty list makes the tick fetch the camera's resolutions.
			cbResolution.Items.Clear();
			cbResolution.Text = Resolution;

			tbDomain.Text = Ip;
			tbTitle.Text = Title;

			lbBrand.Text = "";

			this.Height = tbTitle.Top + tbTitle.Height;
			
			timer1.Start();
		}

		public void ResetCamera()
		{
			if (!Terminated) amcForm.SetIp(Ip, cbResolution.Text.Trim(), main.Fps, main.Media);
			Common.Other.Wait0();
		}

		public void ProcessMotionSignal(string msg)
		{
		    if (Terminated) return;
		    Common.Txt.AddNowToFile(main.LogPath, Id + @" (" + msg + @") ");
		    amcForm.ProcessMotionSignal();
		}

		/// <summary>
		/// Empty text and unchecked boxes remove their attribute instead of writing an empty or
		/// false value; the viewer's position and size are written every time.
		/// </summary>
		public void SaveXmlAttributes(XmlElement camera)
		{
			if (Terminated) return;
			if (Ip == "") camera.RemoveAttribute(@"ip");
			else camera.SetAttribute(@"ip", Ip);
			if (tbTitle.Text == "") camera.RemoveAttribute(@"title");
			else camera.SetAttribute(@"title", tbTitle.Text);
			if (cbResolution.Text == "") camera.RemoveAttribute(@"resolution");
			else camera.SetAttribute(@"resolution", cbResolution.Text);
			if (cbRecord.Checked) camera.SetAttribute(@"record", cbRecord.Checked.ToString());
			else camera.RemoveAttribute(@"record");
			if (cbShow.Checked) camera.SetAttribute(@"show", cbShow.Checked.ToString());
			else camera.RemoveAttribute(@"show");
			camera.SetAttribute(@"left", amcForm.Left.ToString());
			camera.SetAttribute(@"top", amcForm.Top.ToString());
			camera.SetAttribute(@"width", amcForm.Width.ToString());
			camera.SetAttribute(@"height", amcForm.Height.ToString());
		}

		public void SetRecordShow(bool Record, bool Show)
		{
		    cbRecord.Checked = Record;
		    cbShow.Checked = Show;
		}

		/// <summary>
		/// If the restored bounds leave the window not visible, it is moved to the screen origin
		/// with its size kept.
		/// </summary>
		public void SetAmcPosition(int Left, int Top, int Width, int Height)
		{
			amcForm.Left = Left;
			amcForm.Top = Top;
			amcForm.Width = Width;
			amcForm.Height = Height;
			if (!Common.Other.WindowVisible(amcForm))
			{
				amcForm.Left = 0;
				amcForm.Top = 0;
			}
		}

		public void Stop()
		{
			if (!Terminated) amcForm.StopPlay();
		}

		public bool NeedPlayFile { get { return cbPlayFile.Checked; } }
		public bool NeedRecord { get { return (cbRecord.Checked && main.EnableRecord); } }
		private string Id { get { return lbChannel.Text; } }
		/// <summary>
		/// More than two characters are required, so the placeholders "" and "?" set during a
		/// lookup don't count as a found camera.
		/// </summary>
		private bool cameraExists { get { return lbBrand.Text.Length > 2; } }
		public string FileNamePrefix { get { return Id + @"_" + Ip; } }

		public void OnAmcFormVisibleChanged() 
		{
			cbShow.Checked = amcForm.Visible;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			if (TerminatedComplete) return;
			// Stopping first keeps the timer from re-entering this handler while it blocks on the
			// synchronous download below or while Dispose pumps messages.
			timer1.Stop();

			cbPlayFile.ForeColor = amcForm.PlayingFile ? activeFontColor : fontColor;
			cbRecord.ForeColor = amcForm.Recording ? activeFontColor : fontColor;
			cbShow.ForeColor = amcForm.Playing ? activeFontColor : fontColor;
			
			if (!Terminated && (cbShow.Checked || cbRecord.Checked))
			{
				if (!cbPlayFile.Checked && !amcForm.PlayingStarted)
				{
					amcForm.SetIp(Ip, cbResolution.Text, main.Fps, main.Media);
					amcForm.PlayLive();
				}
			}

			// Name and password are escaped so characters such as '@' or ':' don't break the URI.
			string baseFtp = @"ftp://" + Uri.EscapeDataString(main.User) + @":" + Uri.EscapeDataString(main.Pw) + @"@" + Ip + @"/";

			// Ticks are one second apart, so this counts seconds spent busy. After 20, the client
			// is replaced, which also drops the handler attached to the old one.
			if (webClient.IsBusy) brandRequestTime++;
			if (brandRequestTime > 20) // 20 seconds
			{
				webClient.Dispose();
				webClient = new WebClient();
				brandRequestTime = 0;
			}

			// get brand
			if (!cameraExists && !webClient.IsBusy && main.Pw != "" && main.SetupMode)
			{
				lbBrand.Text = @"";
				try
				{
					lbBrand.Text = @"?";
					// The handler is detached first, so each client keeps only one.
					webClient.DownloadStringCompleted -= onDownloadBrand;
					webClient.DownloadStringCompleted += onDownloadBrand;
					webClient.DownloadStringAsync(new Uri(baseFtp + @"etc/sysconfig/brand.conf"));
				}
				catch (Exception exception)
				{
					if (Txt.Debug) Txt.AddBugToFile(main.LogPath, @"AxisControl161", exception);
				}
			}

			// Runs once per address, after the brand is known; tbDomain_TextChanged clears both so
			// the lookup runs again.
			if (!Terminated && cameraExists && cbResolution.Items.Count == 0)
			{
				string Resolution = @"";
				string FileContent = @"";
				int quoteIndex = 0;
				if (main.Pw != "" && main.SetupMode)
				{
					try
					{
						using (WebClient client = new WebClient())
							FileContent = client.DownloadString(baseFtp + @"usr/etc/param/par_image_appearance.conf");
					}
					catch (Exception exception)
					{
						if (Txt.Debug) Txt.AddBugToFile(main.LogPath, @"AxisControl182", exception);
					}
				}
 
				// Takes the text from "enum:" after "Resolution" up to the next quote, so
				// "enum:640x480,320x240\"" yields "640x480,320x240". If a marker is missing,
				// Resolution stays empty and its single empty entry is dropped below.
				int enumIndex = FileContent.IndexOf(@"Resolution");
				if (enumIndex > 0) enumIndex = FileContent.IndexOf(@"enum:", enumIndex);
				if (enumIndex > 0) quoteIndex = FileContent.IndexOf("\"", enumIndex + 1);
				if (quoteIndex > 0) Resolution = FileContent.Substring(enumIndex + 5, quoteIndex - enumIndex - 5);
				
				string[] reses = Resolution.Split(',');
				List<string> allowedRes = new List<string>();
				foreach (string iRes in reses)
				{
					// Spaces are removed, then the entry is cut to the digit runs around its last
					// 'x': "4CIF 704x576" becomes "704x576", and "640x480a" becomes "640x480".
					// Without an 'x', only the leading digits stay, so "auto" becomes empty and is
					// skipped.
					string newRes = iRes;
					newRes = newRes.Replace(" ", "");
					int x = newRes.LastIndexOf("x");
					for (int i = x + 1; i < newRes.Length; i++)
					{
						if (!char.IsDigit(newRes[i]))
						{
							newRes = newRes.Remove(i, newRes.Length - i);
							break;
						}
					}
					for (int i = x - 1; i >= 0; i--)
					{
						if (!char.IsDigit(newRes[i]))
						{
							newRes = newRes.Remove(0, i + 1);
							break;
						}
					}
					if (newRes != "" && !allowedRes.Contains(newRes)) allowedRes.Add(newRes);
				}
				if (cbResolution.Items.Count == 0 && allowedRes.Count > 0)
				{
					foreach (string ires in allowedRes) cbResolution.Items.Add(ires);
				}
			}

			// The caption is the title, or "Camera_" plus the address, then the channel and a
			// non-zero frame rate: "Gate 03 12fps", or "Gate 03" at 0.
			if (!Terminated && !amcForm.PlayingFile && amcForm.Visible)
			{
				if (amcForm.PlayingStarted)
				{
					string ttl = @"Camera_" + Ip;
					if (tbTitle.Text != "") ttl = tbTitle.Text;
					int fps = amcForm.Fps;
					string fpsText = fps.ToString();
					if (fpsText == "0")
					{
						fpsText = "";
					}
					else
					{
						fpsText = " " + fpsText + "fps";
					}
					amcForm.Text = ttl + " " + Id + fpsText;
				}
				else
				{
					amcForm.Text = Ip;
				}
			}

			// Expired licence
			if (DateTime.Now > startTime.AddMinutes(70) && !lic)
			{
				// Seventy minutes after start, recording is kept only on channels 00 and 01 and
				// showing only on 00 to 03. Those windows are also hidden if they lie outside the
				// main form's screen.
				if (!Common.Other.WindowWithinScreen(amcForm, Screen.FromControl(main))) cbShow.Checked = false; // only if out of designed rectangle
				if (Id == @"00" || Id == @"01") Common.Other.DoNothing();
				else cbRecord.Checked = false;
				if (Id == @"00" || Id == @"01" || Id == @"02" || Id == @"03") Common.Other.DoNothing();
				else cbShow.Checked = false;
			}

			if (Terminated)
			{
				// The last tick leaves the timer stopped and marks completion for Dispose.
				TerminatedComplete = true;
				return;
			}
			
			timer1.Start();
		}

		/// <summary>
		/// The label is cleared first, so a failed or unmatched reply leaves no camera found and a
		/// later tick asks again. The label takes the first quoted value after "ProdNbr":
		/// ProdNbr="ABC" gives "ABC".
		/// </summary>
		private void onDownloadBrand(object sender, DownloadStringCompletedEventArgs e)
		{
			lbBrand.Text = @"";
			if (e.Error != null) return;
			string FileContent = e.Result;
			int p = FileContent.IndexOf(@"ProdNbr");
			int q = 0;
			if (p > 0) p = FileContent.IndexOf(@"""", p);
			if (p > 0) q = FileContent.IndexOf(@"""", p + 1);
			if (q > 0) lbBrand.Text = FileContent.Substring(p + 1, q - p - 1);
		}

		private void cbShow_CheckedChanged(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(main.LogPath, Id + " Show = " + cbShow.Checked.ToString());
			// Hiding also cancels file playback, and stops the stream only when recording isn't
			// active. Address, title and resolution can be edited only while neither box is
			// checked.
			if (cbShow.Checked)
			{
				amcForm.Show();
			}
			else
			{
				amcForm.Visible = cbPlayFile.Checked = false;
				if (!cbRecord.Checked) this.Stop();
			}
			tbTitle.Enabled = tbDomain.Enabled = cbResolution.Enabled = (!cbRecord.Checked && !cbShow.Checked);
		}

		private void cbResolution_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(main.LogPath, Id + " Resolution = " + cbResolution.Text);
			// The tick that starts playback again passes the current resolution text to SetIp.
			this.Stop();
		}

		/// <summary>
		/// Terminated makes the next tick finish without restarting. If the timer is enabled,
		/// messages are pumped until that tick sets TerminatedComplete. If it is disabled, no tick
		/// will come and waiting is skipped.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Terminated = true;
			TerminatedComplete = !timer1.Enabled;
			while (!TerminatedComplete) Application.DoEvents();
			// The viewer is closed only after the last tick has finished, so no tick touches a
			// closed form.
			amcForm.Close();
			Application.DoEvents();
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		private void lbChannel_Click(object sender, EventArgs e)
		{
			// Toggles between the collapsed height (title row) and the expanded height (resolution
			// row), and tells main which one applies.
			int oldHeight = tbTitle.Top + tbTitle.Height;
			int newHeight = cbResolution.Top + cbResolution.Height;
			if (this.Height != newHeight)
			{
				this.Height = newHeight;
				main.TuneLayout(true);
				return;
			}
			this.Height = oldHeight;
			main.TuneLayout(false);
		}

		private void cbRecord_CheckedChanged(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(main.LogPath, Id + " Record = " + cbRecord.Checked.ToString());

			// With recording disabled the box unchecks itself, which raises this handler once
			// more. Recording and file playback exclude each other.
			if (!main.EnableRecord) cbRecord.Checked = false;
			if (cbRecord.Checked) cbPlayFile.Checked = false;
			if (!cbRecord.Checked && !cbShow.Checked) amcForm.StopPlay();
			tbDomain.Enabled = cbResolution.Enabled = (!cbRecord.Checked && !cbShow.Checked);
		}

		private void cbPlayFile_CheckedChanged(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(main.LogPath, Id + " PlayFile = " + cbPlayFile.Checked.ToString());

			// Checking file playback forces showing on, and recording is cleared below, because
			// the two modes exclude each other.
			if (cbPlayFile.Checked)
				cbShow.Checked = true;
			else
			{
				this.Stop();
				Other.Wait(100);
			}

			if (main.EnableRecord && cbPlayFile.Checked) cbRecord.Checked = false;
		}

		private void lbBrand_Click(object sender, EventArgs e)
		{
			Process.Start(@"http://" + Ip);
		}

		private void tbDomain_TextChanged(object sender, EventArgs e)
		{
			// A valid address is stored without spaces and the viewer is set up for it. In either
			// case playback stops and the brand and resolutions are cleared, so the tick looks
			// them up again.
			if (Txt.ValidateIPv4(tbDomain.Text))
			{
				Ip = tbDomain.Text.Replace(" ", "");
				if (Txt.Debug) Txt.AddNowToFile(main.LogPath, Id + " Ip = " + Ip);
				Other.Wait0();
				this.ResetCamera();
			}
			else
			{
				Ip = "";
			}
			this.Stop();
			lbBrand.Text = "";
			cbResolution.Items.Clear();
		}

		private System.ComponentModel.IContainer components;
		private Label lbChannel;
		private CheckBox cbShow;
		private CheckBox cbRecord;
		private TextBox tbDomain;
		private Timer timer1;
		private Label lbBrand;
		private ComboBox cbResolution;
		private Label lbIp;
		private TextBox tbTitle;
		private CheckBox cbPlayFile;
		private Label lbRes;

		/// <summary>
		/// Each control's handler is attached after its starting Text is set, so the default
		/// address here doesn't raise tbDomain_TextChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbChannel = new Label();
			this.lbBrand = new Label();
			this.cbRecord = new CheckBox();
			this.tbDomain = new TextBox();
			this.timer1 = new Timer(this.components);
			this.cbResolution = new ComboBox();
			this.cbShow = new CheckBox();
			this.lbIp = new Label();
			this.tbTitle = new TextBox();
			this.cbPlayFile = new CheckBox();
			this.lbRes = new Label();
			this.SuspendLayout();
			// 
			// lbChannel
			// 
			this.lbChannel.AutoSize = true;
			this.lbChannel.Cursor = Cursors.Hand;
			this.lbChannel.Location = new Point(0, 4);
			this.lbChannel.Name = "lbChannel";
			this.lbChannel.Size = new Size(20, 13);
			this.lbChannel.TabIndex = 16;
			this.lbChannel.Text = "Ch";
			this.lbChannel.Click += new EventHandler(this.lbChannel_Click);
			// 
			// lbBrand
			// 
			this.lbBrand.AutoSize = true;
			this.lbBrand.Cursor = Cursors.Hand;
			this.lbBrand.Location = new Point(113, 27);
			this.lbBrand.Name = "lbBrand";
			this.lbBrand.Size = new Size(71, 13);
			this.lbBrand.TabIndex = 12;
			this.lbBrand.Text = "CameraBrand";
			this.lbBrand.Click += new EventHandler(this.lbBrand_Click);
			// 
			// cbRecord
			// 
			this.cbRecord.AutoSize = true;
			this.cbRecord.Location = new Point(327, 4);
			this.cbRecord.Name = "cbRecord";
			this.cbRecord.Size = new Size(61, 17);
			this.cbRecord.TabIndex = 11;
			this.cbRecord.Text = "Record";
			this.cbRecord.UseVisualStyleBackColor = true;
			this.cbRecord.CheckedChanged += new EventHandler(this.cbRecord_CheckedChanged);
			// 
			// tbDomain
			// 
			this.tbDomain.Location = new Point(268, 24);
			this.tbDomain.Name = "tbDomain";
			this.tbDomain.Size = new Size(80, 20);
			this.tbDomain.TabIndex = 10;
			this.tbDomain.Text = "192.168.0.101";
			this.tbDomain.TextChanged += new EventHandler(this.tbDomain_TextChanged);
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new EventHandler(this.timer1_Tick);
			// 
			// cbResolution
			// 
			this.cbResolution.Location = new Point(27, 23);
			this.cbResolution.Name = "cbResolution";
			this.cbResolution.Size = new Size(80, 21);
			this.cbResolution.TabIndex = 20;
			this.cbResolution.Text = "resolution";
			this.cbResolution.SelectedIndexChanged += new EventHandler(this.cbResolution_SelectedIndexChanged);
			// 
			// cbShow
			// 
			this.cbShow.AutoSize = true;
			this.cbShow.Location = new Point(268, 4);
			this.cbShow.Name = "cbShow";
			this.cbShow.Size = new Size(53, 17);
			this.cbShow.TabIndex = 21;
			this.cbShow.Text = "Show";
			this.cbShow.UseVisualStyleBackColor = true;
			this.cbShow.CheckedChanged += new EventHandler(this.cbShow_CheckedChanged);
			// 
			// lbIp
			// 
			this.lbIp.AutoSize = true;
			this.lbIp.Location = new Point(244, 27);
			this.lbIp.Name = "lbIp";
			this.lbIp.Size = new Size(17, 13);
			this.lbIp.TabIndex = 22;
			this.lbIp.Text = "IP";
			// 
			// tbTitle
			// 
			this.tbTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this.tbTitle.Location = new Point(27, 2);
			this.tbTitle.Name = "tbTitle";
			this.tbTitle.Size = new Size(234, 20);
			this.tbTitle.TabIndex = 23;
			// 
			// cbPlayFile
			// 
			this.cbPlayFile.AutoSize = true;
			this.cbPlayFile.Location = new Point(394, 4);
			this.cbPlayFile.Name = "cbPlayFile";
			this.cbPlayFile.Size = new Size(62, 17);
			this.cbPlayFile.TabIndex = 24;
			this.cbPlayFile.Text = "PlayFile";
			this.cbPlayFile.UseVisualStyleBackColor = true;
			this.cbPlayFile.CheckedChanged += new EventHandler(this.cbPlayFile_CheckedChanged);
			// 
			// lbRes
			// 
			this.lbRes.AutoSize = true;
			this.lbRes.Location = new Point(0, 27);
			this.lbRes.Name = "lbRes";
			this.lbRes.Size = new Size(26, 13);
			this.lbRes.TabIndex = 25;
			this.lbRes.Text = "Res";
			// 
			// AxisControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lbRes);
			this.Controls.Add(this.cbPlayFile);
			this.Controls.Add(this.tbTitle);
			this.Controls.Add(this.lbIp);
			this.Controls.Add(this.cbShow);
			this.Controls.Add(this.cbResolution);
			this.Controls.Add(this.lbChannel);
			this.Controls.Add(this.lbBrand);
			this.Controls.Add(this.cbRecord);
			this.Controls.Add(this.tbDomain);
			this.Name = "AxisControl";
			this.Size = new Size(459, 49);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
