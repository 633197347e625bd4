/*
 * Disposable store that reads named entries as streams and writes them from byte arrays.
 */
using System;
using System.IO;

namespace Shared.Core.Interfaces
{
    public interface IFileSegmentStorage : IDisposable
    {
        Stream Read(String strName);

        void Write(String strName, Byte[] arrData);
    }
}
