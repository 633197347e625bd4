/*
 * Base for a directory holding one file storage per segment: each immediate subdirectory when
 * segmenting is on, the directory itself when it is off. The constructor resolves the path,
 * snapshots the filter, and creates the directory and sets its permissions. Subclasses supply
 * per-segment storages and copies for other directories. Static scanners read the disk:
 * GetStorageType picks a storage kind from the filter files it finds, and GetSegmentDirectories
 * lists the segments that contain any filter file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Shared.Core.Interfaces;

namespace Shared.Core.Common
{
    /// <summary>
    /// Represents a basic directory which contains segmented file storages.
    /// </summary>
    public abstract class AbstractSegmentedFileStorage : ISegmentedFileStorage, IDisposable
    {
        protected readonly string _strDirectory;
        protected readonly ICollection<string> _lstFileFilter;

        //Hook for subclasses if the segmenting is not desired
        protected readonly bool _bUseSegments;
        protected readonly bool _bPrependSegmentToKey;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AbstractSegmentedFileStorage(string strDirectory, IEnumerable<string> enumFileFilter, bool bUseSegments, bool bPrependSegmentToKey)
        {
            // Resolved once, so every later scan uses an absolute path; a relative argument is
            // taken against the working directory at construction time.
            _strDirectory = Path.GetFullPath(strDirectory);
            // A null filter becomes an empty list, with which SegmentDirectories yields nothing
            // because no file can match.
            _lstFileFilter = enumFileFilter != null
                ? new ReadOnlyCollection<string>(enumFileFilter.ToList())
                : new List<string>();
            _bUseSegments = bUseSegments;
            _bPrependSegmentToKey = bPrependSegmentToKey;

            if (!CoreTools.IsDirectory(_strDirectory))
            {
                Directory.CreateDirectory(_strDirectory);
            }

            //Ensure permissions
            Shared.Assembly.Paths.SetFullDirectoryPermissions(_strDirectory);
        }

        public abstract ISegmentedFileStorage CreateNewInstance(string strDirectory);

        public abstract IFileStorage GetSegment(string strSegment, bool bCreateIfNotExists);

        /// <summary>
        /// Gets the name of the segment.
        /// </summary>
        /// <param name="strSegmentName">Name of the segment.</param>
        /// <returns>The name of the segment, or an empty string if segmenting is not desired.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetSegmentName(string strSegmentName)
        {
            // An empty name makes AbstractFileStorage.GetSegmentPath return the root itself, since
            // it skips null or whitespace segments.
            return !_bUseSegments ? "" : strSegmentName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetStorageType<T>(string strDirectory, IEnumerable<Pair<T, IEnumerable<string>>> enumFileFilter, bool bUseSegments)
        {
            // Duplicate keys make ToDictionary throw, and pairs with a null list never match. When
            // several keys match, the winner depends on dictionary enumeration order.
            var dictionaryFilterCollection = enumFileFilter.ToDictionary(k => k.V1, v => v.V2?.ToList());
            var strMainDirectory = Path.GetFullPath(strDirectory);

            // Each directory gets two passes before the next is tried. The first checks filter
            // entries as exact paths directly under it, and the second suffix-matches every file
            // recursively. For filter segment.idx, pass one checks dir\segment.idx, and pass two
            // also accepts dir\a\old.segment.idx. So a suffix hit in an earlier directory beats an
            // exact hit in a later one. With no match, default(T) is returned.
            foreach (string strSubDir in bUseSegments ? Directory.EnumerateDirectories(strMainDirectory) : new[] { strMainDirectory })
            {
                //Segment file is first prio!
                foreach (var kvp in dictionaryFilterCollection)
                {
                    if (kvp.Value != null && kvp.Value.Any(f => CoreTools.IsFile(Path.Combine(strSubDir, f))))
                    {
                        return kvp.Key;
                    }
                }

                foreach (string strFile in Directory.EnumerateFiles(strSubDir, "*.*", SearchOption.AllDirectories))
                {
                    foreach (var kvp in dictionaryFilterCollection)
                    {
                        if (kvp.Value != null && kvp.Value.Any(f => strFile.EndsWith(f, StringComparison.InvariantCulture)))
                        {
                            return kvp.Key;
                        }
                    }
                }
            }

            //Fallback
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> GetSegmentDirectories(string strDirectory, IEnumerable<string> enumFileFilter, bool bUseSegments)
        {
            // Other sequences are materialized once because the filter is re-enumerated for every
            // file.
            var lstFileFilter = enumFileFilter as ICollection<string> ?? enumFileFilter.ToList();
            var strMainDirectory = Path.GetFullPath(strDirectory);

            foreach (string strSubDir in bUseSegments ? Directory.EnumerateDirectories(strMainDirectory) : new[] { strMainDirectory })
            {
                //Check file...
                foreach (string strFile in Directory.EnumerateFiles(strSubDir, "*.*", SearchOption.AllDirectories))
                {
                    if (lstFileFilter.Any(f => strFile.EndsWith(f, StringComparison.InvariantCulture)))
                    {
                        // The name is the subdirectory with the main path removed by
                        // CoreTools.ReplaceFirstInstance and leading slashes trimmed. The break
                        // stops at the first matching file, so each directory is yielded at most
                        // once.
                        yield return CoreTools.ReplaceFirstInstance(strSubDir, strMainDirectory, "").TrimStart('\\', '/');
                        break;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
        }

        public string RootDirectory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _strDirectory; }
        }

        public IEnumerable<string> FileFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{ return _lstFileFilter; }
        }

        public bool UseSegments
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{ return _bUseSegments; }
        }

        public bool PrependSegmentToKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{ return _bPrependSegmentToKey; }
        }

        public IEnumerable<string> SegmentDirectories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetSegmentDirectories(_strDirectory, _lstFileFilter, _bUseSegments); }
        }
    }
}
