/*
 * Holds a FileInfo together with its Files.Hash256 value, computed once at construction.
 */
using System.IO;

namespace Common
{
	internal class FileInfoExt
	{
		public FileInfo Info;

		public string  Hash;

		public FileInfoExt(FileInfo F)
		{
			Info = F;
			Hash = Files.Hash256(Info);
		}
	}
}
