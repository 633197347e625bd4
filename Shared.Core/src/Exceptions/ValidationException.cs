using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Shared.Core.Exceptions
{
    /// <summary>
    /// Represents an exception, which is thrown when data validation failed.
    /// </summary>
    public class ValidationException : IOException
    {
        /// <summary>
        /// Derives from IOException, so handlers catching IOException also catch failed
        /// validations.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValidationException(string message) : base(message) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValidationException(string message, Exception cause) : base(message, cause) { }
    }
}
