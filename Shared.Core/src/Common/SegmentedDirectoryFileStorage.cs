/*
 * Segmented file storage over a directory, where each segment is a DirectoryFileStorage under the
 * same root, built with the flags this instance was created with.
 */
using Shared.Core.Interfaces;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Shared.Core.Common
{
    public class SegmentedDirectoryFileStorage : AbstractSegmentedFileStorage
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SegmentedDirectoryFileStorage(string strDirectory, IEnumerable<string> enumFileFilter, bool bUseSegments, bool bPrependSegmentToKey) : base(strDirectory, enumFileFilter, bUseSegments, bPrependSegmentToKey)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ISegmentedFileStorage CreateNewInstance(string strDirectory)
        {
            // The copy keeps the filter and both flags and only changes the directory.
            return new SegmentedDirectoryFileStorage(strDirectory, _lstFileFilter, _bUseSegments, _bPrependSegmentToKey);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IFileStorage GetSegment(string strSegment, bool bCreateIfNotExists)
        {
            string strSegmentName = GetSegmentName(strSegment);
            string strSegmentPath = AbstractFileStorage.GetSegmentPath(_strDirectory, strSegmentName);

            // Returns null when the segment directory does not exist and creation was not
            // requested; otherwise a DirectoryFileStorage for that segment.
            if (bCreateIfNotExists || strSegmentPath.IsDirectory())
            {
                return new DirectoryFileStorage(_strDirectory, strSegmentName, _bPrependSegmentToKey);
            }
            return null;
        }
    }
}
