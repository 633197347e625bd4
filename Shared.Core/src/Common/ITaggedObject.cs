/*
 * Pairs a read-only object with a settable tag, and redeclares the equality and hash code members.
 */
using System;

namespace Shared.Core.Common
{
    public interface ITaggedObject<T1, T2>
    {
        T1 Obj { get; }

        T2 Tag { get; set; }

        Boolean Equals(object o);

        Int32 GetHashCode();
    }
}
