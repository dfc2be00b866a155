using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AxAXISMEDIACONTROLLib;
using Xunit;

namespace AxisVideo.Tests
{
	/// <summary>The jobs of the main window: start, settings, camera rows, menus and About.</summary>
	public class MainFormTests
	{
		const string Camera = "<AxisControl ip=\"127.0.0.1\" title=\"Gate\" resolution=\"640x480\" left=\"30\" top=\"40\" width=\"400\" height=\"300\" />";

		static bool Listening(int port)
		{
			try {
				using (TcpClient client = new TcpClient()) client.Connect("127.0.0.1", port);
				return true;
			} catch (SocketException) {
				return false;
			}
		}

		static string StreamUrl(AxisControl row)
		{
			Form view = row.FindForm().OwnedForms.OfType<AxisForm>().First(f => f.Text != null && f.Controls.OfType<AxAxisMediaControl>().Any() && ReferenceEquals(f, ViewOf(row)));
			return view.Controls.OfType<AxAxisMediaControl>().First().MediaURL;
		}

		static AxisForm ViewOf(AxisControl row)
		{
			return (AxisForm)typeof(AxisControl).GetField("amcForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(row);
		}

		[Fact]
		public void FirstStartCreatesTheSetupFileAndUsesDefaults()
		{
			using (AppDriver app = new AppDriver()) {
				app.Start();
				Assert.True(File.Exists(app.SetupFile));
				Assert.Equal("MediaType(mjpeg)", app.Menu("Camera", "MediaType").Text);
				Assert.Equal("fps(default)", app.Menu("Camera", "fps").Text);
				Assert.Equal("RecordTime(60)sec", app.Menu("Camera", "RecordTime").Text);
				Assert.False(app.Menu("Camera", "TcpConfirmation").Checked);
				Assert.False(app.Menu("Camera", "RecordTime").Visible);
				Assert.Empty(app.Rows);
				Assert.True(Listening(7004));
				Assert.Contains("-------------- start --------------", app.Log);
			}
		}

		[Fact]
		public void StartAppliesTheSettingsAndBuildsOneRowPerCamera()
		{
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
				Assert.Equal(new[] { 30, 40, 400, 300 }, new[] { ViewOf(app.Rows[0]).Left, ViewOf(app.Rows[0]).Top, ViewOf(app.Rows[0]).Width, ViewOf(app.Rows[0]).Height });
				Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi?camera=1", AxisMediaType.CompleteURL("127.0.0.1", MediaType.mjpeg));
			}
		}
	}
}
