/*
 * A Stream over a fresh temp file opened with FileOptions.DeleteOnClose, so the operating system
 * removes the file when its handle closes. Every read, write, seek and length member forwards to
 * the inner stream. Disposal and the finalizer both release that stream through
 * CoreTools.SaveDispose, using the Log and Ui error-handling flags.
 */
using System;
using System.IO;

namespace Shared.Core.Common
{
    public class TemporaryFileStream : Stream
    {
        #region attributes
        private Stream _stream;
        #endregion

        #region methods
        public TemporaryFileStream()
        {
            var tempFileName = Path.GetTempFileName();
            // GetTempFileName already creates an empty file; File.Create reopens it with a
            // 4096-byte buffer and DeleteOnClose.
            _stream = File.Create(tempFileName, 4096, FileOptions.DeleteOnClose);
        }
        ~TemporaryFileStream()
        {
            CoreTools.SaveDispose(ref _stream, ErrorHandling.Log | ErrorHandling.Ui);
        }
        /// <summary>
        /// Disposes the base first and then the inner stream, and suppresses finalization so the
        /// finalizer does not release it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            CoreTools.SaveDispose(ref _stream, ErrorHandling.Log | ErrorHandling.Ui);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region overrides
        /// <summary>
        /// The overrides below forward to _stream unchanged, so the capabilities, position and
        /// errors are those of the file stream.
        /// </summary>
        public override void Flush()
        {
            _stream.Flush();
        }
        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }
        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            return _stream.Read(buffer, offset, count);
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }
        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }
        public override bool CanSeek
        {
            get { return _stream.CanSeek; }
        }
        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }
        public override long Length
        {
            get { return _stream.Length; }
        }
        public override long Position
        {
            get { return _stream.Position; }
            set { _stream.Position = value; }
        }
        #endregion
    }
}
