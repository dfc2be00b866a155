/*
 * Covers setup mode, which the Help menu enters with a password answer: four extra Help entries
 * appear only there, and through them the setup password, the camera password and the setup file
 * can be reached. Passwords go to the store behind Txt.GetReg in coded form and are read back at
 * the next start. In setup mode each row also asks its camera for a product number and a
 * resolution list.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;
using Xunit;

namespace AxisVideo.Tests
{
	/// <summary>Setup mode: setup and camera passwords, the setup file, camera discovery.</summary>
	public class SetupTests
	{
		/// <summary>
		/// The four Help entries that setup mode shows together and that stay hidden outside it.
		/// </summary>
		static readonly string[] SetupMenus = { "ShowSetupFile", "AxisPassword", "SetupPassword", "SetupLogout" };

		static bool SetupMenusShown(AppDriver app)
		{
			// Distinct must leave a single value, so all four entries are shown or hidden
			// together, and that value must equal the form's SetupMode.
			bool[] shown = SetupMenus.Select(m => app.Menu("Help", m).Available).Distinct().ToArray();
			Assert.Single(shown);
			Assert.Equal(shown[0], app.Form.SetupMode);
			return shown[0];
		}

		[Fact]
		public void SetupPasswordShowsTheSetupMenusAndAWrongOneHidesThem()
		{
			using (AppDriver app = new AppDriver("port=\"7131\"")) {
				app.Start();
				Assert.False(SetupMenusShown(app));
				// "ava" opens setup mode while no other setup password has been stored; a wrong
				// answer also leaves setup mode, not only the logout entry.
				app.Answer("ava", "Help", "Setup");
				Assert.True(SetupMenusShown(app));
				app.Answer("wrong", "Help", "Setup");
				Assert.False(SetupMenusShown(app));
				app.Answer("ava", "Help", "Setup");
				app.Click("Help", "SetupLogout");
				Assert.False(SetupMenusShown(app));
			}
		}

		[Fact]
		public void PasswordsAreStoredCodedAndReadBackAtTheNextStart()
		{
			using (AppDriver app = new AppDriver("port=\"7132\"")) {
				app.Start();
				app.Answer("ava", "Help", "Setup");
				app.Answer("secret", "Help", "AxisPassword");
				// An empty answer does not clear the camera password: the next start still reads
				// "secret".
				app.Answer("", "Help", "AxisPassword");
				app.Answer("newsetup", "Help", "SetupPassword");
				Assert.Equal("Setup password changed", app.Status);
				// The "pw" entry does not hold the password in clear text.
				Assert.NotEqual("secret", Txt.GetReg("pw"));
				app.Form.Close();

				// The second start gets a new port.
				app.WriteSettings("port=\"7133\"");
				MainForm next = app.Start();
				Assert.Equal("secret", next.Pw);
				app.Answer("ava", "Help", "Setup");
				// Once changed, the setup password replaces "ava" completely.
				Assert.False(SetupMenusShown(app));
				app.Answer("newsetup", "Help", "Setup");
				Assert.True(SetupMenusShown(app));
			}
		}

		[Fact]
		public void ShowSetupFileOpensTheSetupFileInNotepad()
		{
			using (AppDriver app = new AppDriver("port=\"7134\"")) {
				app.Start();
				app.Answer("ava", "Help", "Setup");
				app.Click("Help", "ShowSetupFile");
				Func<string> notepad = () => Directory.GetDirectories("/proc").Select(d => Path.Combine(d, "cmdline"))
					.Select(f => { try { return File.ReadAllText(f).Replace('\0', ' '); } catch (IOException) { return ""; } })
					.FirstOrDefault(c => c.Contains("xmessage") && c.Contains(app.SetupFile));
				AppDriver.Wait(5, () => notepad() != null, "Notepad on the setup file");
				AppDriver.Run("pkill", "-f \"xmessage .*" + app.SetupFile + "\"");
			}
		}

		[Fact]
		public void SetupModeReadsTheProductNumberAndResolutionsFromTheCamera()
		{
			using (new CameraStandIn("127.0.0.1", "pass", "1280x720, A 640x480 B,640x480,320x240"))
			using (new CameraStandIn("127.0.0.2", "other"))
			using (AppDriver app = new AppDriver("port=\"7135\"", "<AxisControl ip=\"127.0.0.1\" /><AxisControl ip=\"127.0.0.2\" />")) {
				// The stored camera password is set, in coded form, before start, so it matches
				// the first camera only.
				Txt.SetReg("pw", Txt.SimpleCodeString("pass"));
				app.Start();
				Label brand = AppDriver.Part<Label>(app.Rows[0], "lbBrand"), otherBrand = AppDriver.Part<Label>(app.Rows[1], "lbBrand");
				ComboBox resolutions = AppDriver.Part<ComboBox>(app.Rows[0], "cbResolution");
				AppDriver.Pump(2);
				// Outside setup mode the camera is not asked, so the brand stays empty.
				Assert.Equal("", brand.Text);

				app.Answer("ava", "Help", "Setup");
				AppDriver.Wait(10, () => resolutions.Items.Count > 0, "the resolution list");
				Assert.Equal("P1344", brand.Text);
				// The four entries end up as three distinct sizes in their first order.
				Assert.Equal(new[] { "1280x720", "640x480", "320x240" }, resolutions.Items.Cast<string>());
				// A camera that refuses the password yields at most a one-character brand and no
				// resolutions.
				Assert.True(otherBrand.Text.Length <= 1);
				Assert.Empty(AppDriver.Part<ComboBox>(app.Rows[1], "cbResolution").Items);
			}
		}
	}
}
