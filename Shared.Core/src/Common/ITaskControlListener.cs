/*
 * Declares the task lifecycle states and a listener that exposes one parameterless Check method.
 */
namespace Shared.Core.Common
{
    public enum TaskState { Pending, Initializing, Waiting, Processing, Paused, Resume, Completed, Failed, Aborted, Aborting }

    public interface ITaskControlListener
    {
        void Check();
    }
}
