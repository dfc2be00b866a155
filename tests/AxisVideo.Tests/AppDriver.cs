using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AxAXISMEDIACONTROLLib;
using AxisVideo;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AxisVideo.Tests
{
	/// <summary>
	/// Starts the program's own MainForm as a user would, with a record folder of the test's own
	/// (the HKCU recording_dir value the program reads), and drives it through its menus, rows and
	/// timer ticks. The run's HOME is a temporary folder (README's test command), so the registry
	/// written here is a throwaway one.
	/// </summary>
	public sealed class AppDriver : IDisposable
	{
		static Mutex running;
		public readonly string RecordDir;
		public MainForm Form;

		public AppDriver(string settings = null, string cameras = "")
		{
			// The program's own single-instance check makes Main return at once while this mutex is
			// held; running it still makes AxisVideo the entry assembly, whose name the program
			// gives its setup file, log and registry key.
			if (running == null) {
				bool created;
				running = new Mutex(true, "AxisRecorder_v4", out created);
				AppDomain.CurrentDomain.ExecuteAssembly(typeof(MainForm).Assembly.Location);
			}
			RecordDir = Path.Combine(Path.GetTempPath(), "axisvideo-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(RecordDir);
			using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\Axis Communications\AXIS Media Control SDK"))
				rk.SetValue("recording_dir", RecordDir);
			using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\" + Common.Txt.GetProgramShortFileName())) {
				rk.DeleteValue("pw", false);
				rk.DeleteValue("sw", false);
			}
			if (settings != null) WriteSettings(settings, cameras);
		}

		public void WriteSettings(string settings, string cameras = "")
		{
			File.WriteAllText(SetupFile, "<structure><" + Common.Txt.GetProgramShortFileName() + " " + settings + " />" + cameras + "</structure>");
		}

		public string SetupFile { get { return Path.Combine(RecordDir, Common.Txt.GetProgramShortFileName() + ".xml"); } }

		public MainForm Start()
		{
			Form = new MainForm();
			Form.Show();
			Pump(0.2);
			return Form;
		}

		public string Log
		{
			get { return string.Concat(Directory.GetFiles(RecordDir, "*_log_.txt").Select(File.ReadAllText)); }
		}

		public static void Pump(double seconds, Func<bool> until = null)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end && (until == null || !until())) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static void Wait(double seconds, Func<bool> until, string what)
		{
			Pump(seconds, until);
			Assert.True(until(), "timed out waiting for " + what);
		}

		public ToolStripMenuItem Menu(params string[] path)
		{
			ToolStripItemCollection items = Form.MainMenuStrip.Items;
			ToolStripMenuItem item = null;
			foreach (string text in path) {
				item = items.OfType<ToolStripMenuItem>().First(i => i.Text.StartsWith(text));
				items = item.DropDownItems;
			}
			return item;
		}

		public void Click(params string[] path)
		{
			Menu(path).PerformClick();
		}

		/// <summary>
		/// Clicks a menu item that asks through an InputBox, and answers it with the given text
		/// once the box is up.
		/// </summary>
		public void Answer(string answer, params string[] path)
		{
			System.Windows.Forms.Timer answering = new System.Windows.Forms.Timer { Interval = 100 };
			answering.Tick += (s, e) => {
				Form box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Modal && f.AcceptButton != null);
				if (box == null) return;
				answering.Stop();
				box.Controls.OfType<TextBox>().Single().Text = answer;
				((Button)box.AcceptButton).PerformClick();
			};
			answering.Start();
			Click(path);
			answering.Dispose();
		}

		public List<AxisControl> Rows
		{
			get { return Form.Controls.OfType<AxisControl>().Where(r => !r.IsDisposed).OrderBy(r => r.Top).ToList(); }
		}

		public static AxisForm View(AxisControl row)
		{
			return (AxisForm)typeof(AxisControl).GetField("amcForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);
		}

		public static AxAxisMediaControl Video(AxisControl row)
		{
			return View(row).Controls.OfType<AxAxisMediaControl>().First();
		}

		/// <summary>Raises a control's Click as a mouse click does.</summary>
		public static void UserClick(Control control)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		public static T Part<T>(Control row, string name) where T : Control
		{
			return (T)row.Controls[name];
		}

		public string Status
		{
			get { return Form.Controls.OfType<StatusStrip>().First().Items[0].Text; }
		}

		/// <summary>The repository's stubs folder, found upwards from the test's output folder.</summary>
		public static string Stubs
		{
			get {
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
				return Path.Combine(dir.FullName, "stubs");
			}
		}

		/// <summary>Runs a command to its end and returns its exit code.</summary>
		public static int Run(string file, string arguments)
		{
			using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false })) {
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		public void Dispose()
		{
			if (Form != null && !Form.IsDisposed) {
				// The program's listener lives as long as its process: stopped here, so that the next
				// test's window can take the same port.
				((System.Net.Sockets.TcpListener)typeof(MainForm).GetField("TcpRead", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form)).Stop();
				Form.Close();
				Form.Dispose();
			}
			Pump(0.1);
			Directory.Delete(RecordDir, true);
		}
	}
}

namespace AxisVideo.Tests
{
	/// <summary>The camera stand-in (stubs/camera.py) serving on a loopback address while it lives.</summary>
	public sealed class CameraStandIn : IDisposable
	{
		readonly Process process;

		public CameraStandIn(string ip, string password = "pass", string resolutions = "1280x720,640x360")
		{
			process = Process.Start(new ProcessStartInfo(Path.Combine(AppDriver.Stubs, "camera.py"),
				"serve --ip " + ip + " --password " + password + " --resolutions \"" + resolutions + "\"") { UseShellExecute = false, RedirectStandardError = true });
			process.ErrorDataReceived += (s, e) => { };
			process.BeginErrorReadLine();
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!Answers(ip, 21) && DateTime.Now < end) Thread.Sleep(100);
		}

		public static bool Answers(string ip, int port)
		{
			try {
				using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient()) client.Connect(ip, port);
				return true;
			} catch (System.Net.Sockets.SocketException) {
				return false;
			}
		}

		public static void Motion(string ip, int port)
		{
			Assert.Equal(0, AppDriver.Run(Path.Combine(AppDriver.Stubs, "camera.py"), "motion --ip " + ip + " --port " + port));
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}
}
