using System;
using System.Runtime.CompilerServices;

namespace Shared.Core.Exceptions
{
    /// <summary>
    /// Represents an exception, which causes the program to terminate without a message.
    /// </summary>
    public class ExitSilentlyException : Exception
    {
        /// <summary>
        /// Carries no message; its type alone signals a quiet exit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExitSilentlyException() { }
    }
}
