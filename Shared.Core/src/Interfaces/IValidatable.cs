/*
 * Contract for objects that expose a read-only flag saying whether they are valid.
 */
namespace Shared.Core.Interfaces
{
    public interface IValidatable
    {
        bool IsValid { get; }
    }
}
