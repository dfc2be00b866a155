/*
 * Drives the main window through AppDriver: it writes a settings and camera setup, starts the
 * form, clicks menu paths, and reads the results back from menu texts, form properties, camera
 * rows, the log and the saved setup file. Every test names a port of its own (7101 to 7111, with
 * 7004 as the default), and Listening checks that the program answers on that port after start.
 * Exit tests also stop private timers and set private flags by reflection to show that shutdown
 * still ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace AxisVideo.Tests
{
	/// <summary>The jobs of the main window: start, settings, camera rows, menus and About.</summary>
	public class MainFormTests
	{
		/// <summary>
		/// One camera row on loopback with a title, a resolution and view bounds; several tests
		/// read these exact values back from the row, its view and the stream URL.
		/// </summary>
		const string Camera = "<AxisControl ip=\"127.0.0.1\" title=\"Gate\" resolution=\"640x480\" left=\"30\" top=\"40\" width=\"400\" height=\"300\" />";

		static bool Listening(int port)
		{
			// Only tells whether something accepts a connection on the loopback port; the tests
			// use it to see that the program's own listener is up on the configured port.
			return CameraStandIn.Answers("127.0.0.1", port);
		}

		static string StreamUrl(AxisControl row)
		{
			// The row's stream address is read from MediaURL on the stub media control inside the
			// row's view.
			return AppDriver.Video(row).MediaURL;
		}

		/// <summary>
		/// null means no setup file exists; the second case has a camera but no AxisVideo element.
		/// Both must fall back to mjpeg, the default fps, 60 s record time and port 7004, and the
		/// file must exist after start.
		/// </summary>
		[Theory]
		[InlineData(null)]
		[InlineData("<structure><AxisControl ip=\"127.0.0.1\" /></structure>")]
		public void FirstStartCreatesTheSetupFileAndUsesDefaults(string setupWithoutProgramSettings)
		{
			using (AppDriver app = new AppDriver()) {
				if (setupWithoutProgramSettings != null) File.WriteAllText(app.SetupFile, setupWithoutProgramSettings);
				app.Start();
				Assert.True(File.Exists(app.SetupFile));
				Assert.Equal("MediaType(mjpeg)", app.Menu("Camera", "MediaType").Text);
				Assert.Equal("fps(default)", app.Menu("Camera", "fps").Text);
				Assert.Equal("RecordTime(60)sec", app.Menu("Camera", "RecordTime").Text);
				Assert.False(app.Menu("Camera", "TcpConfirmation").Checked);
				Assert.False(app.Menu("Camera", "RecordTime").Visible);
				// The camera in the second case still becomes a row even though its setup has no
				// program settings.
				Assert.Equal(setupWithoutProgramSettings == null ? 0 : 1, app.Rows.Count);
				Assert.True(Listening(7004));
				Assert.Contains("-------------- start --------------", app.Log);
			}
		}

		[Fact]
		public void StartAppliesTheSettingsAndBuildsOneRowPerCamera()
		{
			// duration is in seconds: 20 here must come back as DurationMs 20000.
			string settings = "enablerecord=\"True\" tcpconfirmation=\"True\" mediatype=\"h264\" fps=\"5\" port=\"7101\" duration=\"20\" left=\"10\" top=\"20\"";
			using (AppDriver app = new AppDriver(settings, Camera + "<AxisControl ip=\"127.0.0.2\" />")) {
				MainForm form = app.Start();
				Assert.Equal("MediaType(h264)", app.Menu("Camera", "MediaType").Text);
				Assert.Equal("fps(5)", app.Menu("Camera", "fps").Text);
				Assert.Equal(20000UL, form.DurationMs);
				Assert.True(form.NeedTcpConfirmation);
				Assert.True(form.EnableRecord);
				Assert.Equal(new[] { 10, 20 }, new[] { form.Left, form.Top });
				Assert.True(Listening(7101));
				Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, app.Rows.Select(r => r.Ip));
				Assert.Equal("Gate", AppDriver.Part<TextBox>(app.Rows[0], "tbTitle").Text);
				Assert.Equal("640x480", AppDriver.Part<ComboBox>(app.Rows[0], "cbResolution").Text);
				// The view window takes its bounds from the row's left, top, width and height
				// attributes.
				Assert.Equal(new[] { 30, 40, 400, 300 }, new[] { AppDriver.View(app.Rows[0]).Left, AppDriver.View(app.Rows[0]).Top, AppDriver.View(app.Rows[0]).Width, AppDriver.View(app.Rows[0]).Height });
			}
		}

		[Fact]
		public void SaveSettingsWritesTheSettingsAndEveryRow()
		{
			using (AppDriver app = new AppDriver("enablerecord=\"True\" port=\"7102\" left=\"10\" top=\"20\"", Camera)) {
				app.Start();
				app.Click("Camera", "fps", "15");
				app.Click("Camera", "MediaType", "mpeg4");
				// The 2min entry is saved as a duration of 120, in seconds.
				app.Click("Camera", "RecordTime", "2min");
				app.Click("Camera", "TcpConfirmation");
				AppDriver.Part<TextBox>(app.Rows[0], "tbTitle").Text = "Yard";
				AppDriver.Part<CheckBox>(app.Rows[0], "cbRecord").Checked = true;
				app.Click("File", "SaveSettings");

				XmlDocument xml = new XmlDocument();
				xml.Load(app.SetupFile);
				XmlElement sett = (XmlElement)xml.GetElementsByTagName("AxisVideo")[0];
				Assert.Equal(new[] { "15", "mpeg4", "120", "True", "True", "10", "20" },
					new[] { "fps", "mediatype", "duration", "tcpconfirmation", "enablerecord", "left", "top" }.Select(sett.GetAttribute));
				XmlElement row = (XmlElement)xml.GetElementsByTagName("AxisControl")[0];
				// GetAttribute gives "" for a missing attribute, so the expected empty show means
				// the unshown row writes no show value, or an empty one.
				Assert.Equal(new[] { "127.0.0.1", "Yard", "640x480", "True", "", "30", "40", "400", "300" },
					new[] { "ip", "title", "resolution", "record", "show", "left", "top", "width", "height" }.Select(row.GetAttribute));
			}
		}

		[Fact]
		public void ExitRemovesTheCamerasAndLogsFinish()
		{
			using (AppDriver app = new AppDriver("port=\"7103\"", Camera)) {
				app.Start();
				AxisControl row = app.Rows[0];
				app.Click("File", "Exit");
				AppDriver.Pump(3, () => app.Form.IsDisposed);
				Assert.True(row.IsDisposed);
				// Exit disposes every row before the form goes, and the last line of the log ends
				// with "> finish".
				Assert.EndsWith("> finish", app.Log.Trim());
			}
		}

		[Fact]
		public void ExitEndsWhenATickLeftTheTimersStopped()
		{
			using (AppDriver app = new AppDriver("port=\"7110\"", Camera)) {
				app.Start();
				AxisControl row = app.Rows[0];
				// A tick that throws midway leaves its timer stopped, and no tick comes after it.
				object[] parts = { app.Form, row, AppDriver.View(row) };
				foreach (object part in parts) ((Timer)Field(part, "timer1").GetValue(part)).Stop();
				bool hung = false;
				using (Timer watchdog = new Timer { Interval = 3000 }) {
					// If exit still waits after 3 s, the watchdog records a hang and sets
					// TerminatedComplete on every part so the test can finish; the assertion then
					// fails, so exit must end without any further tick of those timers.
					watchdog.Tick += (s, e) => {
						hung = true;
						foreach (object part in parts) Field(part, "TerminatedComplete").SetValue(part, true);
					};
					watchdog.Start();
					app.Click("File", "Exit");
					AppDriver.Pump(3, () => app.Form.IsDisposed && parts.All(p => ((Control)p).IsDisposed));
				}
				Assert.False(hung);
				Assert.True(parts.All(p => ((Control)p).IsDisposed));
			}
		}

		[Fact]
		public void ExitLeavesAShownViewThatTheFinalizerReleasesWithoutWaiting()
		{
			using (AppDriver app = new AppDriver("port=\"7111\"", Camera.Replace("/>", "show=\"True\" />"))) {
				app.Start();
				AxisForm view = AppDriver.View(app.Rows[0]);
				Assert.True(view.Visible);
				app.Click("File", "Exit");
				AppDriver.Pump(3, () => app.Form.IsDisposed);
				// A view that is shown stays undisposed after exit, so releasing it is left to its
				// finalizer.
				Assert.False(view.IsDisposed);
				// As the end of the run would: Dispose(false) on the finalizer's own thread, while this
				// thread pumps no messages.
				MethodInfo dispose = typeof(AxisForm).GetMethod("Dispose", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);
				System.Threading.Thread finalizer = new System.Threading.Thread(() => dispose.Invoke(view, new object[] { false }));
				finalizer.Start();
				bool returned = finalizer.Join(3000);
				// On a timeout, TerminatedComplete is set so the blocked thread can return before
				// the test fails.
				if (!returned) Field(view, "TerminatedComplete").SetValue(view, true);
				Assert.True(returned);
			}
		}

		static FieldInfo Field(object part, string name)
		{
			// NonPublic with Instance finds private fields declared on the part's own runtime
			// type; a name that is not there gives null, and the GetValue or SetValue call that
			// follows then throws.
			return part.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		[Fact]
		public void AddCameraCopiesTheLastIpAndRemoveCameraDropsTheLastRow()
		{
			using (AppDriver app = new AppDriver("port=\"7104\"", "<AxisControl ip=\"127.0.0.3\" />")) {
				app.Start();
				app.Click("Camera", "AddCamera");
				// A new row copies the IP of the last row and takes the next two-digit channel, 01
				// here.
				AppDriver.Wait(3, () => app.Rows.Count == 2, "the new row");
				Assert.Equal("127.0.0.3", app.Rows[1].Ip);
				Assert.Equal("01", AppDriver.Part<Label>(app.Rows[1], "lbChannel").Text);
				// The RemoveCamera entry names the channel of the last row; once no rows are left,
				// it is replaced by "no camera in use".
				Assert.Equal("RemoveCamera 01", app.Menu("Camera", "RemoveCamera").Text);

				app.Click("Camera", "RemoveCamera");
				AppDriver.Wait(3, () => app.Rows.Count == 1, "the row to go");
				Assert.Equal("RemoveCamera 00", app.Menu("Camera", "RemoveCamera").Text);
				app.Click("Camera", "RemoveCamera");
				AppDriver.Wait(3, () => app.Rows.Count == 0, "the last row to go");
				Assert.Equal("no camera in use", app.Menu("Camera", "no camera").Text);
			}
		}

		[Fact]
		public void MediaTypeFpsAndRecordTimeSetEveryStreamUrlAndTheClipLength()
		{
			using (AppDriver app = new AppDriver("port=\"7105\"", Camera + "<AxisControl ip=\"127.0.0.2\" />")) {
				MainForm form = app.Start();
				app.Click("Camera", "fps", "20");
				Assert.Equal("fps(20)", app.Menu("Camera", "fps").Text);
				Assert.Equal(20, form.Fps);
				foreach (MediaType type in new[] { MediaType.mpeg4, MediaType.h264, MediaType.mjpeg }) {
					app.Click("Camera", "MediaType", type.ToString());
					Assert.Equal("MediaType(" + type + ")", app.Menu("Camera", "MediaType").Text);
					// A row with a resolution gets "&resolution=640x480" before the fps part, and
					// a row without one gets only "&fps=20"; both are added to the base URL for
					// the media type.
					Assert.Equal(AxisMediaType.CompleteURL("127.0.0.1", type) + "&resolution=640x480&fps=20", StreamUrl(app.Rows[0]));
					Assert.Equal(AxisMediaType.CompleteURL("127.0.0.2", type) + "&fps=20", StreamUrl(app.Rows[1]));
				}
				Assert.StartsWith("axrtsphttp://127.0.0.1/axis-media/media.amp?videocodec=h264", AxisMediaType.CompleteURL("127.0.0.1", MediaType.h264));
				Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi?camera=1", AxisMediaType.CompleteURL("127.0.0.1", MediaType.mjpeg));
				app.Click("Camera", "fps", "default");
				// With fps set to default, nothing is appended to the base URL.
				Assert.Equal(AxisMediaType.CompleteURL("127.0.0.2", MediaType.mjpeg), StreamUrl(app.Rows[1]));
				app.Click("Camera", "RecordTime", "30sec");
				Assert.Equal("RecordTime(30)sec", app.Menu("Camera", "RecordTime").Text);
				Assert.Equal(30000UL, form.DurationMs);
			}
		}

		[Theory]
		[InlineData("fps=\"50\" duration=\"5\" port=\"7106\"", "fps(30)", "RecordTime(10)sec")]
		[InlineData("fps=\"30\" duration=\"40000\" port=\"7107\"", "fps(30)", "RecordTime(36000)sec")]
		public void FpsAndRecordTimeAreKeptWithinTheirBounds(string settings, string fps, string recordTime)
		{
			using (AppDriver app = new AppDriver(settings)) {
				app.Start();
				Assert.Equal(fps, app.Menu("Camera", "fps").Text);
				Assert.Equal(recordTime, app.Menu("Camera", "RecordTime").Text);
			}
		}

		[Fact]
		public void RowIpTitleAndChannelClick()
		{
			using (AppDriver app = new AppDriver("port=\"7108\"", Camera)) {
				app.Start();
				AxisControl row = app.Rows[0];
				TextBox ip = AppDriver.Part<TextBox>(row, "tbDomain");
				ip.Text = "127.0.0.5";
				Assert.Equal("127.0.0.5", row.Ip);
				Assert.StartsWith("http://127.0.0.5/", StreamUrl(row));
				Assert.Equal("00_127.0.0.5", row.FileNamePrefix);
				ip.Text = "127.0.0";
				// An address with only three parts leaves Ip empty.
				Assert.Equal("", row.Ip);

				int collapsed = row.Height;
				// A click on the channel label expands the row, and a second click returns it to
				// exactly its collapsed height.
				AppDriver.UserClick(AppDriver.Part<Label>(row, "lbChannel"));
				Assert.True(row.Height > collapsed);
				AppDriver.UserClick(AppDriver.Part<Label>(row, "lbChannel"));
				Assert.Equal(collapsed, row.Height);
			}
		}

		[Fact]
		public void AboutOnAnUnregisteredCopyShowsTheRegistrationText()
		{
			using (AppDriver app = new AppDriver("port=\"7109\"")) {
				app.Start();
				app.Click("Help", "About");
				// Single also checks that About opened exactly one window.
				About about = Application.OpenForms.OfType<About>().Single();
				Assert.True(about.Visible);
				Assert.True(about.textBox2.Visible);
				Assert.Null(about.okButton.Image);
				about.okButton.PerformClick();
				// OK only hides the window, so the next About shows the same instance again.
				Assert.False(about.Visible);
				app.Click("Help", "About");
				Assert.True(about.Visible);
			}
		}
	}
}
