/*
 * Static helpers for a Windows Forms program: text wrapping and cleanup, fragment search and
 * replace, HTML attribute edits, hex conversion, file and log writing, folder walking, registry
 * settings and a reversible character coding. Several file methods report their outcome as a
 * string that is empty or starts with "ok:", "error:" or "missed.", and callers test that string
 * instead of catching exceptions. ReplaceText drives SearchText, which calls the IndexOfSubText
 * overloads and uses a regex or a plain search for each fragment. The program's short file name,
 * taken from the entry assembly, names the registry key, the default log file and the SparePath
 * folder. Log appends within the process are serialized on one shared lock object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Linq;

namespace Common
{
	/// <summary>
	/// text processing methods
	/// </summary>
	public class Txt
	{

		#region Constants

		private const byte codeLen = 16;
		/// <summary>
		/// Parallel tables: the character at index i of codeHex is written as the character at
		/// index i of codeLex, so SimpleCodeString and SimpleDeCodeString translate hex digits back
		/// and forth by position. The sixteen entries in each table are all distinct, which keeps
		/// the mapping reversible.
		/// </summary>
		private static char[] codeHex = new char[]{'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};
		/// <summary>
		/// The first character of a coded string is also drawn from this table, and its char code
		/// becomes the XOR key.
		/// </summary>
		private static char[] codeLex = new char[]{'w','e','r','u','o','a','s','z','x','c','v','n','m','-','+',':'};
		#endregion

		#region Variables

		/// <summary>
		/// work in debug mode with MessageBoxes?
		/// </summary>
		public static bool Debug = true;

		/// <summary>
		/// show messages from function Txt.ReplaceText in message boxes or not 
		/// (may be changed in each application before processing of each text)
		/// </summary>
		public static bool DebugText = false;

		/// <summary>
		/// flag determines whether to ignore case while comparing strings
		/// </summary>
		public static StringComparison IgnoreCase = StringComparison.OrdinalIgnoreCase;

		#endregion

		#region Methods

		#region Another methods

		/// <summary>
		/// Check if string is a valid IP address
		/// </summary>
		/// <param name="ipString">IP address string to test</param>
		/// <returns>
		/// False if <paramref name="ipString"/> is not an IP address else True
		/// </returns>
		public static bool ValidateIPv4( string ipString )
		{
			// Null is rejected before any parsing.
			if( ipString == null ) {
				return false;
			}
			// Requiring exactly three dots rejects shorter dotted forms such as "10.1", which
			// IPAddress.TryParse also accepts, so only four-part addresses reach the parser.
			if( ipString.Count( c => c == '.' ) != 3 ) {
				return false;
			}
			bool res;
			try {
				System.Net.IPAddress address;
				// Any exception from parsing is turned into false, so the method never throws.
				res = System.Net.IPAddress.TryParse( ipString , out address );
			} catch {
				res = false;
			}
			return res;
		}

		/// <summary>
		/// Get the machine identifier
		/// </summary>
		/// <exception cref="KeyNotFoundException"/>
		/// <returns>
		/// The machine identifier as a string
		/// </returns>
		public static string GetMachineGuid()
		{
			// The value is read from the 64-bit registry view of HKLM, so a 32-bit process gets
			// the same value as a 64-bit one and not the redirected view.
			string location = @"SOFTWARE\Microsoft\Cryptography";
			string name = @"MachineGuid";
			using( RegistryKey localMachineX64View = RegistryKey.OpenBaseKey( RegistryHive.LocalMachine , RegistryView.Registry64 ) ) {
				using( RegistryKey cryptographyKey = localMachineX64View.OpenSubKey( location ) ) {
					if( cryptographyKey == null ) {
						// A missing key throws KeyNotFoundException, while a missing value throws
						// IndexOutOfRangeException; LicInfo lets both propagate to its caller.
						throw new KeyNotFoundException( string.Format( @"Key Not Found: {0}" , location ) );
					}
					object machineGuid = cryptographyKey.GetValue( name );
					if( machineGuid == null ) {
						throw new IndexOutOfRangeException( string.Format( @"Index Not Found: {0}" , name ) );
					}
					return machineGuid.ToString();
				}
			}
		}
		#endregion

		#region Methods to work with files

		/// <summary>
		/// save text in file and create backup file (file name + «.bak»)
		/// </summary>
		/// <param name="FileName">file to be uodated</param>
		/// <param name="newBody">text to add</param>
		/// <param name="encodingName">name of encoding ("" => encoding of current file, "utf-8", "cp1251", etc.)</param>
		/// <param name="decodingMode">decodingMode</param>
		/// <returns>"" or error message or information message</returns>
		public static string SaveTextCreateBak( string FileName , string newBody , string encodingName , Decoding decodingMode )
		{
			// Result is also the out parameter of ReadFile, so it must still be empty after the
			// read for the save to go on.
			string Result = "";
			string BakFile = FileName + ".bak";
			// An existing backup ends the call before anything is touched, so repeated saves keep
			// the backup made by the first one.
			if( File.Exists( BakFile ) ) {
				//программа уже вносила изменения в этот файл. бэкап её не должен быть затёрт
				Result = "error: File already exists " + BakFile;
				return Result;
			}
			Encoding oldFileEncoding;
			// oldFileEncoding receives the encoding the reader ended up using, which can differ
			// from encodingName when the file carries a byte order mark.
			string oldBody = ReadFile( FileName , encodingName , out Result , out oldFileEncoding );
			if( Result != "" ) {
				return Result;
			}
			Encoding newFileEncoding;
			// Picks the output encoding: CodeToCode converts to encodingName, or keeps the old
			// encoding when the name is empty; CodeToUtf8 forces UTF-8; Default uses
			// Encoding.Default; Keep and any other value keep the file's own encoding.
			switch( decodingMode ) {
				case Decoding.CodeToCode:
					newFileEncoding = encodingName == "" ? oldFileEncoding : Encoding.GetEncoding( encodingName );
					break;
				case Decoding.CodeToUtf8:
					newFileEncoding = Encoding.UTF8;
					break;
				case Decoding.Default:
					newFileEncoding = Encoding.Default;
					break;
				case Decoding.Keep:
					newFileEncoding = oldFileEncoding;
					break;
				default:
					newFileEncoding = oldFileEncoding;
					break;
			}
			// The same text in the same encoding skips the write and creates no backup, so an
			// unchanged file does not block a later save.
			if( oldBody == newBody && oldFileEncoding == newFileEncoding ) {
				Result = "missed. File not changed: " + FileName;
				return Result;
			}
			try {
				// The original is renamed to the backup before writing. If WriteFile then fails,
				// the content is left only in the .bak file, and the returned message is prefixed
				// with the file name.
				File.Move( FileName , BakFile );
				WriteFile( FileName , newBody , out Result , newFileEncoding );
				if( Result == "" ) {
					Result = "ok: " + FileName;
				} else {
					Result = FileName + " : " + Result;
				}
			} catch( Exception ex ) {
				Result = "error: " + ex.Message;
			}
			return Result;
		}

		/// <summary>
		/// delete file
		/// </summary>
		/// <param name="FileName">file to delete</param>
		/// <returns>"" or error message or information message</returns>
		public static string DeleteFile( string FileName )
		{
			// File.Delete does not throw for a missing file, so a path that does not exist still
			// reports "ok:".
			string Result = "";
			try {
				File.Delete( FileName );
				Result = "ok: " + FileName;
			} catch( Exception ex ) {
				Result = "error: " + ex.Message;
			}
			return Result;
		}

		/// <summary>
		/// undo changes in file create before with SaveTextCreateBak()
		/// </summary>
		/// <param name="BakFile">backup file</param>
		/// <returns>"" or error message or information message</returns>
		public static string UndoBakFile( string BakFile )
		{
			string Result = "";
			string FileName = "";
			// The suffix test is case-insensitive through IgnoreCase, and exactly four characters
			// are cut, so "a.txt.BAK" restores "a.txt".
			if( BakFile.EndsWith( ".bak" , IgnoreCase ) ) {
				FileName = BakFile.Substring( 0 , BakFile.Length - 4 );
			} else {
				Result = "error: " + BakFile + " must end with .bak";
			}
			if( Result == "" ) {
				try {
					// The current file is deleted first because File.Move fails when the target
					// exists. If the move then fails, the current file is already gone and only
					// the .bak remains.
					File.Delete( FileName );
					File.Move( BakFile , FileName );
					Result = "ok: " + FileName;
				} catch( Exception ex ) {
					Result = "error: " + ex.Message;
				}
			}
			return Result;
		}
		#endregion

		#region Methods to work with text

		/// <summary>
		/// determine number of occurrences of the text in text
		/// </summary>
		/// <param name="Text">text</param>
		/// <param name="Word">occurrence</param>
		/// <returns>count of occurrences of occurrence in text</returns>
		public static int CountWords( string Text , string Word )
		{
			// Removing every occurrence shortens Text by count × Word.Length, so the division
			// gives the count of non-overlapping matches: Text "aaaa" with Word "aa" gives (4 − 0)
			// / 2 = 2. Word must not be empty, since its length is the divisor.
			return ( Text.Length - Text.Replace( Word , "" ).Length ) / Word.Length;
		}

		/// <summary>
		/// Clear extra blank lines
		/// </summary>
		/// <param name="Source">text to work</param>
		/// <param name="Count">leave this number of consequent blank lines at maximum</param>
		/// <returns>text without extra blank lines</returns>
		public static string RemoveExtraBlankLines( string Source , int Count )
		{
			string sh = Source;
			string CountBlankLines = "";
			// Builds Count+1 line breaks: with Count 2 the limit is three breaks in a row, which
			// means two blank lines between text lines.
			for( int i = 0; i <= Count; i++ ) {
				CountBlankLines += Environment.NewLine;
			}
			string sh0 = "";
			// The loop repeats until nothing changes, because one Replace pass removes only the
			// last of several trailing spaces before a break.
			while( sh0 != sh ) {
				sh0 = sh;
				sh = sh.Replace( " " + Environment.NewLine , Environment.NewLine );	// replace lines consisting of spaces to empty lines
			}

			sh0 = "";
			while( sh0 != sh ) {
				sh0 = sh;
				// Each pass turns Count+2 breaks into Count+1, so with Count 2 a run of six breaks
				// shrinks to three once the loop settles.
				sh = sh.Replace( CountBlankLines + Environment.NewLine , CountBlankLines );		// not more than Count empty lines in a row
			}
			return sh;
		}

		/// <summary>
		/// replace spaces by line brakes and cut the line at LineLength
		/// </summary>
		/// <param name="Source">text to be splitted to lines</param>
		/// <param name="LineLength">minimum line length</param>
		/// <returns>splitted text to lines</returns>
		public static string LineHtml( string Source , int LineLength )
		{
			// returns processed text

			// it is impossible to process scripts
			if( Source.IndexOf( "<script" , IgnoreCase ) >= 0 ) {
				// Text that contains script, pre or PHP blocks is returned untouched, because the
				// line joining below would alter their content.
				return Source;
			}
			// it is impossible to process lines
			if( Source.IndexOf( "<pre" , IgnoreCase ) >= 0 ) {
				return Source;
			}
			// it is impossible to process PHP scripts
			if( Source.IndexOf( "<?php" , IgnoreCase ) >= 0 ) {
				return Source;
			}

			// replace unnecessary gaps
			string sh = Source.Trim().Replace( Environment.NewLine , " " );

			//split images and references, insert line breaks before HTML tags <img>, <a>, <br>
			sh = Regex.Replace( sh , "<img " , " <img " , RegexOptions.IgnoreCase );
			// Padding the img, a and br tags with a leading space makes each of them a separate
			// word after the split below, where the break logic looks for them.
			sh = Regex.Replace( sh , "<a " , " <a " , RegexOptions.IgnoreCase );
			sh = Regex.Replace( sh , "<br" , " <br" , RegexOptions.IgnoreCase );

			// delete more than one space in a row
			sh = new Regex( @"\s+" ).Replace( sh , @" " );

			// A LineLength of 0 skips wrapping, so the text stays on one line apart from the
			// blank-line cleanup.
			if( LineLength != 0 ) {

				string[] words = sh.Split( ' ' );		// create an array of separate words
				sh = "";		// this variable will keep a new text
				int pos = 0;		// it keeps the position of the last break line added to the new text

				for( int i = 0; i < words.Length; i++ ) {

					// The length is tested before a word is added, so a line ends only once it
					// already exceeds LineLength. Example with LineLength 5: "abc" plus " de"
					// gives "abc de" (6 characters), so the next word starts a new line.
					if( sh.Length - pos > LineLength ) {
						// if the length of the string (sh) from the start without the last line break
						//  bigger than maximum length
						sh += Environment.NewLine;
						pos = sh.Length;
					} else {
						if( i != 0 ) {
							sh += " ";
						}
					}

					sh += words[i];

					if( i < words.Length - 1 ) {
						// if this is not the last word, then try to break combination of image and reference after them
						if( words[i + 1].Equals( "<img" , IgnoreCase ) || words[i + 1].Equals( "<a" , IgnoreCase ) || words[i + 1].StartsWith( "<br" , IgnoreCase ) ) {
							// A line break follows any word that comes just before an img, a or br
							// tag, so these tags begin a line; pos is reset so the length count
							// restarts there.
							sh += Environment.NewLine;
							pos = sh.Length;
						}
					}
				} // for
			} // MaxLineLength != 0

			// Delete unnecessary line brakes
			sh = RemoveExtraBlankLines( sh , 2 );
			return sh;
		}

		/// <summary>
		/// replace spaces by line brakes and cut the line at LineLength
		/// </summary>
		/// <param name="Source">text to be splitted to lines</param>
		/// <param name="LineLength">minimum line length</param>
		/// <returns>splitted text to lines</returns>
		public static string LineString( string Source , int LineLength )
		{
			// returns processed text

			// replace unnecessary gaps
			string sh = Source.Trim().Replace( Environment.NewLine , " " );

			// delete more than one space in a row
			sh = new Regex( @"\s+" ).Replace( sh , @" " );

			// Wrapping works as in LineHtml but with no tag handling and no blank-line cleanup.
			// All whitespace was already collapsed to single spaces, so the only line breaks in
			// the result are the ones added here.
			if( LineLength != 0 ) {

				string[] words = sh.Split( ' ' );		// create an array of separate words
				sh = "";		// this variable will keep a new text
				int pos = 0;		// it keeps the position of the last break line added to the new text

				for( int i = 0; i < words.Length; i++ ) {

					if( sh.Length - pos > LineLength ) {
						// if the length of the string (sh) from the start without the last line break
						//  bigger than maximum length
						sh += Environment.NewLine;
						pos = sh.Length;
					} else {
						if( i != 0 ) {
							sh += " ";
						}
					}
					sh += words[i];
				} // for
			} // MaxLineLength != 0

			return sh;
		}

		/// <summary>
		/// read text, which has given encoding, from file
		/// </summary>
		/// <param name="FileName">file to read</param>
		/// <param name="encodingName">name of encoding («utf-8», «windows-1251», etc.)</param>
		/// <param name="Result">OUT «» or error message</param>
		/// <param name="FileEncoding">OUT file encoding</param>
		/// <returns>text from file</returns>
		public static string ReadFile( string FileName , string encodingName , out string Result , out Encoding FileEncoding )
		{
			string sh = "";
			Result = "";
			try {
				// An unknown or empty encodingName makes GetEncoding throw, and the reader then
				// starts from Encoding.Default instead.
				FileEncoding = Encoding.GetEncoding( encodingName );
			} catch {
				FileEncoding = Encoding.Default;
			}
			try {
				// This StreamReader constructor also detects byte order marks, so CurrentEncoding
				// read after ReadToEnd reports the encoding actually used; that is why
				// FileEncoding is overwritten from it.
				StreamReader sr = new StreamReader( FileName , FileEncoding );
				sh = sr.ReadToEnd();
				FileEncoding = sr.CurrentEncoding;
				sr.Close();
			} catch( Exception ex ) {
				// On failure the returned text is empty and Result carries the message, so callers
				// must test Result and not the text.
				Result = "error: " + ex.Message;
			}
			return sh;
		}

		/// <summary>
		/// write texts to file 
		/// </summary>
		/// <param name="FileName">file to write</param>
		/// <param name="body">text to write</param>
		/// <param name="ErrorMsg">error message</param>
		/// <param name="FileEncoding">change encoding to FileEncoding</param>
		public static void WriteFile( string FileName , string body , out string ErrorMsg , Encoding FileEncoding )
		{
			ErrorMsg = "";

			// check rights to write in file
			bool newFile = true;
			// An existing file that is read-only, hidden or system is never overwritten. Here
			// newFile means "allowed to write", and ErrorMsg carries the refusal without an
			// "error:" prefix.
			if( File.Exists( FileName ) ) {
				FileAttributes attributes = File.GetAttributes( FileName );
				FileAttributes forbidden = FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System;
				newFile = ( ( attributes & forbidden ) == 0 );
				if( !newFile ) {
					ErrorMsg = "rewriting this file is forbidden";
				}
			}
			if( newFile ) {
				try {
					// With append set to false the whole content is replaced, and the writer is
					// disposed even when Write throws.
					using( StreamWriter w = new StreamWriter( FileName , false , FileEncoding ) ) {
						w.Write( body );
					}
				} catch( Exception ex ) {
					ErrorMsg = ex.Message;
				}
			}
		}
		#endregion

		#region Methods to select files in folders

		/// <summary>
		/// function for search of files
		/// </summary>
		/// <param name="folder">path to folder with subfolders</param>
		/// <param name="Pattern">searching pattern</param>
		/// <param name="IncludeSubFolders">include subfolders to search</param>
		/// <param name="DeleteEmptyFolders">delete empty folders</param>
		/// <param name="stopSearch">flag «stop searching»</param>
		/// <param name="searchErrorCount">search error count</param>
		/// <param name="ProcessFile">function to process each found file</param>
		/// <param name="Msg">messages</param>
		public static void SearchFiles( string folder , ref string Pattern , ref bool IncludeSubFolders , ref bool DeleteEmptyFolders , ref bool stopSearch , ref int searchErrorCount , ProcessString ProcessFile , ref string Msg )
		{
			// The ref flags and the counter are shared by every recursive call, so one stop flag
			// and one error count cover the whole tree. Because stopSearch refers to the caller's
			// variable, a change to it is seen at the next check.
			if( stopSearch ) {
				return;
			}
			if( IncludeSubFolders ) {
				string[] subfolders = new string[0];
				try {
					subfolders = Directory.GetDirectories( folder );
				} catch {
					// A folder that cannot be listed is counted in searchErrorCount and skipped,
					// and the walk goes on.
					searchErrorCount = searchErrorCount + 1;
				}
				if( subfolders.Length > 0 ) {
					foreach( string subfolder in subfolders ) {
						if( stopSearch ) {
							break;
						}
						// Subfolders are walked depth-first before this folder's own files, so an
						// emptied subfolder is handled, and possibly deleted, before its parent is
						// examined.
						SearchFiles( subfolder , ref Pattern , ref IncludeSubFolders , ref DeleteEmptyFolders , ref stopSearch , ref searchErrorCount , ProcessFile , ref Msg );
					}
				}
			}
			if( stopSearch ) {
				return;
			}

			string[] Files = new string[0];
			int numberOfProcessedFilesInFolder = 0;
			try {
				Files = Directory.GetFiles( folder , Pattern );
			} catch {
				searchErrorCount = searchErrorCount + 1;
			}
			foreach( string file in Files ) {
				if( stopSearch ) {
					break;
				}
				numberOfProcessedFilesInFolder++;
				string FileResult = ProcessFile( file );
				// Msg gathers one line per file from ProcessFile, in the order the files are
				// visited.
				Msg += FileResult + Environment.NewLine;
			}
			// Only folders with no file matching Pattern are candidates. Directory.Delete without
			// recursion throws for a folder that still holds other files or subfolders, and that
			// exception is swallowed, so only empty folders are removed.
			if( numberOfProcessedFilesInFolder == 0 ) {
				//empty folders are deleted if the switch «To delete empty folders» is on
				if( DeleteEmptyFolders ) {
					try {
						Directory.Delete( folder );
					} catch {
					}
				}
			}
		}
		#endregion

		#region Dialog modes methods

		/// <summary>
		/// Function shows the dialog box, that asks user about the input data
		/// </summary>
		/// <param name="title">Window title</param>
		/// <param name="promptText">Prompt</param>
		/// <param name="value">User input</param>
		/// <returns>Result of the dialog modes</returns>
		public static DialogResult InputBox( string title , string promptText , ref string value )
		{
			// The dialog is built in code on each call. value seeds the text box and is
			// overwritten with its contents whether the user pressed OK or Cancel, so callers must
			// check the returned DialogResult.
			Form form = new Form();
			Label label = new Label();
			TextBox textBox = new TextBox();
			Button buttonOk = new Button();
			Button buttonCancel = new Button();

			form.Text = title;
			label.Text = promptText;
			textBox.Text = value;

			buttonOk.Text = "OK";
			buttonCancel.Text = "Cancel";
			buttonOk.DialogResult = DialogResult.OK;
			buttonCancel.DialogResult = DialogResult.Cancel;

			// Fixed pixel layout for a 396×107 client area; the right anchors keep the text box
			// and buttons aligned to the right edge when the width changes.
			label.SetBounds( 9 , 20 , 372 , 13 );
			textBox.SetBounds( 12 , 36 , 372 , 20 );
			buttonOk.SetBounds( 228 , 72 , 75 , 23 );
			buttonCancel.SetBounds( 309 , 72 , 75 , 23 );

			label.AutoSize = true;
			textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			form.ClientSize = new Size( 396 , 107 );
			form.Controls.AddRange( new Control[] { label , textBox , buttonOk , buttonCancel } );
			// The width is reset after the label autosizes: at least 300 pixels, or wider so that
			// a long prompt fits with a 10-pixel margin.
			form.ClientSize = new Size( Math.Max( 300 , label.Right + 10 ) , form.ClientSize.Height );
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = FormStartPosition.CenterScreen;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			// Enter and Escape press the OK and Cancel buttons, and their DialogResult values
			// close the modal form.
			form.AcceptButton = buttonOk;
			form.CancelButton = buttonCancel;

			DialogResult dialogResult = form.ShowDialog();
			value = textBox.Text;
			// The form is disposed here because ShowDialog does not dispose it when it closes.
			form.Dispose();
			return dialogResult;
		}
		#endregion

		#region Methods for text search and replace

		/// <summary>
		/// func to compare processing text
		/// </summary>
		/// <param name="Text">text for comparison</param>
		/// <returns>processed text</returns>
		public delegate string Show( string Text );

		/// <summary>
		/// function for replacement of the text in the source text by the given one
		/// </summary>
		/// <param name="StartText">start text fragment</param>
		/// <param name="EndText">end text fragment</param>
		/// <param name="stringComarison">comparer for texts</param>
		/// <param name="SourceText">source text</param>
		/// <param name="StartIndex">search start position</param>
		/// <param name="NewText">new text fragment</param>
		/// <param name="Mode">replace mode</param>
		/// <returns></returns>
		public static string ReplaceText( string StartText , string EndText , StringComparison stringComarison , Regex regStartText , Regex regEndText , string SourceText , int StartIndex , string NewText , ReplaceMode Mode )
		{
			// returns processed text

			if( Mode == ReplaceMode.Between && EndText == "" ) {
				// nothing changed
				return SourceText;
			}

			// Text before StartIndex is copied as it is and never searched.
			string result = "";
			// copy text to position of first character indicated in variable «StartIndex»
			result = SourceText.Substring( 0 , StartIndex );
			// Each pass copies the gap up to the next match, writes the match according to Mode,
			// and moves StartIndex past it. Example in Replace mode with StartText "a", no
			// EndText, NewText "b" and SourceText "xaya": matches at 1 and 3 give "x"+"b", then
			// "y"+"b", the third search finds nothing, and the result is "xbyb".
			while( true ) {
				int BeginOfStartText, EndOfStartText, BeginOfEndText , EndOfEndText;
				SearchText( StartText , EndText , stringComarison , regStartText , regEndText , SourceText , StartIndex , out BeginOfStartText , out EndOfStartText , out BeginOfEndText , out EndOfEndText );				
				if( BeginOfStartText < 0 ) {
					// if the main segment to search could not be found, then
					//  copy the rest of the text
					result = result + SourceText.Substring( StartIndex );
					break;
				}
				// When an end fragment is required but none follows the last start match, that
				// start and everything after it are copied unchanged.
				if( BeginOfEndText < 0 && EndText != "" ) {
					// if the end segment to search could not found, then copy the rest of the text
					result = result + SourceText.Substring( StartIndex );
					break;
				}
				if( EndText == "" ) {
					// Without an end fragment the match is just the start fragment, so Before,
					// After and Replace act on it alone.
					EndOfEndText = EndOfStartText;
				}

				// copying text between found segments into result
				result = result + SourceText.Substring( StartIndex , BeginOfStartText - StartIndex );
				switch( Mode ) {
					// Modes:
					case ReplaceMode.Before:
						// Before keeps the whole matched span, from the start fragment through the
						// end fragment, and puts NewText in front of it.
						result += NewText + SourceText.Substring( BeginOfStartText , EndOfEndText - BeginOfStartText );
						break;
					case ReplaceMode.After:
						result += SourceText.Substring( BeginOfStartText , EndOfEndText - BeginOfStartText ) + NewText;
						break;
					case ReplaceMode.Between:
						// Between keeps both fragments and drops whatever lay between them,
						// putting NewText there instead.
						result += SourceText.Substring( BeginOfStartText , EndOfStartText - BeginOfStartText ) + NewText + SourceText.Substring( BeginOfEndText , EndOfEndText - BeginOfEndText );
						break;
					case ReplaceMode.Replace:
						// Replace drops the whole span, fragments included.
						result += NewText;
						break;
				}
				// The search resumes after the end of the match, so text that was already
				// processed is not searched again.
				StartIndex = EndOfEndText;
			} // while
			return result;
		}


		/// <summary>
		/// search reference text in source text
		/// </summary>
		/// <param name="regStartText">regular expression for start text fragment</param>
		/// <param name="regEndText">regular expression for end text fragment</param>
		/// <param name="stringComarison">comparer for texts</param>
		/// <param name="StartText">start text fragment</param>
		/// <param name="EndText">end text fragment</param>
		/// <param name="SourceText">source text</param>
		/// <param name="StartIndex">search start position</param>
		/// <param name="BeginOfStartText">OUT start position of the start text fragment</param>
		/// <param name="EndOfStartText">OUT end position of the start text fragment</param>
		/// <param name="BeginOfEndText">OUT the start position of the end text fragment</param>
		/// <param name="EndOfEndText">OUT end position of the end text fragment</param>
		public static void SearchText( string StartText , string EndText , StringComparison stringComarison , Regex regStartText , Regex regEndText , string SourceText , int StartIndex , out int BeginOfStartText , out int EndOfStartText , out int BeginOfEndText , out int EndOfEndText )
		{
			// returns
			//   BeginOfStartText - found element beginning 
			//   EndOfStartText - items end, non-inclusive
			//   BeginOfEndText — the beginning of the second element found (EndText)
			//   EndOfEndText — its end, also non-inclusive
			// if BeginOfStartText = -1 the element is not found
			// if BeginOfEndText = -1 the element is not found

			BeginOfStartText = -1;
			// Every output starts at -1 and stays there for any part that is not found. An empty
			// StartText leaves all four at -1, so ReplaceText copies the text unchanged.
			EndOfStartText = -1;
			BeginOfEndText = -1;
			EndOfEndText = -1;

			if( StartText.Length > 0 ) {
				int lengthOfSubText;
				BeginOfStartText = IndexOfSubText( StartText , regStartText , stringComarison , SourceText , StartIndex , out lengthOfSubText );
				if( BeginOfStartText < 0 ) {
					return;
				}
				EndOfStartText = BeginOfStartText + lengthOfSubText;
				if( EndText.Length > 0 ) {
					// The end fragment is searched only from the end of the start fragment, so the
					// two never overlap. An empty EndText string skips this search even when
					// regEndText is given.
					BeginOfEndText = IndexOfSubText( EndText , regEndText , stringComarison , SourceText , EndOfStartText , out lengthOfSubText );
					if( BeginOfEndText < 0 ) {
						return;
					}
					EndOfEndText = BeginOfEndText + lengthOfSubText;
				}
			}
		} // end SearchText


		/// <summary>
		/// search position of character sub-string in source string
		/// </summary>
		/// <param name="SubText">sub-string of source</param>
		/// <param name="regSubText">regular expression for source sub-string</param>
		/// <param name="stringComarison">comparing mode</param>
		/// <param name="SourceText">source string to search</param>
		/// <param name="StartIndex">start position to search</param>
		/// <param name="LengthOfSubText">OUT length of sub-string</param>
		/// <returns>position of sub-string in source string or -1 if sub-string is not found</returns>
		public static int IndexOfSubText( string SubText , Regex regSubText , StringComparison stringComarison , string SourceText , int StartIndex , out int LengthOfSubText )
		{
			// A null regex selects a plain comparison with stringComarison; otherwise the regex is
			// used and SubText and stringComarison are ignored.
			if( regSubText == null ) {
				return IndexOfSubText( SubText , stringComarison , SourceText , StartIndex , out LengthOfSubText );
			}
			return IndexOfRegexSubText( regSubText , SourceText , StartIndex , out LengthOfSubText );
		}

		/// <summary>
		/// search position of character sub-string in source string
		/// work in comparing mode stringComarison
		/// </summary>
		/// <param name="SubText">sub-string of source</param>
		/// <param name="stringComarison">comparing mode</param>
		/// <param name="SourceText">source string to search</param>
		/// <param name="StartIndex">start position to search</param>
		/// <param name="LengthOfSubText">OUT length of sub-string</param>
		/// <returns>position of sub-string in source string or -1 if sub-string is not found</returns>
		public static int IndexOfSubText( string SubText , StringComparison stringComarison , string SourceText , int StartIndex , out int LengthOfSubText )
		{
			LengthOfSubText = SubText.Length;
			// An empty SubText reports not found, instead of letting IndexOf match at StartIndex
			// as it would for an empty string.
			if( LengthOfSubText > 0 ) {
				return SourceText.IndexOf( SubText , StartIndex , stringComarison );
			}
			return -1;
		}

		/// <summary>
		/// search position of character sub-string in source string with regular expression
		/// (work in RegularExpressions mode)
		/// </summary>
		/// <param name="SubText">regular expression for sub-string of source</param>
		/// <param name="SourceText">source string to search</param>
		/// <param name="StartIndex">start position to search</param>
		/// <param name="LengthOfSubText">OUT length of sub-string</param>
		/// <returns>position of sub-string in source string or -1 if sub-string is not found</returns>
		public static int IndexOfRegexSubText( Regex SubText , string SourceText , int StartIndex , out int LengthOfSubText )
		{
			LengthOfSubText = 0;
			// Matching starts at StartIndex, and the reported length is the match's own length, so
			// one pattern can match fragments of different sizes.
			Match mt = SubText.Match( SourceText , StartIndex );
			if( mt.Success ) {
				LengthOfSubText = mt.Length;
				return mt.Index;
			}
			return -1;
		}

		/// <summary>
		/// get lines selected in TextBox
		/// </summary>
		/// <param name="tb">TextBox, where selected lines are</param>
		/// <returns>array of strings, which are selected in TextBox</returns>
		public static string[] SelectedLines( TextBox tb )
		{
			// An empty selection yields an array holding one empty string, not an empty array.
			return tb.SelectedText.Split( new string[] { Environment.NewLine } , StringSplitOptions.None );
		}

		#endregion

		#region Methods to parse HTML tags

		/// <summary>
		/// in given HTML-tag text returns value of tag parameter
		/// (pars.set PARAMETER="value")
		/// </summary>
		/// <param name="Text">HTML-tag text</param>
		/// <param name="Name">name of parameter to return</param>
		/// <returns>value of tag parameter</returns>
		public static string ParValue( string Text , string Name )
		{
			// Name is put into the pattern unescaped, so it is read as regex syntax and matched
			// case-sensitively. The lazy .*? stops at the first closing quote, and only the first
			// match counts.
			string result = Regex.Match( Text , Name + "=\".*?\"" ).Value;
			if( result != "" ) {
				// deleting name of parameter and «="» in beginning of string,
				//  «"» - in the end
				result = result.Substring( Name.Length + 2 );
				// Example: for Text <img src="a.png"> and Name src, the match src="a.png" loses
				// five characters at the front and one at the end, which leaves a.png.
				result = result.Substring( 0 , result.Length - 1 );
			}
			return result;
		}


		/// <summary>
		/// in text of given tag change the value of parameter
		/// </summary>
		/// <param name="Text">text to change (string)</param>
		/// <param name="Name">name of parameter (string)</param>
		/// <param name="Value">new value of parameter (string)</param>
		public static void ParSetValue( ref string Text , string Name , string Value )
		{
			string oldValue = ParValue( Text , Name );	// old value (before new)
			// An empty value cannot be told apart from a missing parameter, so that case goes to
			// the else branch. When a value is found, every occurrence of the old pair is
			// replaced, not only the first.
			if( oldValue != "" ) {
				// there was such parameter with such value
				Text = Text.Replace( "" + Name + "=\"" + oldValue + "\"" , "" + Name + "=\"" + Value + "\"" );
			} else {
				// there was no such parameter
				Text = Text.Replace( "" + Name + "=\"\"" , "" );
				// Empty Name="" pairs are removed first so that the parameter is not duplicated,
				// and then the new pair is appended at the very end of Text.
				Text = Text + " " + Name + "=\"" + Value + "\"";
			}
		}
		#endregion

		#region Methods designed to work with text presented in hexadecimal format

		/// <summary>
		/// delete non-hexademical characters in string
		/// insert gaps between bytes
		/// </summary>
		/// <param name="rawHex">source string</param>
		/// <returns>prepared line</returns>
		public static string ClearHex( string rawHex )
		{
			// Only the uppercase digits 0-9 and A-F survive; lowercase letters are dropped along
			// with everything else.
			char[] hexValues = new char[] { '0' , '1' , '2' , '3' , '4' , '5' , '6' , '7' , '8' , '9' , 'A' , 'B' , 'C' , 'D' , 'E' , 'F' };
			string hexOnly = "";
			for( int i = 0; i < rawHex.Length; i++ ) {
				foreach( char t in hexValues ) {
					if( t == rawHex[i] ) {
						hexOnly = hexOnly + t;
					}
				}
			}
			// An odd count drops the last digit so that every byte has two digits.
			if( hexOnly.Length % 2 != 0 ) {
				hexOnly = hexOnly.Substring( 0 , hexOnly.Length - 1 );
			}
			string outString = "";
			// A space follows every pair, including the last one. Example: "0a-1F-2" keeps 0, 1, F
			// and 2 and becomes "01 F2 ".
			for( int i = 0; i < hexOnly.Length; i++ ) {
				outString = outString + hexOnly[i];
				if( ( i + 1 ) % ( 2 ) == 0 ) {
					outString = outString + " ";
				}
			}
			return outString;
		}

		/// <summary>
		/// delete non-hexademical characters in string
		/// insert:
		///  - gaps; 
		///  - line breaks
		/// </summary>
		/// <param name="rawHex">source string</param>
		/// <param name="lineLength">length of a line</param>
		/// <returns>prepared line</returns>
		public static string ClearHex( string rawHex , int lineLength )
		{
			string sh = ClearHex( rawHex );
			string outString = "";
			// Each byte takes three characters, so a break after every lineLength×3 characters
			// puts lineLength bytes on each line. With lineLength 2, "01 F2 A0 " breaks after "01
			// F2 ".
			if( lineLength > 0 ) {
				for( int i = 0; i < sh.Length; i++ ) {
					outString = outString + sh[i];
					if( ( i + 1 ) % ( lineLength * 3 ) == 0 ) {
						outString = outString + Environment.NewLine;
					}
				}
			} else {
				// A lineLength of zero or less keeps everything on one line.
				outString = sh;
			}

			return outString;
		}

		/// <summary>
		/// convert hexadecimal string to binary data
		/// </summary>
		/// <param name="Hex">hexadecimal string</param>
		/// <returns>string converted to binary data</returns>
		public static byte[] HexToBytes( string Hex )
		{
			// Splitting the cleaned text on spaces leaves an empty last piece from the trailing
			// space, and the length check skips it. Lowercase digits were already removed by
			// ClearHex.
			string[] hexes = ClearHex( Hex ).Split( ' ' );
			byte[] bytes = new byte[0];
			foreach( string s in hexes ) {
				string sh = s.Trim();
				if( sh.Length == 2 ) {
					int lastindex = bytes.Length;
					// The array grows by one element for each parsed byte.
					Array.Resize( ref bytes , lastindex + 1 );
					string bh = sh;
					bytes[lastindex] = Convert.ToByte( bh , 16 );
				}
			}
			return bytes;
		}		// end HexToBytes

		/// <summary>
		/// convert binary data to hexadecimal string
		/// </summary>
		/// <param name="Data">binary data</param>
		/// <param name="lineLength">line length</param>
		/// <returns>string converted to hex</returns>
		public static string BytesToHex( byte[] Data , int lineLength )
		{
			// BitConverter.ToString gives uppercase pairs joined by dashes, which ClearHex strips
			// and spaces again, so the result ends with a space.
			return ClearHex( BitConverter.ToString( Data ) , lineLength );
		}		// end BytesToHex

		#endregion

		#region Methods to work with program info

		/// <summary>
		/// Путь к запущенной программе</summary>
		public static string GetProgramPath()
		{
			return Assembly.GetEntryAssembly().Location;
		}


		/// <summary>
		/// Короткое имя текущей программы
		/// </summary>
		/// <returns></returns>
		public static string GetProgramShortFileName()
		{
			// The name without its extension keys the registry, the default log name and
			// SparePath, so renaming the executable changes all three.
			return Path.GetFileNameWithoutExtension( GetProgramPath() );
		}
		#endregion

		#region Methods designed to work with files and folders

		/// <summary>
		/// Добавляет сообщение в файл
		/// </summary>
		/// <param name="Path">Путь</param>
		/// <param name="Msg">Сообщение</param>
		public static void AddMsgToFile( string Path , string Msg )
		{
			// Path may name a folder or a file. When it is not an existing folder it is split into
			// folder and file name, so "log.txt" alone gives an empty folder, which is replaced by
			// the current directory.
			string FileName = "";

			if( !Directory.Exists( Path ) ) {
				FileName = System.IO.Path.GetFileName( Path );
				try {
					Path = System.IO.Path.GetDirectoryName( Path );
				} catch {
					Path = "";
				}
			}
			if( Path == "" ) {
				Path = Directory.GetCurrentDirectory();
			}
			if( !Directory.Exists( Path ) ) {
				try {
					// A folder that cannot be created falls back to the current directory, and the
					// file name is kept.
					Directory.CreateDirectory( Path );
				} catch {
					Path = Directory.GetCurrentDirectory();
				}
			}
			if( FileName == "" ) {
				// With no file name, a daily file is used: year, month and day digits, then an
				// underscore, the program name and "_log_.txt".
				FileName = DateTime.Now.Year.ToString( "0000" ) + DateTime.Now.Month.ToString( "00" ) + DateTime.Now.Day.ToString( "00" ) + "_" + GetProgramShortFileName() + "_log_.txt";
			}
			// guardLogFile serializes appends made through this method within the process, so
			// messages from different threads are not interleaved.
			lock( guardLogFile ) {
				try {
					// The folder and file are joined with a backslash, so the path form is
					// Windows-specific. Write failures are shown only when Debug is set; otherwise
					// they pass silently.
					File.AppendAllText( Path + "\\" + FileName , Msg , Encoding.UTF8 );
				} catch( Exception ex ) {
					if( Debug ) {
						MessageBox.Show( ex.Source + ":" + ex.Message );
					}
				}
			}

			// DoEvents lets the window process pending messages, so a UI thread that logs often
			// stays responsive.
			Application.DoEvents();
		}

		/// <summary>
		/// Добавляет сообщения в файл
		/// </summary>
		/// <param name="Path">Путь</param>
		/// <param name="Msg">Сообщение</param>
		public static void AddLineToFile( string Path , string Msg )
		{
			// Each layer adds one piece: AddBugToFile adds the error id and exception,
			// AddNowToFile adds the timestamp and " > ", and this method adds the line break.
			AddMsgToFile( Path , Msg + Environment.NewLine );
		}

		/// <summary>
		/// Добавляет в файл с текущей датой
		/// </summary>
		/// <param name="Path">Путь</param>
		/// <param name="Msg">Сообщение</param>
		public static void AddNowToFile( string Path , string Msg )
		{
			AddLineToFile( Path , DateTime.Now.ToString() + " > " + Msg );
		}

		/// <summary>
		/// Добавляет баг в файл
		/// </summary>
		/// <param name="Path">Путь</param>
		/// <param name="ErrorId">ID ошибки</param>
		/// <param name="ex">Тип ошибки</param>
		public static void AddBugToFile( string Path , string ErrorId , Exception ex )
		{
			// Writes a line of the form "time > (id) Source:Message" to the file that AddMsgToFile
			// resolves.
			AddNowToFile( Path , "(" + ErrorId + ") " + ex.Source + ":" + ex.Message );
		}
		#endregion

		#region Работа со скобками
		/// <summary>
		/// Возвращает текст между первой открывающей и последней закрывающей скобками
		/// </summary>
		/// <param name="Text">Текст</param>
		public static string FromBrackets( string Text )
		{
			string sh = Text;
			// Cuts after the first "(" and before the last ")", each on its own: "f(a(b)c)d"
			// becomes "a(b)c". Text with neither bracket is returned unchanged, and a lone bracket
			// trims only its own side.
			int p = sh.IndexOf( "(" );
			if( p >= 0 ) {
				sh = sh.Substring( p + 1 );
			}
			p = sh.LastIndexOf( ")" );
			if( p >= 0 ) {
				sh = sh.Substring( 0 , p );
			}
			return sh;
		}
		#endregion

		#region Методы шифрования
		/// <summary>
		/// Простое кодирование строки
		/// </summary>
		/// <param name="Msg">Сообщение</param>
		/// <returns>Ответ</returns>
		public static string SimpleCodeString( string Msg )
		{
			string sh = "";
			string dh;
			byte[] msgBytes;
			Random r;
			char ch1, ch2;
			byte cd;
			int i;
			try {
				// Steps: take the UTF-8 bytes, pick a random key character from codeLex, XOR every
				// byte with its char code, write the bytes as hex, replace each hex digit by the
				// codeLex character at the same index, and prefix the key character.
				msgBytes = Encoding.UTF8.GetBytes( Msg );
				r = new Random();
				// A new Random on each call means the key differs between calls, so the same
				// message codes to different strings and must be compared after decoding.
				ch1 = codeLex[r.Next( 16 )];
				cd = System.Convert.ToByte( ch1 );
				// For an even key code, two random padding bytes are appended before the XOR.
				// r.Next(0, 255) yields 0 to 254, so each value fits in a byte, and
				// SimpleDeCodeString drops the padding again with the same parity test.
				if( ( cd % 2 ) == 0 ) {
					Array.Resize( ref msgBytes , msgBytes.Length + 2 );
					msgBytes[msgBytes.Length - 2] = Convert.ToByte( r.Next( 0 , 255 ) );
					msgBytes[msgBytes.Length - 1] = Convert.ToByte( r.Next( 0 , 255 ) );
				}
				for( i = 0; i < msgBytes.Length; ++i ) {
					msgBytes[i] = Convert.ToByte( (byte)msgBytes[i] ^ cd );
				}
				// The output length is one key character plus two characters per byte, padding
				// included.
				dh = BytesToHex( msgBytes , 0 ).Replace( " " , "" );
				for( i = 0; i < dh.Length; i++ ) {
					char h = dh[i];
					ch2 = codeLex[Array.IndexOf( codeHex , h )];
					sh += ch2.ToString();
				}
				sh = ch1.ToString() + sh;

			} catch( Exception ex ) {
				// Any failure is shown in a message box and yields an empty string.
				MessageBox.Show( ex.Message );
				sh = "";
			}
			return sh;
		}
		/// <summary>
		/// Простое декодирование
		/// </summary>
		/// <param name="Msg">Сообщение</param>
		/// <returns>Ответ</returns>
		public static string SimpleDeCodeString( string Msg )
		{
			// An empty input returns empty before Msg[0] is read.
			if( Msg == "" ) {
				return "";
			}
			string sh = "";
			int cd;
			byte[] msgBytes;
			string Result;
			char h;
			try {
				// The first character is the key, and its char code is the XOR value used during
				// coding.
				cd = System.Convert.ToByte( Msg[0] );
				Msg = Msg.Substring( 1 );
				for( int i = 0; i < Msg.Length; ++i ) {
					h = Msg[i];
					// A character outside codeLex gives index -1, which makes the codeHex lookup
					// throw; the catch then shows the message and returns empty.
					sh = sh + codeHex[System.Array.IndexOf( codeLex , h )].ToString();
				}
				msgBytes = HexToBytes( sh );
				if( ( cd % 2 ) == 0 ) {
					// The even-key padding added during coding is removed before the XOR. The
					// order does not matter, since each byte is handled on its own.
					Array.Resize( ref msgBytes , msgBytes.Length - 2 );
				}
				for( int i = 0; i < msgBytes.Length; ++i ) {
					msgBytes[i] = (byte)( msgBytes[i] ^ (byte)cd );
				}
				Result = System.Text.Encoding.UTF8.GetString( msgBytes );
			} catch( Exception ex ) {
				MessageBox.Show( ex.Message );
				Result = "";
			}
			return Result;
		}

		/// <summary>
		/// Создания лицензионного ключа
		/// </summary>
		/// <param name="key1">Ключ 1</param>
		/// <param name="key2">Ключ 2</param>
		/// <returns>Ответ</returns>
		public static string LicInfo( string key1 , string key2 )
		{
			// Exceptions from GetMachineGuid propagate. Only its first six characters, or fewer if
			// it is shorter, are joined with the two keys before coding, so the result varies
			// between calls like any SimpleCodeString output.
			string sh = GetMachineGuid();
			sh = sh.Substring( 0 , Math.Min( 6 , sh.Length ) );
			return SimpleCodeString( sh + key1 + key2 );
		}
		#endregion

		#region Работа с реестром


		/// <summary>
		/// Получить регистр
		/// </summary>
		/// <param name="parName">Имя параметра</param>
		/// <returns>Ключ для нужного параметра</returns>
		public static string GetReg( string parName )
		{
			// CreateSubKey opens the program's key under HKCU\Software and creates it if missing,
			// so a read never fails for a missing key, and a missing value gives the "" default.
			RegistryKey rk = Registry.CurrentUser.CreateSubKey( "Software\\" + GetProgramShortFileName() );
			string sh = (string)rk.GetValue( parName , "" );
			rk.Close();
			return sh;
		}

		/// <summary>
		/// Установка в реестр ключа
		/// </summary>
		/// <param name="parName">Имя параметра</param>
		public static void SetReg( string parName , string parValue )
		{
			RegistryKey rk = Registry.CurrentUser.CreateSubKey( "Software\\" + GetProgramShortFileName() );
			// The string is stored as a registry string value, which GetReg later reads back with
			// a string cast.
			rk.SetValue( parName , parValue );
			rk.Close();
		}

		/// <summary>
		/// Определим путь для сохранения данных программы
		/// </summary>
		/// <remarks>
		/// Если текущая папка находится на одном из доступных дисков, берётся этот диск,
		/// иначе — диск с наибольшим свободным пространством.
		/// К корню диска добавляется короткое имя программы.
		/// </remarks>
		public static string SparePath()
		{
			// выбираем папку, в которой можем записать наши данные
			string pcSavePath = "";

			// сначала смотрим силами .Net
			string folder = Directory.GetCurrentDirectory();
			// Drives that are not ready, and drive types other than fixed, removable and network,
			// are skipped, so they are never chosen.
			long maxFreeSpaceOnDisk = 0;
			foreach( DriveInfo di in DriveInfo.GetDrives() ) {
				if( !di.IsReady ) {
					continue;
				}
				if( di.DriveType != DriveType.Fixed
				 && di.DriveType != DriveType.Removable
				 && di.DriveType != DriveType.Network ) {
					continue;
				}

				// если текущая папка на этом диске:
				if( folder.StartsWith( di.Name ) ) {
					// берём этот диск
					pcSavePath = di.Name;
					// и прерываем цикл
					break;
				}

				// иначе находим самый свободный диск
				if( di.TotalFreeSpace > maxFreeSpaceOnDisk ) {
					// Drives listed before the current folder's drive can update the candidate,
					// but finding that drive overrides it and stops the loop.
					maxFreeSpaceOnDisk = di.TotalFreeSpace;
					pcSavePath = di.Name;
				}
			}// foreach

			// и добавляем путь для сохранения свойств нашей программы
			pcSavePath += GetProgramShortFileName();

			// Drive names end with a separator, so "D:\" plus the program name gives "D:\App".
			// When no drive qualifies, the result is only the program name, a path relative to the
			// current directory.
			return pcSavePath;
		}

		#endregion

		#endregion

		#region Дополнительные типы

		/// <summary>
		/// Декодировация
		/// </summary>
		public enum Decoding
		{
			/// <summary>
			/// Values read only by the switch in SaveTextCreateBak to choose the encoding of the
			/// rewritten file.
			/// </summary>
			CodeToCode = 0,
			CodeToUtf8 = 1,
			Default = 2,
			Keep = 3
		}

		/// <summary>
		/// функция обработки строки (например, файла по его имени)
		/// </summary>
		/// <param name="Text">строка для обработки</param>
		/// <returns>результат обработки</returns>
		public delegate string ProcessString( string Text );

		/// <summary>
		/// режимы замены текста внутри текста
		/// </summary>
		public enum ReplaceMode
		{
			/// <summary>
			/// Modes for ReplaceText: Before and After add NewText around the matched span, Between
			/// replaces only the text between the fragments, and Replace drops the whole span.
			/// </summary>
			Before = 0,
			After = 1,
			Between = 2,
			Replace = 3
		}

		#endregion // enum

		#region Объекты, использованные в программе

		#region Объекты для проверки доступа к файлу
		/// <summary>
		/// Lock object shared by all AddMsgToFile calls; because it is private, no outside code can
		/// take the same lock.
		/// </summary>
		private static object guardLogFile = new object();

		#endregion // Объекты, использованные в программе

		#endregion
	}
}
