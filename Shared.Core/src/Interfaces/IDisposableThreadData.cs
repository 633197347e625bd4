/*
 * Contract with one parameterless method, DisposeThreadData, for releasing data held per thread.
 */
namespace Shared.Core.Interfaces
{
    public interface IDisposableThreadData
    {
        void DisposeThreadData();
    }
}
