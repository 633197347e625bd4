/*
 * Disposable root store that lists segment directories and returns one IFileStorage per segment
 * name, with an option to create the segment.
 */
using System;
using System.Collections.Generic;

namespace Shared.Core.Interfaces
{
    public interface ISegmentedFileStorage : IDisposable
    {
        String RootDirectory { get; }

        IEnumerable<String> FileFilter { get; }

        Boolean UseSegments { get; }

        Boolean PrependSegmentToKey { get; }

        /// <summary>
        /// Returns a new ISegmentedFileStorage for the directory that is passed in.
        /// </summary>
        ISegmentedFileStorage CreateNewInstance(string strDirectory);

        IEnumerable<String> SegmentDirectories { get; }

        IFileStorage GetSegment(String strSegment, Boolean bCreateIfNotExists);
    }
}
