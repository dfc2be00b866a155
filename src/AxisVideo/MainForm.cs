/*
 * Reads its settings from an XML file under the record path, builds one AxisControl per stored
 * camera element, and listens on a TCP port for messages that it routes to the camera whose IP
 * matches the sender. The chosen media type, frame rate and record time live only in menu item
 * texts, which Media, Fps and DurationMs parse back, and each change resets every camera. A
 * one-second timer carries out camera adds and removals requested from the menu, clears old status
 * text, shrinks the idle form, and deletes the oldest record files when free space runs low.
 * Closing sets Terminated and waits until the timer answers with TerminatedComplete before it
 * removes the cameras. guard serialises the camera list and the camera password between the UI
 * thread and the TCP callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Text;
using System.Windows.Forms;

using Common;

namespace AxisVideo
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Set only by ShowSetupMenu; true while the setup items of the Help menu are visible.
		/// </summary>
		public Boolean		SetupMode			       =false;
		
		/// <summary>
		/// Loaded from the registry value "sw" through Txt.SimpleDeCodeString, compared in
		/// miSetup_Click and replaced by miSetupPassword_Click.
		/// </summary>
		public	string		setupPassword;
		/// <summary>
		/// Assigned once in the constructor from the "user" attribute, with "root" when it is
		/// empty; SaveXML omits the attribute for "root".
		/// </summary>
		public readonly string User;
		/// <summary>
		/// Camera password from the registry value "pw"; read through Pw and written by miPw_Click,
		/// both under guard.
		/// </summary>
		private string		pw;
		/// <summary>
		/// Lock shared by the UI thread and the TCP accept callback for axisCamera and pw.
		/// </summary>
		private object		guard			            =new object();
		/// <summary>
		/// Set when closing begins; the timer then skips the disk check and stops instead of
		/// restarting.
		/// </summary>
		private bool		Terminated		            =false;

		/// <summary>
		/// Set by the first tick after Terminated, or at once by the closing handler when the timer
		/// is stopped; once true, every tick returns immediately.
		/// </summary>
		private bool		TerminatedComplete         =false;

		/// <summary>
		/// Cameras in screen order; each one's number is the list count at creation, and only the
		/// last is ever removed, so numbers stay 0..n-1.
		/// </summary>
		private List<AxisControl>	axisCamera            =new List<AxisControl>();
		
		/// <summary>
		/// Read from "enablerecord", then replaced by licT when lic is true; it decides whether the
		/// TcpConfirmation and RecordTime menus are visible.
		/// </summary>
		private bool		enableRecord		         =true;
		private IContainer	components;
		private Timer		timer1;
		private TcpListener	TcpRead;
		private StatusStrip	statusStrip1;
		private ToolStripStatusLabel		toolStripStatusLabel1;
		private MenuStrip	menuStrip1;
		private ToolStripMenuItem			miFile;
		private ToolStripMenuItem			miExit;
		private ToolStripMenuItem			miCamera;
		private ToolStripMenuItem			miAddCamera;
		private ToolStripMenuItem			miRemoveCamera;
		private ToolStripMenuItem			miMediaType;
		private ToolStripMenuItem			miSaveSettings;
		private ToolStripMenuItem			miFps;
		private ToolStripMenuItem			miMjpeg;
		private ToolStripMenuItem			miMpeg4;
		private ToolStripMenuItem			miH264;
		private DateTime	lastActivated		      =DateTime.Now;
		/// <summary>
		/// Starts ten years back so the first tick runs the disk check.
		/// </summary>
		private DateTime	lastTotalDiskSpaceTime =DateTime.Now.AddYears(-10);
		/// <summary>
		/// Time the current status text was set; pushed a year ahead for empty text so the timer's
		/// 10-second clear does not repeat.
		/// </summary>
		private DateTime	toolStripShowMessageTime;
		private ToolStripMenuItem miFps1;
		private ToolStripMenuItem miFps2;
		private ToolStripMenuItem miFps3;
		private ToolStripMenuItem miFps4;
		private ToolStripMenuItem miFps5;
		private ToolStripMenuItem miFps6;
		private ToolStripMenuItem miFps10;
		private ToolStripMenuItem miFps15;
		private ToolStripMenuItem miFps20;
		private ToolStripMenuItem miRecordTimeSec;
		private ToolStripMenuItem mi1min;
		private ToolStripMenuItem mi2min;
		private ToolStripMenuItem mi5min;
		private ToolStripMenuItem mi10min;
		private ToolStripMenuItem mi30min;
		private ToolStripMenuItem mi60min;
		private string			xmlAppTag;
		private string			shortAppName;
		private string			setupFile;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem mi30sec;
		private ToolStripMenuItem mi20sec;
		private ToolStripMenuItem mi10sec;
		private ToolStripMenuItem miTcpConfirmation;
		private ToolStripMenuItem defaultToolStripMenuItem;
		/// <summary>
		/// Estimated bytes available for records. The large start value makes the first check count
		/// the record files whenever free space is below a tenth of it, after which it becomes free
		/// space plus record file sizes.
		/// </summary>
		private long			archiveCapacity	      =1000000000000000;
		private ToolStripMenuItem miHelp;
		private ToolStripMenuItem miAbout;

		/// <summary>
		/// True when the stored key matches either value from Txt.LicInfo; passed to every
		/// AxisControl.
		/// </summary>
		private bool			lic;
		
		private int				tcpPort;
		private About			aboutForm;
		
		private ToolStripMenuItem miSetup;
		private ToolStripMenuItem miShowSetupFile;

		private ToolStripMenuItem miSetupLogout;
		private ToolStripMenuItem miPw;
		private ToolStripMenuItem miSetupPassword;
		/// <summary>
		/// Folder returned by checkRecordPath; holds the setup XML, the log entries and the record
		/// files.
		/// </summary>
		private string			logPath;
		
		/// <summary>
		/// A named mutex taken with initial ownership lets only one instance run; a second instance
		/// returns before any form is created.
		/// </summary>
		[STAThread]
		static void Main(string[] Args)
		{
			bool createdNew;
			System.Threading.Mutex singleton = new System.Threading.Mutex(true, "AxisRecorder_v4", out createdNew);
			if (!createdNew) {
				// Another instance was already running.
				return;
			}
			
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
			// Keeps the mutex referenced until Run returns, so it is not collected and released
			// while the form is open.
			GC.KeepAlive(singleton);
		}
		
		public MainForm()
		{
			// Menus must exist before the setters below write their texts.
			InitializeComponent();
			shortAppName=Txt.GetProgramShortFileName();
			aboutForm=new About(this);
			ShowSetupMenu(false);
			Text=shortAppName;
			// The record path is settled first because the setup file, the log and the record
			// files all live under it.
			logPath=checkRecordPath(AxisMediaType.GetAxisRecordDir());
			
			XmlDocument XML=new XmlDocument();
			// With no resolver, external DTDs and entities in the setup file are not fetched.
			XML.XmlResolver=null;
			setupFile=LogPath+"\\"+shortAppName+".xml";
			xmlAppTag=shortAppName;
			// Writes a skeleton file holding only the program element when none exists, so Load
			// below normally finds a document.
			checkSetupFile(setupFile);

			AxisControl AxisCtrl;
			try{
				XML.Load(setupFile);
			}catch(Exception ex){
				// After a failed load the document has no root, so the ?? below makes a detached
				// element with no attributes and the camera loop finds nothing.
				Txt.AddBugToFile("","MainForm90",ex);
			}
			try {
				// Every setting below falls back to a default when the program's element or the
				// attribute is missing or does not parse, because Convert throws on an empty string.
				XmlElement Sett=(XmlElement)XML.DocumentElement?.GetElementsByTagName(xmlAppTag)[0]??XML.CreateElement(xmlAppTag);
				try{
					Txt.Debug=Convert.ToBoolean(Sett.GetAttribute("debug"));
				}catch(Exception){
						Txt.Debug=false;
				}
					Txt.AddNowToFile(LogPath,"-------------- start --------------");
					if (Txt.Debug) Txt.AddNowToFile(LogPath,Application.ExecutablePath);
					if (Txt.Debug) Txt.AddNowToFile(LogPath,"Debug="+Txt.Debug.ToString());
				try{
					enableRecord=Convert.ToBoolean(Sett.GetAttribute("enablerecord"));
				}catch(Exception){
						enableRecord=false;
				}
				
				try{
					miTcpConfirmation.Checked=Convert.ToBoolean(Sett.GetAttribute("tcpconfirmation"));
				}catch(Exception){
					miTcpConfirmation.Checked=false;
				}
				
				// setMediaType, setFps and setRecordTime each call resetCameras, which has nothing
				// to reset yet because cameras are added further down.
				setMediaType(AxisMediaType.stringToMediaType(Sett.GetAttribute("mediatype")));
				byte Fps;
				try{
					Fps=Convert.ToByte(Sett.GetAttribute("fps"));
				}catch(Exception){
					// 0 is the default frame rate: setFps shows it as "fps(default)" and SaveXML
					// leaves the attribute out.
					Fps=0;
				}
				setFps(Fps);

				User=Sett.GetAttribute("user");
				if (User=="") User="root";
				pw=Txt.SimpleDeCodeString(Txt.GetReg("pw"));
				// An empty stored setup password is replaced by a built-in one.
				setupPassword=Txt.SimpleDeCodeString(Txt.GetReg("sw"));
				if (setupPassword=="") setupPassword="ava";
					
				var key=Txt.GetReg("key");
				// The placeholder is only written to the registry; the local key stays as read for
				// the comparisons below.
				if (key=="") Txt.SetReg("key",Txt.SimpleCodeString("unregistered"));
				
				var licTrue=Txt.LicInfo("T","");
				var licFalse=Txt.LicInfo("F","");

				bool licT=Txt.SimpleDeCodeString(key)==Txt.SimpleDeCodeString(licTrue);
				bool licF=Txt.SimpleDeCodeString(key)==Txt.SimpleDeCodeString(licFalse);
				// licT makes recording enabled and licF disables it, overriding the attribute;
				// matching neither clears the About form's OK button image.
				lic=licT|licF;
				if (licT|licF){
					aboutForm.textBox2.Hide();
					enableRecord=licT;
				}else{
					aboutForm.okButton.Image=null;
				}
				
				miTcpConfirmation.Visible=enableRecord;
				miRecordTimeSec.Visible=enableRecord;
				
				try{
					tcpPort=Convert.ToInt32(Sett.GetAttribute("port"));
				}catch(Exception){
					tcpPort=7004;
				}
				int recordDuration;
				try{
					recordDuration=Convert.ToInt32(Sett.GetAttribute("duration"));
				}catch(Exception){
					recordDuration=60;
				}
				// setRecordTime clamps to 10..36000 seconds, so a stored 5 becomes 10.
				setRecordTime(recordDuration);
				try{
					// Left and Top are parsed separately; either one failing moves the form to the
					// top right of its screen.
					Left=Convert.ToInt32(Sett.GetAttribute("left"));
				}catch(Exception){
					positionTopRight();
				}
				try{
					Top=Convert.ToInt32(Sett.GetAttribute("top"));
				}catch(Exception){
					positionTopRight();
				}
					
			} catch (Exception ex) {
				// Any other failure is logged and the values set so far are kept.
				Txt.AddBugToFile(LogPath,"MainForm133",ex);
			}
			
			AxisCtrl=null;
			// Every AxisControl element in the document becomes a camera; addCamera appends, so
			// the last list entry is the one just created.
			foreach(XmlElement Sett in XML.GetElementsByTagName("AxisControl")){
				Other.Wait(10);
				string Ip=Sett.GetAttribute("ip");
				string Title=Sett.GetAttribute("title");
				string resolution=Sett.GetAttribute("resolution");
				addCamera(Ip,Title,resolution);
				AxisCtrl=axisCamera[axisCamera.Count-1];
				bool Record;
				try{
					Record=Convert.ToBoolean(Sett.GetAttribute("record"));
				}catch(Exception){
					Record=false;
				}
				bool Show;
				try{
					Show=Convert.ToBoolean(Sett.GetAttribute("show"));
				}catch(Exception){
					Show=false;
				}
				AxisCtrl.SetRecordShow(Record,Show);
				int iLeft;
				try{
					iLeft=Convert.ToInt32(Sett.GetAttribute("left"));
				}catch(Exception){
					iLeft=0;
				}
				int iTop,iWidth,iHeight;
				// If any of width, height or top fails to parse, all three fall back together to
				// 320 by 200 at top 0.
				try{
					iWidth=Convert.ToInt32(Sett.GetAttribute("width"));
					iHeight=Convert.ToInt32(Sett.GetAttribute("height"));
					iTop=Convert.ToInt32(Sett.GetAttribute("top"));
				}catch(Exception){
					iWidth=320;
					iHeight=200;
					iTop=0;
				}
				AxisCtrl.SetAmcPosition(iLeft,iTop,iWidth,iHeight);
			}
			// A saved position that lies off the current screen is replaced by the top-right
			// position.
			if (!Other.WindowWithinScreen(this,Screen.FromControl(this))){
				positionTopRight();
			}
			TcpRead = new TcpListener(IPAddress.Any,tcpPort);
			// Listens on every interface with a backlog of one; the callback re-arms itself after
			// each client.
			TcpRead.Start(1);
			TcpRead.BeginAcceptTcpClient(new AsyncCallback(OnAcceptTcpClient), TcpRead);
			
			// Started last so the first tick sees the full camera list.
			timer1.Start();
		}
		
		/// <summary>
		/// Do it when new data has come
		/// </summary>
		public void OnAcceptTcpClient(IAsyncResult ar){
			// Waits up to 100 ms for data, reads what is then available once as ASCII, and when
			// confirmation is on hands it to each camera whose IP equals the sender's. With
			// confirmation off the message is dropped; senders that match no camera are logged.
			TcpClient Client=null;
			try {
				Client=(ar.AsyncState as TcpListener).EndAcceptTcpClient(ar);
			} catch (Exception ex) {
				Txt.AddBugToFile(LogPath,"MainForm199",ex);
			}
			if (Client!=null){
				try{
					DateTime Zero=DateTime.Now;
					while (DateTime.Now<Zero.AddMilliseconds(100)){
						Application.DoEvents();
						if (Client.Available>0) break;
					}
					//получаем IP
					string S=Client.Client.RemoteEndPoint.ToString();
					// The endpoint text is host:port, so everything before the first colon is the
					// sender's address.
					S=S.Substring(0,S.IndexOf(":"));
					IPAddress ipClient=IPAddress.Parse(S);

					// Sized to the bytes available after the wait; if none arrived the read is
					// empty and msg is "".
					byte[] Bts=new byte[Client.Available];											//считываем сообщения
					NetworkStream MS=Client.GetStream();
					
					if (MS.CanRead){
						MS.Read(Bts,0,Bts.Length);
						string msg=Encoding.ASCII.GetString(Bts);
						
						bool found=false;
						if (NeedTcpConfirmation){
							lock(guard)
								foreach(AxisControl axiscamera in axisCamera){
									// Cameras sharing one IP each receive the same message.
									if (IPAddress.TryParse(axiscamera.Ip,out IPAddress ipCamera)&&ipClient.Equals(ipCamera)){
										axiscamera.ProcessMotionSignal(msg);
										found=true;
									}
								}
							if (!found)
								Txt.AddNowToFile(LogPath,"Tcp from "+ipClient+" ("+msg+")");
						}
					}
				} catch (Exception ex) {
					Txt.AddBugToFile(LogPath,"MainForm232",ex);
				}
			}
			Application.DoEvents();
			if (Client!=null)
				Client.Close();
			Application.DoEvents();
			// обнаруживаем следующие TCP соединения
			try {
				// Without this next accept no further connections would be handled.
				TcpRead.BeginAcceptTcpClient(new AsyncCallback(OnAcceptTcpClient), TcpRead);
			} catch (Exception ex) {
				Txt.AddBugToFile(LogPath,"MainForm239",ex);
			}
		}
		
		public bool NeedTcpConfirmation
		{
			get{
				return miTcpConfirmation.Checked;
			}
		}
		
		public bool EnableRecord
		{
			get{
				return enableRecord;
			}
			set{
				enableRecord=value;
			}
		}
		
		public void WriteMessage(string msg)
		{
			toolStripMessage(msg);
			if (Txt.Debug)
				Txt.AddNowToFile(LogPath,msg);
		}
		
		/// <summary>
		/// Stacks each camera directly under the previous one and sets the form width from the last
		/// camera: Left 8 and width 320 give 8*2+320+8=344. With Resize, the client area is fitted
		/// to the last camera plus the status strip, Dw and Dh being the frame overhead.
		/// </summary>
		public void TuneLayout(bool Resize)
		{
			AxisControl prevctrl=null;
			foreach(AxisControl ctrl in axisCamera){
				if (prevctrl!=null)
					ctrl.Top=prevctrl.Top+prevctrl.Height;
				prevctrl=ctrl;
				Width=ctrl.Left*2+ctrl.Width+8;
			}
			if (prevctrl!=null){
				if (Resize){
					int Dw=Width-ClientRectangle.Width;
					int Dh=Height-ClientRectangle.Height;
					Width=prevctrl.Left+prevctrl.Width+Dw;
					Height=prevctrl.Top+prevctrl.Height+Dh+ statusStrip1.Height;
				}
			}
		}
		
		public string Pw
		{
			// Locked because miPw_Click replaces pw under the same lock.
			get	{
				lock(guard){
					return pw;
				}
			}
		}
		public byte Fps
		{
			// The value exists only in the menu text written by setFps; text that does not convert
			// to a byte yields 0, the default.
			get{
				try{
					return Convert.ToByte(Txt.FromBrackets(miFps.Text));
				}catch(Exception){
					return 0;
				}
			}
		}
		
		public ulong DurationMs
		{
			// Seconds from the record time menu text times 1000, so 60 gives 60000; there is no
			// catch, so the text must keep the form setRecordTime writes.
			get{
				return 1000*Convert.ToUInt64(Txt.FromBrackets(miRecordTimeSec.Text));
			}
		}
		
		public MediaType Media
		{
			get{
				return AxisMediaType.stringToMediaType(Txt.FromBrackets(miMediaType.Text));
			}
		}
		
		public string LogPath{
			get{ return logPath; }
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		
		private void positionTopRight()
		{
			Top=0;
			Left=Screen.FromControl(this).WorkingArea.Right-Width;
		}
		/// <summary>
		/// The remove item shows the number of the camera it would remove, the one being added. The
		/// first camera sits 8 pixels below the menu strip; TuneLayout places the rest.
		/// </summary>
		private	void addCamera(string Ip,string Title,string Resolution)
		{
			int ncamera =axisCamera.Count;
			miRemoveCamera.Text="RemoveCamera "+ncamera.ToString("00");
			AxisControl axiscamera=new AxisControl(this,ncamera,Ip,Title,Resolution,lic);
			axiscamera.Left=8;
			if (ncamera==0)
				axiscamera.Top=menuStrip1.Top + menuStrip1.Height + 8;
			lock(guard)
				axisCamera.Add(axiscamera);
			TuneLayout(true);
		}
		
		/// <summary>
		/// Empty text moves the timestamp a year ahead so the timer does not clear it again every
		/// tick.
		/// </summary>
		private void toolStripMessage(string msg)
		{
			toolStripStatusLabel1.Text=msg;
			if (msg=="")
				toolStripShowMessageTime=DateTime.Now.AddYears(1);
			else
				toolStripShowMessageTime=DateTime.Now;
		}
		
		void timer1_Tick(object sender, EventArgs e)
		{
			if (TerminatedComplete) return;
			// The timer stops during its work so a slow disk scan cannot overlap the next tick; it
			// restarts at the end unless closing.
			timer1.Stop();
			// Add and remove run here, on the timer, after a menu click has only set the flag.
			if (doRemoveLastCamera)
				removeLastCamera();
			if (doAddLastCamera)
				addLastCamera();
			
				if (toolStripShowMessageTime.AddSeconds(10)<DateTime.Now)
				toolStripMessage("");
			
			if (ActiveForm==this){
				lastActivated=DateTime.Now;
			}else{
				// After 60 seconds without activation the form moves top right and shrinks to a
				// height of 2; MainForm_Activated re-fits it.
				if (lastActivated.AddSeconds(60)<DateTime.Now){
					positionTopRight();
					Height=2;
				}
			}
			
			// The check runs every three record durations: with 60-second files, every 180
			// seconds.
			if (!Terminated&&Directory.Exists(LogPath)&&(DateTime.Now> lastTotalDiskSpaceTime.AddMilliseconds(DurationMs*3))){
				toolStripMessage("checking disk space ...");
				
				long freeSpace = 0;
				DateTime dtFreeSpace=DateTime.Now;
				try{
					freeSpace = new DriveInfo(LogPath).TotalFreeSpace;
				} catch (Exception ex) {
					Txt.AddBugToFile(LogPath,"MainForm353",ex);
				}
				TimeSpan dtFreeSpaceSpan=DateTime.Now-dtFreeSpace;
				if ((dtFreeSpaceSpan>TimeSpan.FromSeconds(2))&&Txt.Debug)
					Txt.AddNowToFile(LogPath," dtFreeSpace="+dtFreeSpaceSpan.ToString()+" freeSpace="+freeSpace.ToString());

				// Zero free space, or a DriveInfo failure that leaves it at zero, is treated as an
				// unusable record path; the timer stays stopped, so the closing handler doesn't
				// wait for a tick, which can't come while this one runs.
				if (freeSpace==0){
					Txt.AddNowToFile(LogPath,"the record path: \""+LogPath+"\" cannot be used !");
					Close();
					return;
				}
				
				toolStripMessage("freeSpace="+Math.Round((double)freeSpace/1024/1024/1024).ToString()+"Gb");

				double remain=0.1;
				// Example: capacity 500 GB, free 40 GB is below 50 GB, so capacity is recounted as
				// free space plus record files; if still short, the oldest files by creation time
				// are deleted until free plus deleted reaches 0.15 of capacity, 75 GB.
				if (!Terminated&&freeSpace<remain*archiveCapacity){
					FileInfo[] files=new DirectoryInfo(LogPath).GetFiles("*"+AxisMediaType.RecordFileExt);
					DateTime dtBegin=DateTime.Now;
					long files_length=0;
					foreach(FileInfo file in files)
						files_length+=file.Length;
					archiveCapacity=freeSpace+files_length;

					if (!Terminated&&freeSpace<remain*archiveCapacity){
						Array.Sort(files,(FileInfo f1,FileInfo f2)=>DateTime.Compare(f1.CreationTime,f2.CreationTime));
						long deleted_length=0;
						if (!Terminated)
							foreach(FileInfo file in files){
								try{
									file.Delete();
									deleted_length+=file.Length;
								}catch(Exception ex){
									Txt.AddBugToFile(LogPath,"MainForm395",ex);
								}
								if (freeSpace+deleted_length>=1.5*remain*archiveCapacity) break;
							}
						if (Txt.Debug)
							Txt.AddNowToFile(LogPath,(deleted_length/1024/1024).ToString()+"Mb oldFilesDeleted from "+LogPath);
					}
				}
				// Updated only after a completed check, so a failed drive query closes the form
				// before it is reached.
				lastTotalDiskSpaceTime=DateTime.Now;
			}

			// Acknowledges closing without restarting the timer, which ends the wait loop in
			// MainForm_FormClosing.
			if (Terminated){
				TerminatedComplete=true;
				return;
			}
			timer1.Start();
		}
		
		//закрыть программу
		void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Order matters: Terminated stops the timer's work, the loop waits for the tick to
			// finish, and only then are cameras removed.
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"Closing "+shortAppName);
			Text=shortAppName+" is closing ... wait, please ...";
			Application.DoEvents();
			Terminated = true;
			// If the timer is running, closing spins on DoEvents until the next tick sees
			// Terminated and sets TerminatedComplete; if it is stopped, no tick will come.
			TerminatedComplete=!timer1.Enabled;
			while(!TerminatedComplete){
				Application.DoEvents();
			}
			// Cameras are stopped and disposed last to first; the list itself is not emptied.
			for(int ncamera=axisCamera.Count-1;ncamera>=0;ncamera--){
				removeCamera(axisCamera[ncamera]);
				Other.Wait(10);
			}
			Txt.AddNowToFile(LogPath,"finish");
			Other.Wait(10);
		}
		void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"menu Exit");
			Close();
		}
		/// <summary>
		/// Trims the path and falls back in turn to Txt.SparePath and then the current directory
		/// when the path is invalid or its folder can neither be found nor created; any change is
		/// logged into the new path.
		/// </summary>
		private string checkRecordPath(string LogPath){
			string oldLogPath=LogPath;
			LogPath=LogPath.Trim();
			try {
				// The DriveInfo constructor throws on a path it cannot map to a drive.
				new DriveInfo(LogPath);
			}catch {
				LogPath=Txt.SparePath();
			}
            if (!Directory.Exists(LogPath))
                try {
                	Directory.CreateDirectory(LogPath);
					Other.Wait(10);
                } catch (Exception ex) {
                    MessageBox.Show(ex.Message+"\n Try to correct the logpath: \n"+LogPath);
                }
            if (!Directory.Exists(LogPath))
            	LogPath=Txt.SparePath();
			if (!Directory.Exists(LogPath))
                try {
                	Directory.CreateDirectory(LogPath);
					Other.Wait(10);
                } catch {
                }
			if (!Directory.Exists(LogPath))
            	LogPath=Directory.GetCurrentDirectory();
			if (oldLogPath!=LogPath)Txt.AddNowToFile(LogPath,"LogPath changed: "+LogPath);
			return LogPath;
		}


		/// <summary>
		/// Set by the AddCamera menu item and cleared by addLastCamera on the next tick.
		/// </summary>
		bool doAddLastCamera=false;
		
		void addLastCamera()
		{
			// A new camera copies the last camera's IP, or this fixed one when there is none, with
			// empty title and resolution.
			string tmp_ip="192.168.0.1";
			int numCam=axisCamera.Count;
			if (numCam>0)
				tmp_ip=axisCamera[numCam-1].Ip;
			addCamera(tmp_ip,"","");
			doAddLastCamera=false;
		}
		
		void addAxisCameraToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"menu AddCamera");
			doAddLastCamera=true;
		}
		/// <summary>
		/// Stops recording and display, stops and disables the control, then disposes it; the
		/// caller removes it from the list.
		/// </summary>
		private void removeCamera(AxisControl axiscamera){
			axiscamera.SetRecordShow(false,false);
			axiscamera.Stop();
			axiscamera.Enabled=false;
			Other.Wait(10);
			axiscamera.Dispose();
			TuneLayout(false);
		}
		bool doRemoveLastCamera=false;
		void removeLastCamera()
		{
			// With three cameras numbered 00 to 02, removing 02 relabels the item "RemoveCamera
			// 01"; removing the only one shows "no camera in use".
			int numCam=axisCamera.Count;
			if (numCam>0){
				removeCamera(axisCamera[numCam-1]);
				lock(guard)
					axisCamera.RemoveAt(numCam-1);
				if (numCam>1)
					miRemoveCamera.Text="RemoveCamera "+(numCam-2).ToString("00");
				else
					miRemoveCamera.Text="no camera in use";
			}
			doRemoveLastCamera=false;
		}
		void removeLastCameraToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"menu "+miRemoveCamera.Text);
			doRemoveLastCamera=true;
		}
		/// <summary>
		/// Always places the file under LogPath whatever folder fileName names; creates a skeleton
		/// with the program element and a comment when missing, and loads it only to warn about a
		/// file that does not parse.
		/// </summary>
		private void checkSetupFile(string fileName)
		{
			XmlDocument XML=new XmlDocument();
			XML.XmlResolver=null;
			string shortFileName=Path.GetFileName(fileName);
			setupFile=LogPath+"\\"+shortFileName;
			if (!File.Exists(setupFile)){
				XML.LoadXml("<structure><"+xmlAppTag+" /></structure>");
				XmlComment mycomment=XML.CreateComment(" Настройки программы "+shortAppName+" ");
				XmlElement root=XML.DocumentElement;
				XML.InsertBefore(mycomment,root);
				using (TextWriter p = new StreamWriter(setupFile,false,Encoding.UTF8)) {
					XML.Save(p);
				}
			}
			try {
				XML.Load(setupFile);
			} catch (Exception ex) {
				MessageBox.Show(ex.Message+"\n Error in \n"+Path.GetFileName(setupFile)+"\n Try to correct (or delete) the file.");
			}
		}
	
		/// <summary>
		/// Reloads the current file so other content survives, rewrites the program element's
		/// attributes leaving defaults out, and replaces all AxisControl elements with one per
		/// camera.
		/// </summary>
		private void SaveXML()
		{
			XmlDocument XML=new XmlDocument();
			XML.XmlResolver=null;
			checkSetupFile(setupFile);
			
			try{
				XML.Load(setupFile);
			} catch (Exception ex) {
				Txt.AddBugToFile(LogPath,"MainForm562",ex);
			}
			
			XmlElement root;
			try {
				root=XML.DocumentElement;
				#region setup tags
				// Assumes the program element exists, which checkSetupFile ensures for a new file.
				XmlElement Sett=(XmlElement)root.GetElementsByTagName(xmlAppTag)[0];
				if (Txt.Debug)
					Sett.SetAttribute("debug",Txt.Debug.ToString());
				else
					Sett.RemoveAttribute("debug");
				
				if (miTcpConfirmation.Checked) Sett.SetAttribute("tcpconfirmation",miTcpConfirmation.Checked.ToString());
				else Sett.RemoveAttribute("tcpconfirmation");
				if (Media==MediaType.unknown) Sett.RemoveAttribute("mediatype");
				else Sett.SetAttribute("mediatype",Media.ToString());
				if (Fps==0) Sett.RemoveAttribute("fps");
				else Sett.SetAttribute("fps",Fps.ToString());
				Sett.SetAttribute("duration",(DurationMs/1000).ToString());
					if (User=="root") Sett.RemoveAttribute("user");
					else Sett.SetAttribute("user",User);
					if (EnableRecord)
						Sett.SetAttribute("enablerecord",EnableRecord.ToString());
				Sett.SetAttribute("left",Left.ToString());
				Sett.SetAttribute("top",Top.ToString());
				#endregion
				while (XML.GetElementsByTagName("AxisControl").Count>0)
					root.RemoveChild(root.GetElementsByTagName("AxisControl")[0]);
				XmlElement PrevContr=Sett;
				foreach(AxisControl axiscamera in axisCamera){
					XmlElement Contr=XML.CreateElement("AxisControl");
					#region update setups
					axiscamera.SaveXmlAttributes(Contr);
					#endregion
					// Each element goes after the previous one, so the file keeps list order right
					// after the program element.
					root.InsertAfter(Contr,PrevContr);
					PrevContr=Contr;
				}
			} catch (Exception ex) {
				MessageBox.Show(ex.Message+"\n Error in \n"+Path.GetFileName(setupFile)+"\n Try to correct (or delete) the file.");
			}
			try{
				XML.Save(setupFile);
			} catch (Exception ex) {
				Txt.AddBugToFile(LogPath,"MainForm639",ex);
			}
		}
		void saveSettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"menu SaveSettings");
			SaveXML();
		}
		/// <summary>
		/// Called by each media type, frame rate and record time setter.
		/// </summary>
		private void resetCameras()
		{
			foreach(AxisControl axiscamera in axisCamera){
				axiscamera.Stop();
				axiscamera.ResetCamera();
			}
		}
		void miMjpeg_Click(object sender, EventArgs e)
		{
			setMediaType(MediaType.mjpeg);
		}

		void miMpeg4_Click(object sender, EventArgs e)
		{
			setMediaType(MediaType.mpeg4);
		}
		
		void miH264_Click(object sender, EventArgs e)
		{
			setMediaType(MediaType.h264);
		}
		
		private void setMediaType(MediaType media)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"mediaType = "+media.ToString());
			// Media reads the type back from this text.
			miMediaType.Text="MediaType("+media.ToString()+")";
			resetCameras();
		}
		void miFps1_Click(object sender, EventArgs e)
		{
			setFps(1);
		}
		void miFps5_Click(object sender, EventArgs e)
		{
			setFps(5);
		}
		void miFps2_Click(object sender, EventArgs e)
		{
			setFps(2);
		}
		void miFps3_Click(object sender, EventArgs e)
		{
			setFps(3);
		}
		void miFps4_Click(object sender, EventArgs e)
		{
			setFps(4);
		}
		void miFps6_Click(object sender, EventArgs e)
		{
			setFps(6);
		}
		void miFps10_Click(object sender, EventArgs e)
		{
			setFps(10);
		}
		void miFps15_Click(object sender, EventArgs e)
		{
			setFps(15);
		}
		void miFps20_Click(object sender, EventArgs e)
		{
			setFps(20);
		}
		private void setFps(byte Fps)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"Fps = "+Fps.ToString());
			if (Fps<0) Fps=0;
			// Values above 30 are cut to 30, so 50 is stored as 30.
			if (Fps>30) Fps=30;
			if (Fps==0)
				miFps.Text="fps(default)";
			else
				miFps.Text="fps("+Fps.ToString()+")";
			resetCameras();
		}
		private void setRecordTime(int Sec)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"RecordTime = "+Sec.ToString()+"sec");
			if (Sec<10) Sec=10;
			if (Sec>36000) Sec=36000;
			// DurationMs parses this text; the menu offers 10 to 3600 seconds within the 10..36000
			// clamp.
			miRecordTimeSec.Text="RecordTime("+Sec.ToString()+")sec";
			resetCameras();
		}
		void mi60min_Click(object sender, EventArgs e)
		{
			setRecordTime(3600);
		}
		void mi1min_Click(object sender, EventArgs e)
		{
			setRecordTime(60);
		}
		void mi2min_Click(object sender, EventArgs e)
		{
			setRecordTime(120);
		}
		void mi5min_Click(object sender, EventArgs e)
		{
			setRecordTime(300);
		}
		void mi10min_Click(object sender, EventArgs e)
		{
			setRecordTime(600);
		}
		void mi30min_Click(object sender, EventArgs e)
		{
			setRecordTime(1800);
		}
		void MainForm_Activated(object sender, EventArgs e)
		{
			// Re-fits the form to its cameras, which undoes the shrink applied by the timer when
			// inactive.
			TuneLayout(true);
		}
		void testToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}
		void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{

		}
		void mi30sec_Click(object sender, EventArgs e)
		{
			setRecordTime(30);
		}
		void mi20sec_Click(object sender, EventArgs e)
		{
			setRecordTime(20);
		}
		void mi10sec_Click(object sender, EventArgs e)
		{
			setRecordTime(10);
		}
		void miTcpConfirmation_CheckedChanged(object sender, EventArgs e)
		{
			if (Txt.Debug) Txt.AddNowToFile(LogPath,"menu TcpConfirmation Checked="+miTcpConfirmation.Checked);
		}
		void defaultToolStripMenuItem_Click(object sender, EventArgs e)
		{
			setFps(0);
		}
		void miAbout_Click(object sender, EventArgs e)
		{
			aboutForm.Show();
			aboutForm.BringToFront();
		}

		void miSetup_Click(object sender, EventArgs e)
		{
			string typedPassword=Microsoft.VisualBasic.Interaction.InputBox("Input setup password",shortAppName,"xxx");
			// The typed password is compared with the setup password; a mismatch hides the setup
			// menus again.
			ShowSetupMenu(typedPassword==setupPassword);
		}
		/// <summary>
		/// Toggles four setup items; About and Setup stay visible.
		/// </summary>
		private void ShowSetupMenu(bool Show)
		{
			SetupMode=Show;
			miShowSetupFile.Visible=Show;
			miPw.Visible=Show;
			miSetupLogout.Visible=Show;
			miSetupPassword.Visible=Show;
		}
		void miShowSetupFile_Click(object sender, EventArgs e)
		{
			if (File.Exists(setupFile)){
				// The path is quoted so spaces in it reach notepad as one argument.
				System.Diagnostics.Process.Start("notepad.exe","\""+setupFile+"\"");
			}
		}

		void miShowLog_Click(object sender, EventArgs e)
		{
		}
		
		void miSetupLogout_Click(object sender, EventArgs e)
		{
			ShowSetupMenu(false);
		}

		void miPw_Click(object sender, EventArgs e)
		{
			string new_pw=Microsoft.VisualBasic.Interaction.InputBox("Input Axis password for cameras",shortAppName,Pw);
			// Empty or unchanged input is ignored; the new password is stored under guard and
			// written coded to the registry.
			if (new_pw!=""&&new_pw!=Pw){
				lock(guard)
				{
					pw=new_pw;
				}
				Txt.SetReg("pw",Txt.SimpleCodeString(pw));
				if (Txt.Debug) Txt.AddNowToFile(LogPath,"Axis cameras password changed");
				toolStripMessage("Axis cameras password changed");
			}
		}
		void miSetupPassword_Click(object sender, EventArgs e)
		{
			string new_pw=Microsoft.VisualBasic.Interaction.InputBox("Input new setup password",shortAppName,setupPassword);
			// Empty or unchanged input is ignored; otherwise the new value is written coded to the
			// registry value "sw".
			if (new_pw!=""&&new_pw!=setupPassword){
				setupPassword=new_pw;
				Txt.SetReg("sw",Txt.SimpleCodeString(setupPassword));
				if (Txt.Debug) Txt.AddNowToFile(LogPath,"Setup password changed");
				toolStripMessage("Setup password changed");
			}
		}
		
		void miFps_Click(object sender, EventArgs e)
		{
			
		}
	}
}
