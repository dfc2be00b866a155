/*
 * Tests the camera view end to end: showing live video, cyclic recording into clips, motion
 * messages that decide which clips are kept, archive playback with its timeline, and cleanup when
 * the disk fills. The stub media control stands in for the video, so a clip is a text file with
 * one line per frame holding its position in milliseconds, and tests measure time and length from
 * those lines. The two disk tests run the program as a separate chrooted process on a small
 * loop-mounted image and judge only its log and the clips left behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AxAXISMEDIACONTROLLib;
using Xunit;

namespace AxisVideo.Tests
{
	/// <summary>Live view, recording, motion confirmation, archive playback and disk space.</summary>
	public class ViewTests
	{
		static readonly Regex ClipName = new Regex(@"^0\d_127\.0\.0\.\d_\d{8}-\d{6}\.asf$");

		static string[] Clips(AppDriver app, string prefix)
		{
			// Sorting by name puts the clips of one channel prefix in time order.
			return Directory.GetFiles(app.RecordDir, prefix + "_*.asf").Select(Path.GetFileName).OrderBy(n => n).ToArray();
		}

		static void MouseEvent(Control control, string raise, int x, int y)
		{
			// OnMouseClick and OnMouseMove are protected, so they are called by reflection with a
			// left-button event at x, y.
			typeof(Control).GetMethod(raise, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		[Fact]
		public void ShowPlaysTheCameraAndReportsItsErrorOnce()
		{
			using (AppDriver app = new AppDriver("debug=\"True\" fps=\"5\" port=\"7121\"", "<AxisControl ip=\"127.0.0.1\" title=\"Gate\" />")) {
				app.Start();
				AxisControl row = app.Rows[0];
				CheckBox show = AppDriver.Part<CheckBox>(row, "cbShow");
				AxisForm view = AppDriver.View(row);
				show.Checked = true;
				Assert.True(view.Visible);
				// With no camera listening, the error arrives as status text starting with the
				// channel prefix and mentioning a refused connection.
				AppDriver.Wait(5, () => app.Status.StartsWith("00_"), "the camera's error");
				string error = app.Status;
				Assert.Contains("refused", error);
				AppDriver.Pump(3);
				// Three more seconds of retries must not add the same error to the log a second
				// time.
				Assert.Single(Regex.Matches(app.Log, Regex.Escape(error)));

				using (new CameraStandIn("127.0.0.1")) {
					AppDriver.Wait(5, () => app.Status == "00_Playing", "00_Playing");
					// The title carries the frame rate from fps="5" once frames arrive.
					AppDriver.Wait(8, () => view.Text == "Gate 00 5fps", "the title with the frame rate");
					AppDriver.Wait(12, () => app.Status == "", "the status text to clear");
				}

				view.Close();
				// Closing the view only hides it and unchecks Show on the row.
				Assert.False(view.IsDisposed);
				Assert.False(view.Visible);
				Assert.False(show.Checked);
			}
		}

		[Fact]
		public void RecordWritesANewClipEveryRecordTime()
		{
			using (new CameraStandIn("127.0.0.1"))
			using (AppDriver app = new AppDriver("enablerecord=\"True\" duration=\"10\" port=\"7122\"", "<AxisControl ip=\"127.0.0.1\" record=\"True\" />")) {
				app.Start();
				AppDriver.Wait(5, () => Clips(app, "00").Length == 1, "the first clip");
				AppDriver.Wait(15, () => Clips(app, "00").Length == 2, "the second clip");
				string[] clips = Clips(app, "00");
				Assert.All(clips, c => Assert.Matches(ClipName, c));
				TimeSpan apart = DateTime.ParseExact(clips[1].Substring(13, 15), "yyyyMMdd-HHmmss", null) - DateTime.ParseExact(clips[0].Substring(13, 15), "yyyyMMdd-HHmmss", null);
				// duration 10 starts a new clip every 10 s; up to 2.5 s of slack is allowed.
				Assert.InRange(apart.TotalSeconds, 10, 12.5);
				// No fps setting leaves the stub at its 30 frames per second, so 10 to 12 s of
				// clip is 300 to 360 lines.
				Assert.InRange(File.ReadAllLines(Path.Combine(app.RecordDir, clips[0])).Length, 10 * 30, 12 * 30);
				string secondClip = Path.Combine(app.RecordDir, clips[1]);
				AppDriver.Wait(2, () => new FileInfo(secondClip).Length > 0, "the second clip's first frame");
				// FileShare.ReadWrite is needed because the stub keeps the second clip open for
				// writing.
				using (StreamReader second = new StreamReader(new FileStream(secondClip, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
					Assert.InRange(int.Parse(second.ReadLine()), 1, 999);
			}
		}

		[Fact]
		public void MotionFromACameraKeepsItsClipsAndTheOthersAreDeleted()
		{
			string settings = "enablerecord=\"True\" duration=\"10\" tcpconfirmation=\"True\" port=\"7123\"";
			using (new CameraStandIn("127.0.0.1"))
			using (new CameraStandIn("127.0.0.2"))
			using (AppDriver app = new AppDriver(settings, "<AxisControl /><AxisControl ip=\"127.0.0.1\" record=\"True\" /><AxisControl ip=\"127.0.0.2\" record=\"True\" />")) {
				app.Start();
				AppDriver.Wait(5, () => Clips(app, "01").Length == 1 && Clips(app, "02").Length == 1, "the first clips");
				string kept = Clips(app, "01")[0], dropped = Clips(app, "02")[0];
				CameraStandIn.Motion("127.0.0.1", 7123);
				CameraStandIn.Motion("127.0.0.9", 7123);
				// Without motion, channel 02's first clip is deleted; channel 01's confirmed clip
				// is kept.
				AppDriver.Wait(30, () => !File.Exists(Path.Combine(app.RecordDir, dropped)), "the unconfirmed clip to go");
				AppDriver.Pump(2);
				Assert.True(File.Exists(Path.Combine(app.RecordDir, kept)));
				Assert.Contains("01 (motion)", app.Log);
				Assert.Contains("Tcp from 127.0.0.9 (motion)", app.Log);
				Assert.DoesNotContain("02 (motion)", app.Log);
			}
		}

		[Fact]
		public void PlayFilePlaysTheArchiveInOrderAndTheTimelineJumps()
		{
			using (AppDriver app = new AppDriver("enablerecord=\"True\" port=\"7124\"", "<AxisControl ip=\"127.0.0.1\" record=\"True\" />")) {
				string[] clips = new string[3];
				for (int i = 0; i < 3; i++) {
					clips[i] = Path.Combine(app.RecordDir, "00_127.0.0.1_2026010" + (i + 1) + "-120000.asf");
					// Each clip is 90 lines at 30 fps, and its last line, 90 * 1000 / 30 = 3000,
					// gives the stub a 3000 ms duration, hence "3sec" in the title; the write
					// times are 3, 2 and 1 hours back.
					File.WriteAllLines(clips[i], Enumerable.Range(1, 90).Select(f => (f * 1000 / 30).ToString()));
					File.SetLastWriteTime(clips[i], DateTime.Now.AddHours(i - 3));
				}
				app.Start();
				AxisControl row = app.Rows[0];
				CheckBox record = AppDriver.Part<CheckBox>(row, "cbRecord"), playFile = AppDriver.Part<CheckBox>(row, "cbPlayFile");
				playFile.Checked = true;
				// Play file and Record exclude each other: checking Play file clears Record.
				Assert.False(record.Checked);
				Assert.True(AppDriver.View(row).Visible);

				AxAxisMediaControl video = AppDriver.Video(row);
				List<string> played = new List<string>();
				AppDriver.Wait(20, () => {
					// Records each new MediaFile once, as the view moves from clip to clip, until
					// the third clip is more than 500 ms in.
					if (video.MediaFile != "" && video.MediaFile != played.LastOrDefault()) played.Add(video.MediaFile);
					return played.Count == 3 && video.Duration64 > 0 && video.CurrentPosition64 > 500;
				}, "three clips played");
				Assert.Equal(clips, played);
				Assert.Matches(@"^00_127\.0\.0\.1 \(\d/3sec\)$", AppDriver.View(row).Text);

				PictureBox timeline = AppDriver.View(row).Controls.OfType<PictureBox>().Single();
				MouseEvent(timeline, "OnMouseClick", timeline.Width / 2, 2);
				// A click in the middle of the top band seeks within the current clip: half of
				// 3000 ms, with 1400 to 1700 ms allowed for timing.
				Assert.InRange(video.CurrentPosition64, 1400UL, 1700UL);
				MouseEvent(timeline, "OnMouseClick", timeline.Width / 4, timeline.Height - 2);
				// A click at a quarter of the bottom band picks a time between the write times of
				// clips[0] and clips[1], and clips[1] is loaded.
				AppDriver.Wait(4, () => video.MediaFile == clips[1], "the clip at the clicked time");
				MouseEvent(timeline, "OnMouseMove", timeline.Width / 4, timeline.Height - 2);
				string tip = (string)typeof(AxisForm).GetField("tooltipMsg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDriver.View(row));
				// The tooltip text parses as that clicked time, about 135 minutes back.
				Assert.InRange(DateTime.Parse(tip), DateTime.Now.AddMinutes(-137), DateTime.Now.AddMinutes(-133));

				playFile.Checked = false;
				Assert.False(record.Checked);
				playFile.Checked = true;
				record.Checked = true;
				// Unchecking Play file does not check Record again, and checking Record clears
				// Play file.
				Assert.False(playFile.Checked);
			}
		}

		/// <summary>
		/// Runs the program itself on a small disk and returns its log and clips once done says so.
		/// Mono's DriveInfo reads the free space of the path's root, "/", so the program runs
		/// chrooted into a 4 MiB ext2 image, with the system's folders bound in a mount namespace
		/// of its own; prepare fills the record folder first.
		/// </summary>
		static string RunOnSmallDisk(Action<string> prepare, Func<string, bool> done)
		{
			string root = Path.Combine(Path.GetTempPath(), "axisvideo-disk-" + Guid.NewGuid().ToString("N"));
			string rec = Path.Combine(root, "rec"), registry = Path.Combine(root, "home/.mono/registry/CurrentUser/software/");
			Directory.CreateDirectory(root);
			// mkfs -m 0 reserves no blocks, so all of the 4 MiB image is free to the program; the
			// image is then mounted over root.
			Assert.Equal(0, AppDriver.Run("sh", "-c 'truncate -s 4M " + root + ".img && mkfs.ext2 -q -m 0 " + root + ".img && mount -o loop " + root + ".img " + root + "'"));
			try {
				Directory.CreateDirectory(rec);
				Directory.CreateDirectory(registry + "axis communications/axis media control sdk");
				// Mono keeps the registry as files under HOME; with HOME=/home inside the chroot,
				// these files give the media control's recording_dir as /rec and store the coded
				// key "unregistered".
				File.WriteAllText(registry + "axis communications/axis media control sdk/values.xml", "<values><value name=\"recording_dir\" type=\"string\">/rec</value></values>");
				Directory.CreateDirectory(registry + "axisvideo");
				File.WriteAllText(registry + "axisvideo/values.xml", "<values><value name=\"key\" type=\"string\">" + Common.Txt.SimpleCodeString("unregistered") + "</value></values>");
				File.WriteAllText(Path.Combine(rec, "AxisVideo.xml"), "<structure><AxisVideo port=\"7125\" /></structure>");
				// Today's log file is created ahead so that the single *_log_.txt file read
				// afterwards exists and holds the program's lines after "prepared".
				File.WriteAllText(Path.Combine(rec, DateTime.Now.ToString("yyyyMMdd") + "_AxisVideo_log_.txt"), "prepared" + Environment.NewLine);
				// Only folders that exist are bound, the stub folder among them; each gets an
				// empty mount point inside the image.
				string[] binds = new[] { "/bin", "/lib", "/lib64", "/usr", "/etc", "/var", "/dev", "/proc", "/tmp", Path.GetDirectoryName(AppDriver.Stubs) }.Where(Directory.Exists).ToArray();
				foreach (string bind in binds) Directory.CreateDirectory(root + bind);
				prepare(rec);
				// Inside its own mount namespace from unshare -m, the script binds each folder
				// under root, then replaces itself with mono running the program chrooted, so the
				// binds never reach the host.
				string script = "root=$1; exe=$2; shift 2; for d in \"$@\"; do mount --rbind \"$d\" \"$root$d\"; done; exec chroot \"$root\" env HOME=/home mono \"$exe\"";
				using (Process program = Process.Start(new ProcessStartInfo("unshare", "-m sh -c '" + script + "' sh " + root + " " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AxisVideo.exe") + " " + string.Join(" ", binds)) { UseShellExecute = false })) {
					AppDriver.Wait(20, () => done(rec), "the disk check");
					// The program may still be running when done is met, so it is killed before
					// the results are read.
					if (!program.HasExited) program.Kill();
					program.WaitForExit();
				}
				return File.ReadAllText(Directory.GetFiles(rec, "*_log_.txt").Single()) + string.Join("\n", Directory.GetFiles(rec, "*.asf").Select(Path.GetFileName).OrderBy(n => n));
			} finally {
				// A lazy unmount lets the image be detached even if something inside it is still
				// in use.
				AppDriver.Run("umount", "-l " + root);
				File.Delete(root + ".img");
			}
		}

		[Fact]
		public void LowDiskSpaceDeletesTheOldestClipsFirst()
		{
			string clip = "00_127.0.0.1_2026010{0}-120000.asf";
			string result = RunOnSmallDisk(rec => {
				for (int i = 0; i < 10; i++) {
					// Ten 370 KiB clips take about 3.6 MiB of the 4 MiB image, with the oldest
					// written at index 0.
					File.WriteAllBytes(Path.Combine(rec, string.Format(clip, i)), new byte[370 * 1024]);
					File.SetLastWriteTime(Path.Combine(rec, string.Format(clip, i)), DateTime.Now.AddHours(i - 10));
				}
			}, rec => Directory.GetFiles(rec, "*.asf").Length < 10);
			// The two oldest clips, 0 and 1, are the ones deleted, and the remaining names end the
			// result in order.
			Assert.EndsWith(string.Join("\n", Enumerable.Range(2, 8).Select(i => string.Format(clip, i))), result);
		}

		[Fact]
		public void NoFreeSpaceAtAllLogsItAndCloses()
		{
			string result = RunOnSmallDisk(rec => {
				try {
					// Writes until the disk refuses with an IOException.
					using (FileStream fill = File.Create(Path.Combine(rec, "fill")))
						while (true) fill.Write(new byte[4096], 0, 4096);
				} catch (IOException) {
				}
				// A last free block or two still take small files of their own.
				try {
					for (int i = 0; i < 100; i++) File.WriteAllBytes(Path.Combine(rec, "fill" + i), new byte[1024]);
				} catch (IOException) {
				}
			}, rec => File.ReadAllText(Directory.GetFiles(rec, "*_log_.txt").Single()).Contains("finish"));
			// With no space to free, the program logs that the record path cannot be used and then
			// finishes, which is what done waits for.
			Assert.Contains("the record path: \"/rec\" cannot be used !", result);
		}
	}
}
