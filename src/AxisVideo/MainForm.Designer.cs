using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;

namespace AxisVideo
{
	partial class MainForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.miFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.miExit = new System.Windows.Forms.ToolStripMenuItem();
			this.miCamera = new System.Windows.Forms.ToolStripMenuItem();
			this.miAddCamera = new System.Windows.Forms.ToolStripMenuItem();
			this.miRemoveCamera = new System.Windows.Forms.ToolStripMenuItem();
			this.miMediaType = new System.Windows.Forms.ToolStripMenuItem();
			this.miMjpeg = new System.Windows.Forms.ToolStripMenuItem();
			this.miMpeg4 = new System.Windows.Forms.ToolStripMenuItem();
			this.miH264 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps1 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps2 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps3 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps4 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps5 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps6 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps10 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps15 = new System.Windows.Forms.ToolStripMenuItem();
			this.miFps20 = new System.Windows.Forms.ToolStripMenuItem();
			this.defaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.miRecordTimeSec = new System.Windows.Forms.ToolStripMenuItem();
			this.mi10sec = new System.Windows.Forms.ToolStripMenuItem();
			this.mi20sec = new System.Windows.Forms.ToolStripMenuItem();
			this.mi30sec = new System.Windows.Forms.ToolStripMenuItem();
			this.mi1min = new System.Windows.Forms.ToolStripMenuItem();
			this.mi2min = new System.Windows.Forms.ToolStripMenuItem();
			this.mi5min = new System.Windows.Forms.ToolStripMenuItem();
			this.mi10min = new System.Windows.Forms.ToolStripMenuItem();
			this.mi30min = new System.Windows.Forms.ToolStripMenuItem();
			this.mi60min = new System.Windows.Forms.ToolStripMenuItem();
			this.miTcpConfirmation = new System.Windows.Forms.ToolStripMenuItem();
			this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.miAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.miSetup = new System.Windows.Forms.ToolStripMenuItem();
			this.miShowSetupFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miPw = new System.Windows.Forms.ToolStripMenuItem();
			this.miSetupPassword = new System.Windows.Forms.ToolStripMenuItem();
			this.miSetupLogout = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 290);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(350, 22);
			this.statusStrip1.TabIndex = 21;
			this.statusStrip1.Text = "000";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(335, 17);
			this.toolStripStatusLabel1.Spring = true;
			this.toolStripStatusLabel1.Text = ".";
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miFile,
			this.miCamera,
			this.miHelp});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(350, 24);
			this.menuStrip1.TabIndex = 26;
			this.menuStrip1.Text = "menuStrip1";
			this.menuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.menuStrip1_ItemClicked);
			// 
			// miFile
			// 
			this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miSaveSettings,
			this.toolStripSeparator2,
			this.miExit});
			this.miFile.Name = "miFile";
			this.miFile.Size = new System.Drawing.Size(37, 20);
			this.miFile.Text = "File";
			// 
			// miSaveSettings
			// 
			this.miSaveSettings.Name = "miSaveSettings";
			this.miSaveSettings.Size = new System.Drawing.Size(140, 22);
			this.miSaveSettings.Text = "SaveSettings";
			this.miSaveSettings.Click += new System.EventHandler(this.saveSettingsToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(137, 6);
			// 
			// miExit
			// 
			this.miExit.Name = "miExit";
			this.miExit.Size = new System.Drawing.Size(140, 22);
			this.miExit.Text = "Exit";
			this.miExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// miCamera
			// 
			this.miCamera.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miAddCamera,
			this.miRemoveCamera,
			this.miMediaType,
			this.miFps,
			this.miRecordTimeSec,
			this.miTcpConfirmation});
			this.miCamera.Name = "miCamera";
			this.miCamera.Size = new System.Drawing.Size(60, 20);
			this.miCamera.Text = "Camera";
			// 
			// miAddCamera
			// 
			this.miAddCamera.Name = "miAddCamera";
			this.miAddCamera.Size = new System.Drawing.Size(164, 22);
			this.miAddCamera.Text = "AddCamera";
			this.miAddCamera.Click += new System.EventHandler(this.addAxisCameraToolStripMenuItem_Click);
			// 
			// miRemoveCamera
			// 
			this.miRemoveCamera.Name = "miRemoveCamera";
			this.miRemoveCamera.Size = new System.Drawing.Size(164, 22);
			this.miRemoveCamera.Text = "RemoveCamera";
			this.miRemoveCamera.Click += new System.EventHandler(this.removeLastCameraToolStripMenuItem_Click);
			// 
			// miMediaType
			// 
			this.miMediaType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miMjpeg,
			this.miMpeg4,
			this.miH264});
			this.miMediaType.Name = "miMediaType";
			this.miMediaType.Size = new System.Drawing.Size(164, 22);
			this.miMediaType.Text = "MediaType";
			// 
			// miMjpeg
			// 
			this.miMjpeg.Name = "miMjpeg";
			this.miMjpeg.Size = new System.Drawing.Size(111, 22);
			this.miMjpeg.Text = "mjpeg";
			this.miMjpeg.Click += new System.EventHandler(this.miMjpeg_Click);
			// 
			// miMpeg4
			// 
			this.miMpeg4.Name = "miMpeg4";
			this.miMpeg4.Size = new System.Drawing.Size(111, 22);
			this.miMpeg4.Text = "mpeg4";
			this.miMpeg4.Click += new System.EventHandler(this.miMpeg4_Click);
			// 
			// miH264
			// 
			this.miH264.Name = "miH264";
			this.miH264.Size = new System.Drawing.Size(111, 22);
			this.miH264.Text = "h264";
			this.miH264.Click += new System.EventHandler(this.miH264_Click);
			// 
			// miFps
			// 
			this.miFps.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miFps1,
			this.miFps2,
			this.miFps3,
			this.miFps4,
			this.miFps5,
			this.miFps6,
			this.miFps10,
			this.miFps15,
			this.miFps20,
			this.defaultToolStripMenuItem});
			this.miFps.Name = "miFps";
			this.miFps.Size = new System.Drawing.Size(164, 22);
			this.miFps.Text = "Fps";
			this.miFps.Click += new System.EventHandler(this.miFps_Click);
			// 
			// miFps1
			// 
			this.miFps1.Name = "miFps1";
			this.miFps1.Size = new System.Drawing.Size(152, 22);
			this.miFps1.Text = "1";
			this.miFps1.Click += new System.EventHandler(this.miFps1_Click);
			// 
			// miFps2
			// 
			this.miFps2.Name = "miFps2";
			this.miFps2.Size = new System.Drawing.Size(152, 22);
			this.miFps2.Text = "2";
			this.miFps2.Click += new System.EventHandler(this.miFps2_Click);
			// 
			// miFps3
			// 
			this.miFps3.Name = "miFps3";
			this.miFps3.Size = new System.Drawing.Size(152, 22);
			this.miFps3.Text = "3";
			this.miFps3.Click += new System.EventHandler(this.miFps3_Click);
			// 
			// miFps4
			// 
			this.miFps4.Name = "miFps4";
			this.miFps4.Size = new System.Drawing.Size(152, 22);
			this.miFps4.Text = "4";
			this.miFps4.Click += new System.EventHandler(this.miFps4_Click);
			// 
			// miFps5
			// 
			this.miFps5.Name = "miFps5";
			this.miFps5.Size = new System.Drawing.Size(152, 22);
			this.miFps5.Text = "5";
			this.miFps5.Click += new System.EventHandler(this.miFps5_Click);
			// 
			// miFps6
			// 
			this.miFps6.Name = "miFps6";
			this.miFps6.Size = new System.Drawing.Size(152, 22);
			this.miFps6.Text = "6";
			this.miFps6.Click += new System.EventHandler(this.miFps6_Click);
			// 
			// miFps10
			// 
			this.miFps10.Name = "miFps10";
			this.miFps10.Size = new System.Drawing.Size(152, 22);
			this.miFps10.Text = "10";
			this.miFps10.Click += new System.EventHandler(this.miFps10_Click);
			// 
			// miFps15
			// 
			this.miFps15.Name = "miFps15";
			this.miFps15.Size = new System.Drawing.Size(152, 22);
			this.miFps15.Text = "15";
			this.miFps15.Click += new System.EventHandler(this.miFps15_Click);
			// 
			// miFps20
			// 
			this.miFps20.Name = "miFps20";
			this.miFps20.Size = new System.Drawing.Size(152, 22);
			this.miFps20.Text = "20";
			this.miFps20.Click += new System.EventHandler(this.miFps20_Click);
			// 
			// defaultToolStripMenuItem
			// 
			this.defaultToolStripMenuItem.Name = "defaultToolStripMenuItem";
			this.defaultToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.defaultToolStripMenuItem.Text = "default";
			this.defaultToolStripMenuItem.Click += new System.EventHandler(this.defaultToolStripMenuItem_Click);
			// 
			// miRecordTimeSec
			// 
			this.miRecordTimeSec.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mi10sec,
			this.mi20sec,
			this.mi30sec,
			this.mi1min,
			this.mi2min,
			this.mi5min,
			this.mi10min,
			this.mi30min,
			this.mi60min});
			this.miRecordTimeSec.Name = "miRecordTimeSec";
			this.miRecordTimeSec.Size = new System.Drawing.Size(164, 22);
			this.miRecordTimeSec.Text = "RecordTime";
			// 
			// mi10sec
			// 
			this.mi10sec.Name = "mi10sec";
			this.mi10sec.Size = new System.Drawing.Size(107, 22);
			this.mi10sec.Text = "10sec";
			this.mi10sec.Click += new System.EventHandler(this.mi10sec_Click);
			// 
			// mi20sec
			// 
			this.mi20sec.Name = "mi20sec";
			this.mi20sec.Size = new System.Drawing.Size(107, 22);
			this.mi20sec.Text = "20sec";
			this.mi20sec.Click += new System.EventHandler(this.mi20sec_Click);
			// 
			// mi30sec
			// 
			this.mi30sec.Name = "mi30sec";
			this.mi30sec.Size = new System.Drawing.Size(107, 22);
			this.mi30sec.Text = "30sec";
			this.mi30sec.Click += new System.EventHandler(this.mi30sec_Click);
			// 
			// mi1min
			// 
			this.mi1min.Name = "mi1min";
			this.mi1min.Size = new System.Drawing.Size(107, 22);
			this.mi1min.Text = "1min";
			this.mi1min.Click += new System.EventHandler(this.mi1min_Click);
			// 
			// mi2min
			// 
			this.mi2min.Name = "mi2min";
			this.mi2min.Size = new System.Drawing.Size(107, 22);
			this.mi2min.Text = "2min";
			this.mi2min.Click += new System.EventHandler(this.mi2min_Click);
			// 
			// mi5min
			// 
			this.mi5min.Name = "mi5min";
			this.mi5min.Size = new System.Drawing.Size(107, 22);
			this.mi5min.Text = "5min";
			this.mi5min.Click += new System.EventHandler(this.mi5min_Click);
			// 
			// mi10min
			// 
			this.mi10min.Name = "mi10min";
			this.mi10min.Size = new System.Drawing.Size(107, 22);
			this.mi10min.Text = "10min";
			this.mi10min.Click += new System.EventHandler(this.mi10min_Click);
			// 
			// mi30min
			// 
			this.mi30min.Name = "mi30min";
			this.mi30min.Size = new System.Drawing.Size(107, 22);
			this.mi30min.Text = "30min";
			this.mi30min.Click += new System.EventHandler(this.mi30min_Click);
			// 
			// mi60min
			// 
			this.mi60min.Name = "mi60min";
			this.mi60min.Size = new System.Drawing.Size(107, 22);
			this.mi60min.Text = "1hour";
			this.mi60min.Click += new System.EventHandler(this.mi60min_Click);
			// 
			// miTcpConfirmation
			// 
			this.miTcpConfirmation.CheckOnClick = true;
			this.miTcpConfirmation.Name = "miTcpConfirmation";
			this.miTcpConfirmation.Size = new System.Drawing.Size(164, 22);
			this.miTcpConfirmation.Text = "TcpConfirmation";
			this.miTcpConfirmation.CheckedChanged += new System.EventHandler(this.miTcpConfirmation_CheckedChanged);
			// 
			// miHelp
			// 
			this.miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.miAbout,
			this.miSetup,
			this.miShowSetupFile,
			this.miPw,
			this.miSetupPassword,
			this.miSetupLogout});
			this.miHelp.Name = "miHelp";
			this.miHelp.Size = new System.Drawing.Size(44, 20);
			this.miHelp.Text = "Help";
			// 
			// miAbout
			// 
			this.miAbout.Name = "miAbout";
			this.miAbout.Size = new System.Drawing.Size(154, 22);
			this.miAbout.Text = "About";
			this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
			// 
			// miSetup
			// 
			this.miSetup.Name = "miSetup";
			this.miSetup.Size = new System.Drawing.Size(154, 22);
			this.miSetup.Text = "Setup";
			this.miSetup.Click += new System.EventHandler(this.miSetup_Click);
			// 
			// miShowSetupFile
			// 
			this.miShowSetupFile.Name = "miShowSetupFile";
			this.miShowSetupFile.Size = new System.Drawing.Size(154, 22);
			this.miShowSetupFile.Text = "ShowSetupFile";
			this.miShowSetupFile.Click += new System.EventHandler(this.miShowSetupFile_Click);
			// 
			// miPw
			// 
			this.miPw.Name = "miPw";
			this.miPw.Size = new System.Drawing.Size(154, 22);
			this.miPw.Text = "AxisPassword";
			this.miPw.Click += new System.EventHandler(this.miPw_Click);
			// 
			// miSetupPassword
			// 
			this.miSetupPassword.Name = "miSetupPassword";
			this.miSetupPassword.Size = new System.Drawing.Size(154, 22);
			this.miSetupPassword.Text = "SetupPassword";
			this.miSetupPassword.Click += new System.EventHandler(this.miSetupPassword_Click);
			// 
			// miSetupLogout
			// 
			this.miSetupLogout.Name = "miSetupLogout";
			this.miSetupLogout.Size = new System.Drawing.Size(154, 22);
			this.miSetupLogout.Text = "SetupLogout";
			this.miSetupLogout.Click += new System.EventHandler(this.miSetupLogout_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(350, 312);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Form1";
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
