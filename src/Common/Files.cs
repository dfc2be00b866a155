/*
 * Compares and groups files on disk. GroupDubbed sorts a list into buckets by name, last write
 * time, length or a content fingerprint, and keeps only the buckets that hold two or more files.
 * Hash256, Get256bytes and Compare256bytes look only at the first and last 256 bytes of a file.
 * Different checks the lengths first and then compares sampled 100000-byte blocks. The static
 * Compare methods match the two delegate shapes, so they can be passed as sort callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Common
{
    class Files
    {
        public delegate int CompareFiles(FileInfo f1, FileInfo f2);
        public delegate int CompareFilesExt(FileInfoExt f1, FileInfoExt f2);

        /// <summary>
        /// Any GroupBy other than the four keywords throws ArgumentException. Time and length keys
        /// are their string forms, and content keys come from Hash256, so every missing file shares
        /// the key "-1" and every unopenable file shares "-2", and such files can land in one
        /// group.
        /// </summary>
        public static List<List<FileInfo>> GroupDubbed(List<FileInfo> L, string GroupBy)
        {
            List<List<FileInfo>> Result = new List<List<FileInfo>>();
            IEnumerable<IGrouping<string, FileInfo>> Dubs = null;

            switch (GroupBy)
            {
                case "Name":
                    Dubs = L.GroupBy(a => a.Name).ToList();
                    break;

                case "Time":
                    Dubs = L.GroupBy(a => a.LastWriteTimeUtc.ToString()).ToList();
                    break;

                case "Length":
                    Dubs = L.GroupBy(a => a.Length.ToString()).ToList();
                    break;

                case "Content":
                    Dubs = L.GroupBy(a => Hash256(a)).ToList();
                    break;

                default:
                    throw new ArgumentException("wrong keyword in GroupDubbed", "GroupBy");
            }

            foreach (var D in Dubs)
            {
                Result.Add(new List<FileInfo>());
                foreach (var x in D)
                    Result[Result.Count - 1].Add(x);
            }
            // A list with no duplicates yields an empty result.
            Result.RemoveAll(a => (a.Count < 2) || (a == null));
                        
            return Result;
        }


        /// <summary>
        /// Orders by name, then length, then UTC last write time; two files both named a.txt with
        /// equal lengths are ordered by their times.
        /// </summary>
        public static int CompareNameLengthTime(FileInfo f1, FileInfo f2)
        {
            int c = f1.Name.CompareTo(f2.Name);
            if (c == 0) c = f1.Length.CompareTo(f2.Length);
            if (c == 0) c = f1.LastWriteTimeUtc.CompareTo(f2.LastWriteTimeUtc);
            return c;
        }

        public static int CompareName(FileInfo f1, FileInfo f2)
        { return f1.Name.CompareTo(f2.Name); }

        public static int CompareHash(FileInfoExt f1, FileInfoExt f2)
        { return f1.Hash.CompareTo(f2.Hash); }
        
        public static int CompareCreationTime(FileInfo f1, FileInfo f2)
        { return f1.CreationTime.CompareTo(f2.CreationTime); }

        public static int CompareLastWriteTime(FileInfo f1, FileInfo f2)
        { return f1.LastWriteTimeUtc.CompareTo(f2.LastWriteTimeUtc); }


        /// <summary>
        /// Missing or unopenable files count as not equal, because Different returns true for them.
        /// </summary>
        public static bool Equal(string FileName1, string FileName2)
        { return !Different(FileName1, FileName2); }

        
        /// <summary>
        /// MD5 runs over the first bytes followed by the last bytes, not the whole file. A 100-byte
        /// file gives Count 100, a2 stays all zeros, and the hash covers those 100 bytes plus 100
        /// zeros. A 300-byte file gives the first 256 and the last 256 bytes, which overlap.
        /// </summary>
        public static string Hash256(FileInfo f)
        {
            if (!f.Exists) return "-1";

            FileStream FS;
            try
            {
                FS = new FileStream(f.FullName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return "-2";
            }

            int Count = 256;
            if (FS.Length < Count)
                Count = (int)FS.Length;
            byte[] a1 = new byte[Count], a2 = new byte[Count];
            FS.Read(a1, 0, Count);
            if (FS.Length > Count)
            {
                FS.Seek(-Count, SeekOrigin.End);
                FS.Read(a2, 0, Count);
            }
            FS.Close();
            
            byte[] b = new byte[a1.Length + a2.Length];
            a1.CopyTo(b, 0);
            a2.CopyTo(b, a1.Length);
            MD5CryptoServiceProvider hs = new MD5CryptoServiceProvider();
            b = hs.ComputeHash(b);
            string str = "";
            // Each byte becomes two lowercase hex digits, giving a 32-character string.
            for (int i = 0; i < b.Length; i++)
                str += b[i].ToString("x2");
            return str;
        }


        /// <summary>
        /// Returns null for a missing or unopenable file; otherwise the same head-and-tail bytes
        /// that Hash256 digests, 2*Count long.
        /// </summary>
        public static byte[] Get256bytes(FileInfo f)
        {
            if (!f.Exists) return null;

            FileStream FS;
            try
            {
                FS = new FileStream(f.FullName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return null;
            }

            int Count = 256;
            if (FS.Length < Count)
                Count = (int)FS.Length;
            byte[] a1 = new byte[Count], a2 = new byte[Count];
            FS.Read(a1, 0, Count);
            if (FS.Length > Count)
            {
                FS.Seek(-Count, SeekOrigin.End);
                FS.Read(a2, 0, Count);
            }
            FS.Close();

            return a1.Concat(a2).ToArray();
        }     

        
        /// <summary>
        /// A missing file orders before an existing one, and two paths that match after trimming
        /// and ignoring case are equal. If the first file can't be opened the result is -1, and if
        /// only the second can't be opened it is 1. Otherwise files order by length, and equal
        /// lengths order by the first differing byte of the head, then of the tail.
        /// </summary>
        public static int Compare256bytes(FileInfo f1, FileInfo f2)
        {
            if (!f1.Exists)
                return f2.Exists ? -1 : 0;
            if (!f2.Exists)
                return 1;

            if (f1.FullName.Trim().Equals(f2.FullName.Trim(), Txt.IgnoreCase))
                return 0;

            FileStream FS1;
            try
            {
                FS1 = new FileStream(f1.FullName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return -1;
            }

            FileStream FS2;
            try
            {
                FS2 = new FileStream(f2.FullName, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                FS1.Close();
                return 1;
            }

            int Comparison = FS1.Length.CompareTo(FS2.Length);

            // Count is taken from FS1 alone; the byte comparisons only run when both lengths are
            // equal.
            int Count = 256;
            if (FS1.Length < Count)
                Count = (int)FS1.Length;
            byte[] a1 = new byte[Count], a2 = new byte[Count];

            if (Comparison == 0)
            {
                FS1.Read(a1, 0, Count);                
                FS2.Read(a2, 0, Count);                
                for (int i = 0; i < Count; i++)
                {
                    Comparison = a1[i].CompareTo(a2[i]);
                    if (Comparison != 0) break;
                }
            }
            
            if ((Comparison == 0) && (FS1.Length > Count))
            {
                FS1.Seek(-Count, SeekOrigin.End);
                FS2.Seek(-Count, SeekOrigin.End);
                FS1.Read(a1, 0, Count);
                FS2.Read(a2, 0, Count);
                for (int i = 0; i < Count; i++)
                {
                    Comparison = a1[i].CompareTo(a2[i]);
                    if (Comparison != 0) break;
                }
            }           

            FS1.Close();
            FS2.Close();
            return Comparison;
        }     


        /// <summary>
        /// Returns true for a missing or unopenable file or for differing lengths, and false for
        /// the same path; otherwise it compares blocks of equal-length files.
        /// </summary>
        public static bool Different(string FileName1, string FileName2)
        {
            if (!File.Exists(FileName1)) return true;
            if (!File.Exists(FileName2)) return true;
            if (FileName1.Trim().Equals(FileName2.Trim(), Txt.IgnoreCase)) return false;

            FileStream FS1;
            try
            {
                FS1 = new FileStream(FileName1, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return true;
            }

            FileStream FS2;
            try
            {
                FS2 = new FileStream(FileName2, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                FS1.Close();
                return true;
            }

            long L1 = FS1.Length;
            long L2 = FS2.Length;

            if (L1 != L2)
            {
                FS1.Close();
                FS2.Close();
                return true;
            }
            
            int Count = 100000;
            if (L1 < Count) Count = (int)L1;

            Int64
                StepCount = 100 * Count,
                MaxCount =  16000000000; 

            // Example: two 1000000-byte files give Count 100000 and StepCount 1000000. The first
            // pass reads bytes 0 to 99999 and seeks by 0. The second pass reads bytes 100000 to
            // 199999, then i (1000000) reaches the length and the loop stops with false.
            if (L1 < StepCount)
                StepCount = 10 * Count;

            Int64 i = 0;
            while (i < MaxCount)
            {                
                byte[] a1 = new byte[Count], a2 = new byte[Count];
                FS1.Read(a1, 0, Count);
                FS2.Read(a2, 0, Count);
                // Any block that differs ends the comparison with true.
                if (!Common.Other.ByteArrayCompare(a1, a2))
                {
                    FS1.Close();
                    FS2.Close();
                    return true;
                }

                if (i >= L1)
                    break;

                // The seek is relative to the current position, so each skip grows by StepCount
                // after every block read.
                FS1.Seek(i, SeekOrigin.Current);
                FS2.Seek(i, SeekOrigin.Current);
                i += StepCount;
            }

            FS1.Close();
            FS2.Close();
            return false;
        }
    }
    
}
