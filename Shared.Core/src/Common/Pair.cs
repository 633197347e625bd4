/*
 * Small mutable tuples of two, three or four values whose equality and hashing follow the stored
 * values rather than the reference. Triple derives from Pair and Quadruple from Triple; each adds
 * one property, overrides Equals and GetHashCode over all its values, and hides TryParse with a
 * version that expects one more space-separated part. The single-type-argument Pair and Triple
 * only forward to the general forms, with every type set to the same type.
 */
using System;
using System.Collections.Generic;

namespace Shared.Core.Common
{
    [Serializable]
    public class Pair<TValue> : Pair<TValue, TValue>
    {
        public Pair()
        {
        }

        public Pair(TValue val1, TValue val2)
            : base(val1, val2)
        {
        }
    }

    [Serializable]
    public class Pair<TVal1, TVal2> : IEquatable<Pair<TVal1, TVal2>>
    {
        /// <summary>
        /// Both values can be set after construction, so changing one while the pair sits in a hash
        /// set or dictionary changes its hash.
        /// </summary>
        public TVal1 V1 { get; set; }
        public TVal2 V2 { get; set; }

        //Backwards compatibility
        [Obsolete, System.Xml.Serialization.XmlIgnore]
        public TVal1 value1 { get { return V1; } set { V1 = value; } }
        /// <summary>
        /// Both legacy names read and write V1 and V2 directly, and XmlIgnore keeps them out of XML
        /// output, so each value is written once, under its V name.
        /// </summary>
        [Obsolete, System.Xml.Serialization.XmlIgnore]
        public TVal2 value2 { get { return V2; } set { V2 = value; } }

        /// <summary>
        /// Leaves both values at their defaults; XmlSerializer needs a public parameterless
        /// constructor to create instances before filling properties.
        /// </summary>
        public Pair()
        {
        }

        public Pair(TVal1 val1, TVal2 val2)
        {
            V1 = val1;
            V2 = val2;
        }

        /// <summary>
        /// Needs the exact same runtime type, so a Pair never equals a Triple holding the same
        /// first two values; values compare with their default equality comparers, which treat two
        /// nulls as equal.
        /// </summary>
        public bool Equals(Pair<TVal1, TVal2> other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (other.GetType() != GetType())
                return false;
            return EqualityComparer<TVal1>.Default.Equals(V1, other.V1) && EqualityComparer<TVal2>.Default.Equals(V2, other.V2);
        }

        /// <summary>
        /// Null, other types and subclasses are rejected before the cast on the last line, so that
        /// cast cannot fail.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;
            return Equals((Pair<TVal1, TVal2>)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the first hash by 397 before the XOR keeps swapped values apart:
                // hashes 1 and 2 give 397 ^ 2 = 399, the reverse gives 794 ^ 1 = 795; unchecked
                // lets the product wrap instead of throwing, and null values hash as 0.
                return (EqualityComparer<TVal1>.Default.GetHashCode(V1) * 397) ^ EqualityComparer<TVal2>.Default.GetHashCode(V2);
            }
        }

        /// <summary>
        /// The static object.Equals returns true for two nulls and false when only one side is
        /// null, and otherwise calls the virtual Equals, so == follows any subclass override.
        /// </summary>
        public static bool operator ==(Pair<TVal1, TVal2> left, Pair<TVal1, TVal2> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Pair<TVal1, TVal2> left, Pair<TVal1, TVal2> right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            return $"{V1}                     {V2}";
        }

