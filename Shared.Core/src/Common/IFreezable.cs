/*
 * Contract for objects that offer a Freeze call and a flag saying whether they are frozen.
 */
namespace Shared.Core.Common
{
    public interface IFreezable
    {
        bool IsFrozen { get; }

        void Freeze();
    }
}
