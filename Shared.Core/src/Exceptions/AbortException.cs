/*
 * Declares an exception type that carries no message, inner exception or extra data.
 */
using System;
using System.Runtime.CompilerServices;

namespace Shared.Core.Exceptions
{
    public class AbortException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AbortException()
        {
        }
    }
}