        /// <summary>
        /// Splits on single spaces and needs exactly two parts, returning null for a null string or
        /// any other count, so "3  4" with two spaces gives null; for Pair&lt;int&gt; "3 4" gives
        /// V1 3 and V2 4, while "3 x" makes Convert.ChangeType throw FormatException.
        /// </summary>
        public static Pair<TVal1, TVal2> TryParse(string str)
        {
            if (str != null)
            {
                string[] parts = str.Split(' ');
                if (parts.Length == 2)
                {
                    try
                    {
                        TVal1 part1 = (TVal1)Convert.ChangeType(parts[0], typeof(TVal1));
                        TVal2 part2 = (TVal2)Convert.ChangeType(parts[1], typeof(TVal2));
                        return new Pair<TVal1, TVal2>(part1, part2);
                    }
                    catch (Exception)
                    {
                        // A failed conversion stops in an attached debugger and is then rethrown
                        // unchanged, so callers still see it.
                        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                        throw;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class Triple<T> : Triple<T, T, T>
    {
        public Triple()
        {
        }

        public Triple(T val1, T val2, T val3)
            : base(val1, val2, val3)
        {
        }
    }

    [Serializable]
    public class Triple<T1, T2, T3> : Pair<T1, T2>
    {
        public T3 V3 { get; set; }

        public Triple()
        {
        }

        /// <summary>
        /// The implicit base call is the parameterless Pair constructor, so V1 and V2 are set here
        /// directly.
        /// </summary>
        public Triple(T1 val1, T2 val2, T3 val3)
        {
            V1 = val1;
            V2 = val2;
            V3 = val3;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not of this exact type, a Quadruple among them, falls back to the
            // Pair check, which then fails on the exact type test.
            if (!(obj is Triple<T1, T2, T3> pp) || obj.GetType() != GetType())
                return base.Equals(obj);

            // Each value compares with its own Equals, and null equals only null.
            bool part1 = V1 == null ? pp.V1 == null : V1.Equals(pp.V1);
            bool part2 = V2 == null ? pp.V2 == null : V2.Equals(pp.V2);
            bool part3 = V3 == null ? pp.V3 == null : V3.Equals(pp.V3);

            return part1 && part2 && part3;
        }

        public override int GetHashCode()
        {
            // add the hash of the types
            int hashCode = typeof(T1).GetHashCode();
            hashCode = (hashCode * 23) + typeof(T2).GetHashCode();
            hashCode = (hashCode * 23) + typeof(T3).GetHashCode();

            if (V1 != null)
                hashCode = (hashCode * 23) + V1.GetHashCode();
            if (V2 != null)
                hashCode = (hashCode * 23) + V2.GetHashCode();
            if (V3 != null)
                hashCode = (hashCode * 23) + V3.GetHashCode();

            return hashCode;
        }

        public override string ToString()
        {
            return $"{V1}                     {V2}                     {V3}";
        }

        /// <summary>
        /// Being static and declared new, it is picked by the type named in the call: Pair&lt;int,
        /// int&gt;.TryParse("1 2 3") returns null, while Triple&lt;int, int, int&gt;.TryParse gives
        /// 1, 2 and 3.
        /// </summary>
        public static new Triple<T1, T2, T3> TryParse(string str)
        {
            if (str != null)
            {
                string[] parts = str.Split(' ');
                if (parts.Length == 3)
                {
                    try
                    {
                        T1 part1 = (T1)Convert.ChangeType(parts[0], typeof(T1));
                        T2 part2 = (T2)Convert.ChangeType(parts[1], typeof(T2));
                        T3 part3 = (T3)Convert.ChangeType(parts[2], typeof(T3));
                        return new Triple<T1, T2, T3>(part1, part2, part3);
                    }
                    catch (Exception)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                        throw;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class Quadruple<T1, T2, T3, T4> : Triple<T1, T2, T3>
    {
        public T4 V4 { get; set; }

        public Quadruple()
        {
        }

        public Quadruple(T1 val1, T2 val2, T3 val3, T4 val4)
        {
            V1 = val1;
            V2 = val2;
            V3 = val3;
            V4 = val4;
        }

        public override bool Equals(object obj)
        {
            // Only the is test guards this path, so any Quadruple of these type arguments,
            // subclasses included, compares value by value; anything else goes to Triple.Equals.
            if (!(obj is Quadruple<T1, T2, T3, T4> pp))
                return base.Equals(obj);

            bool part1 = V1 == null ? pp.V1 == null : V1.Equals(pp.V1);
            bool part2 = V2 == null ? pp.V2 == null : V2.Equals(pp.V2);
            bool part3 = V3 == null ? pp.V3 == null : V3.Equals(pp.V3);
            bool part4 = V4 == null ? pp.V4 == null : V4.Equals(pp.V4);

            return part1 && part2 && part3 && part4;
        }

        public override int GetHashCode()
        {
            // add the hash of the types
            int hashCode = typeof(T1).GetHashCode();
            hashCode = (hashCode * 23) + typeof(T2).GetHashCode();
            hashCode = (hashCode * 23) + typeof(T3).GetHashCode();
            hashCode = (hashCode * 23) + typeof(T4).GetHashCode();

            if (V1 != null)
                hashCode = (hashCode * 23) + V1.GetHashCode();
            if (V2 != null)
                hashCode = (hashCode * 23) + V2.GetHashCode();
            if (V3 != null)
                hashCode = (hashCode * 23) + V3.GetHashCode();
            if (V4 != null)
                hashCode = (hashCode * 23) + V4.GetHashCode();

            return hashCode;
        }

        public override string ToString()
        {
            return $"{V1}                     {V2}                     {V3}                     {V4}";
        }

        public static new Quadruple<T1, T2, T3, T4> TryParse(string str)
        {
            // Needs exactly four space-separated parts; other counts and null give null, and
            // conversion failures rethrow as in Pair.
            if (str != null)
            {
                string[] parts = str.Split(' ');
                if (parts.Length == 4)
                {
                    try
                    {
                        T1 part1 = (T1)Convert.ChangeType(parts[0], typeof(T1));
                        T2 part2 = (T2)Convert.ChangeType(parts[1], typeof(T2));
                        T3 part3 = (T3)Convert.ChangeType(parts[2], typeof(T3));
                        T4 part4 = (T4)Convert.ChangeType(parts[3], typeof(T4));
                        return new Quadruple<T1, T2, T3, T4>(part1, part2, part3, part4);
                    }
                    catch (Exception)
                    {
                        if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                        throw;
                    }
                }
            }
            return null;
        }
    }
}
