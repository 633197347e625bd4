/*
 * Wraps a single value with value-based equality, hashing and string parsing. Equality and hash
 * codes both come from V1 through the default comparer, so equal instances hash alike. V1 has a
 * public setter, so changing it after the instance is used as a hash key changes its hash.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Shared.Core.Common
{
    [Serializable]
    public class Sole<TVal1> : IEquatable<Sole<TVal1>>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sole() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sole(TVal1 val1)
        {
            this.V1 = val1;
        }

        public TVal1 V1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Sole<TVal1> other)
        {
            if ( ReferenceEquals(null, other) ) return false;
            if ( ReferenceEquals(this, other) ) return true;

            return EqualityComparer<TVal1>.Default.Equals(V1, other.V1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(Object obj)
        {
            if ( ReferenceEquals(null, obj) ) return false;
            if ( ReferenceEquals(this, obj) ) return true;
            // Exact runtime types must match, so a derived-type instance never equals a base
            // instance holding the same V1.
            if ( obj.GetType() != GetType() ) return false;
            return Equals((Sole<TVal1>)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // A null V1 hashes to 0.
            return EqualityComparer<TVal1>.Default.GetHashCode(V1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Sole<TVal1> left, Sole<TVal1> right)
        {
            // The static object.Equals gives true for two nulls and false for one null, and
            // otherwise calls the virtual Equals.
            return Equals(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Sole<TVal1> left, Sole<TVal1> right)
        {
            return !Equals(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A null V1 gives an empty string.
            return $"{V1}";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Sole<TVal1> TryParse(string str)
        {
            // Only null input returns null; a failed conversion, such as "abc" for Sole<int>, is
            // rethrown after an optional debugger break.
            if (str == null)
                return null;
            try
            {
                // ChangeType uses the current culture, so "1.5" may parse differently as a double
                // on different machines.
                return new Sole<TVal1>((TVal1)Convert.ChangeType(str, typeof(TVal1)));
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                throw;
            }
        }
    }
}
