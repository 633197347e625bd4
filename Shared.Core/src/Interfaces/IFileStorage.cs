/*
 * Disposable file store with a root directory and a segment, keyed by name, that checks existence,
 * looks up size, reads, removes, writes and lists files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Shared.Core.Interfaces
{
    public interface IFileStorage : IDisposable
    {
        String RootDir { get; }

        String Segment { get; }

        String SegmentPath { get; }

        Boolean Exists(String strName);

        Boolean TryGetSize(String strName, out Int64 iSize);

        Stream Read(String strName);

        void Remove(String strName);

        /// <summary>
        /// The caller passes a callback that fills the target stream, instead of handing over a
        /// byte array.
        /// </summary>
        void Write(String strName, Action<Stream> writeToStream, Boolean bCheckIfExists);

        IEnumerable<String> GetFiles();
    }
}
