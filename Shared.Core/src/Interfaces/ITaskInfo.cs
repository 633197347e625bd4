/*
 * Task context that holds a settable status message, a control listener, and settable
 * remaining-time info.
 */
using Shared.Core.Common;
using System;

namespace Shared.Core.Interfaces
{
    public interface ITaskInfo
    {
        String StatusMessage { get; set; }

        ITaskControlListener TaskControl { get; }

        ITimeRemainingInfo TimeRemainingInfo { get; set; }
    }
}
