/*
 * Collects text in memory like StringWriter, but the Encoding property returns whatever encoding
 * the constructor was given, null included.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace Shared.Core.Common
{
    public sealed class StringWriterWithEncoding : StringWriter
    {
        readonly Encoding encoding;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }
        public override Encoding Encoding {[MethodImpl(MethodImplOptions.NoInlining)]get { return encoding; }}
    }
}
