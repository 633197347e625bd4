/*
 * Bundles the listener that task code calls Check on with a settable status message and
 * remaining-time info. The listener is fixed at construction, while the other two properties can
 * be changed at any time by whoever holds the object.
 */
using Shared.Core.Interfaces;
using System.Runtime.CompilerServices;
namespace Shared.Core.Common
{
    public class TaskInfo : ITaskInfo
    {
        readonly ITaskControlListener _taskControl;
        public ITaskControlListener TaskControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _taskControl; }
        }
        public string StatusMessage { get; set; }
        public ITimeRemainingInfo TimeRemainingInfo { get; set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskInfo(ITaskControlListener taskControl)
        {
            _taskControl = taskControl;
        }
    }
}
