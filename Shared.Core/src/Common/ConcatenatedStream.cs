/*
 * Presents a queue of streams as one forward-only stream that can only be read, with no seeking or
 * writing. Each read pulls from the front stream, and exhausted streams are disposed and dropped
 * as reading moves on.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Shared.Core.Common
{public class ConcatenatedStream : Stream { private readonly Queue<Stream> _streams;
public ConcatenatedStream(IEnumerable<Stream> streams) {
_streams = new Queue<Stream>(streams); }
public override bool CanRead => true;
public override int Read(byte[] buffer, int offset, int count) {
// A zero-byte read means the front stream is finished, so it is disposed and the next one is
// tried. A short read is returned as is and is not topped up from the next stream. Zero reaches
// the caller only once every stream is drained.
while (_streams.Count > 0) { int read = _streams.Peek().Read(buffer, offset, count); if (read==0) { _streams.Dequeue().Dispose(); continue; } return read; }
return 0; }
public override bool CanSeek => false;
public override bool CanWrite => false;
public override void Flush()
{
throw new NotImplementedException(); }
public override long Length => throw new NotImplementedException();
public override long Position { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
public override long Seek(long offset, SeekOrigin origin) { throw new NotImplementedException(); }
public override void SetLength(long value) {
throw new NotImplementedException(); }
// Streams not yet read to their end are disposed with this one.
protected override void Dispose(bool disposing) { if (disposing) while (_streams.Count > 0) _streams.Dequeue().Dispose(); base.Dispose(disposing); }
public override void Write(byte[] buffer, int offset, int count) {
throw new NotImplementedException(); } } }
