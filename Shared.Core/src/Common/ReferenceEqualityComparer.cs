using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Shared.Core.Common
{
    /// <summary>
    /// Compares by identity, for keys whose Equals is overridden but must be told apart per
    /// instance.
    /// </summary>
    public class ReferenceEqualityComparer<T> : IEqualityComparer<T>
    {
        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object of type <see cref="T"/> to compare.</param>
        /// <param name="y">The second object of type <see cref="T"/> to compare.</param>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T"/> object for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHashCode(T obj)
        {
            // Identity hashing, whatever the type's own GetHashCode does; a null obj gives 0.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
