/*
 * Covers two helpers from the Common namespace: rewriting one attribute inside an HTML tag string,
 * and ordering files by content when one or both of them are missing.
 */
using System;
using System.IO;
using System.Reflection;
using Common;
using Xunit;

namespace AxisVideo.Tests
{
	/// <summary>Helpers in src/Common that the program carries beside its jobs.</summary>
	public class CommonTests
	{
		[Fact]
		public void ParSetValueChangesTheCallersTagText()
		{
			// The tag is left open, with no closing bracket, so ParSetValue must work on a bare
			// attribute list: an attribute that is present has its value replaced in place, and an
			// absent one is appended after a single space.
			string tag = "<img src=\"a.png\" width=\"10\"";
			Txt.ParSetValue(ref tag, "width", "20");
			Assert.Equal("<img src=\"a.png\" width=\"20\"", tag);
			Txt.ParSetValue(ref tag, "height", "5");
			Assert.Equal("<img src=\"a.png\" width=\"20\" height=\"5\"", tag);
		}

		[Fact]
		public void Compare256bytesIsConsistentForMissingFiles()
		{
			// Common.Files is looked up by name in the program's assembly, and GetMethod without
			// binding flags finds only public members, so Compare256bytes must be public; Invoke
			// with a null target also requires it to be static.
			MethodInfo compare = typeof(MainForm).Assembly.GetType("Common.Files").GetMethod("Compare256bytes");
			Func<string, string, int> Compare = (a, b) => (int)compare.Invoke(null, new object[] { new FileInfo(a), new FileInfo(b) });
			string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), other = missing + "-other", present = Path.GetTempFileName();
			try {
				// Two missing files count as equal whatever their names, and a missing file sorts
				// before an existing one: -1 one way round, 1 the other.
				Assert.Equal(0, Compare(missing, missing));
				Assert.Equal(0, Compare(missing, other));
				Assert.Equal(0, Compare(other, missing));
				Assert.Equal(-1, Compare(missing, present));
				Assert.Equal(1, Compare(present, missing));
			} finally {
				File.Delete(present);
			}
		}
	}
}
