/*
 * Supplies IComparer adapters: one orders FileInfo objects by creation time, and a generic one
 * wraps any Comparison<T> delegate so it can be used where an IComparer<T> is required.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Common
{
    class FileInfoCreationTimeComparer : IComparer<FileInfo>
    {
        public int Compare(FileInfo f1, FileInfo f2)
        {
            return f1.CreationTime.CompareTo(f2.CreationTime);
        }
    }

    class ComparisonComparer<T> : IComparer<T>
    {
        private readonly Comparison<T> comparison;

        public ComparisonComparer(Comparison<T> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException("comparison");
            this.comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            return comparison(x, y);
        }
    }
}
