/*
 * Fans one Check call out to several listeners, calling each one's Check in array order. An
 * exception from any listener stops the remaining ones; with no arguments the array is empty and
 * nothing runs.
 */
using Shared.Core.Interfaces;
using System.Runtime.CompilerServices;
namespace Shared.Core.Common
{
    public class TaskControlListener : ITaskControlListener
    {
        readonly ITaskControlListener[] _control;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskControlListener(params ITaskControlListener[] control)
        {
            _control = control;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Check()
        {
            foreach (ITaskControlListener control in _control)
                control.Check();
        }
    }
}
