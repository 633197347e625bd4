/*
 * Flag set that selects logging, UI display, both combined as LogAndShow, or nothing.
 */
using System;

namespace Shared.Core {
    [Flags]
    public enum ErrorHandling {
        None = 0,
        Log = 1,
        Ui = 2,
        LogAndShow = Log | Ui
    }
}
