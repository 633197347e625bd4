using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Shared.Core.Interfaces;

namespace Shared.Core.Common
{
    /// <summary>
    /// Base implementation of <see cref="IFileStorage"/>.
    /// </summary>
    public abstract class AbstractFileStorage : IFileStorage, IDisposable
    {
        private readonly string _strRootDirectory;
        private readonly string _strSegment;

        //Hook for subclasses if the prepending is not desired
        protected readonly bool _bPrependSegmentToKey;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AbstractFileStorage(string strRootDirectory, string strSegment, bool bPrependSegmentToKey)
        {
            _strRootDirectory = strRootDirectory;
            _strSegment = strSegment;
            _bPrependSegmentToKey = bPrependSegmentToKey;
        }

        public abstract bool Exists(string strName);

        public abstract bool TryGetSize(string strName, out long iSize);

        public abstract Stream Read(string strName);

        public abstract void Remove(string strName);

        public abstract void Write(string strName, Action<Stream> writeToStream, bool bCheckIfExists);

        public abstract IEnumerable<string> GetFiles();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
        }

        public string RootDir
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strRootDirectory; }
        }

        public string Segment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strSegment; }
        }

        public string SegmentPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetSegmentPath(_strRootDirectory, _strSegment); }
        }

        /// <summary>
        /// Returns the actual path to the segment directory.
        /// </summary>
        /// <param name="strRootDirectory">Root directory.</param>
        /// <param name="strSegment">The name of the sub-directory inside the root directory that must be used.</param>
        /// <returns>The path.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSegmentPath(string strRootDirectory, string strSegment)
        {
            // A null, empty or whitespace segment means files live directly in the root.
            return string.IsNullOrWhiteSpace(strSegment) ? strRootDirectory : Path.Combine(strRootDirectory, strSegment);
        }

        /// <summary>
        /// Gets the identifier for the given file.
        /// </summary>
        /// <param name="strName">Name of the file.</param>
        /// <returns>The identifier for the given file.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetFileId(string strName)
        {
            // Names outside the root are taken as ready-made ids, only with slashes normalized to
            // backslashes.
            if (!strName.StartsWith(RootDir))
                return strName.Replace('/', '\\');

            // The segment path is stripped before the root, because the root is a prefix of it;
            // stripping the root first would leave the segment name behind.
            string strFileID = strName.Replace(SegmentPath, "").Replace(RootDir, "").TrimStart('\\', '/');

            // Example: root C:\s, segment a, name C:\s\a\x/y.txt gives x\y.txt, or a\x\y.txt when
            // prepending is on.
            if (_bPrependSegmentToKey && !string.IsNullOrWhiteSpace(Segment))
                strFileID = Path.Combine(Segment, strFileID);

            return strFileID.Replace('/', '\\');
        }
    }
}
