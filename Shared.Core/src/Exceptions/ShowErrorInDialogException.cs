using System;
using System.Runtime.CompilerServices;

namespace Shared.Core.Exceptions
{
    /// <summary>
    /// Represents an exception, which shows the specified message in a dialog
    /// </summary>
    public class ShowErrorInDialogException : Exception
    {
        public string Title { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShowErrorInDialogException"/> class.
        /// </summary>
        /// <param name="strDescription">The error description.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowErrorInDialogException(string strDescription) : base(strDescription)
        {
            // Title is always empty from this constructor; the message is kept both as Message and
            // as Description.
            Title = "";
            Description = strDescription;
        }
    }
}
