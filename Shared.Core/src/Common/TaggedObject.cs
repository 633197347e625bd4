/*
 * Wraps a value with an attached tag so it can be stored, compared and sorted by the value alone,
 * or, in TaggedObjectSortByTag, ordered by the tag while equality still follows the value.
 * ReferenceEqualWrapper matches on object identity instead of Equals. The one-argument
 * TaggedObject fixes the tag type to Object.
 */
using System;
using System.Collections.Generic;

namespace Shared.Core.Common
{
    public class TaggedObject<T1> : TaggedObject<T1, Object>
    {
        public TaggedObject( T1 obj ) : base ( obj )
        {
        }
        public TaggedObject(T1 obj, Object tag)
            : base(obj, tag)
        {
        }
    }

    // Inherits nothing.  
    // ReferenceEqualWrapper<T2> lets you search for objects by their references,
    //  regardless of the instances' equality overloads.
    public class ReferenceEqualWrapper<T2> : System.IEquatable<T2>
    {
        public T2 Obj { get; set; }
        /// <summary>
        /// Taken once from the wrapped object at construction, so setting Obj later leaves the hash
        /// unchanged, and passing a null reference throws here.
        /// </summary>
        private readonly int hashcode;
        public ReferenceEqualWrapper( T2 obj )
        {
            Obj = obj;
            hashcode = Obj.GetHashCode();
        }
        /// <summary>
        /// Another wrapper, a bare T2 or any other object each match only on reference identity; a
        /// null argument matches only when Obj is null too.
        /// </summary>
        public override bool Equals( object o )
        {
            if ( o is ReferenceEqualWrapper<T2> )
                return ReferenceEquals( Obj, ( (ReferenceEqualWrapper<T2>) o ).Obj );
            if ( o is T2 )
                return Equals( (T2) o );
            if ( o == null && Obj == null )
                return true;
            return Obj != null && ReferenceEquals( Obj, o );
        }
        /// <summary>
        /// A null other gives false even when Obj is null.
        /// </summary>
        public bool Equals( T2 other )
        {
            return other != null && ReferenceEquals( other, Obj );
        }
        public override int GetHashCode()
        {
            return hashcode;
        }
    }

    public partial class TaggedObject<T1, T2> : IComparer<T1>, IComparer<TaggedObject<T1, T2>>, IComparable<T1>, 
        IComparable<TaggedObject<T1, T2>>, IComparable, ITaggedObject<T1, T2>, IEquatable<T1>, IEquatable<TaggedObject<T1, T2>>
    {
        protected T1 obj;
        public T1 Obj { get { return obj; } }

        public TaggedObject( T1 obj )
        {
            this.obj = obj;
        }
        public TaggedObject(T1 obj, T2 tag)
        {
            this.obj = obj;
            Tag = tag;
        }
        #region extended parameters

        // created a default value for the tag's type.
        // if the type is a class, it will be null,
        //      if the type is a value type, it will be its default.
        public T2 Tag { get; set; }

        #endregion


        #region IEquate overrides
        /// <summary>
        /// Equality looks only at obj and ignores Tag, so instances with equal values and different
        /// tags are equal, and a bare T1 can be compared as well.
        /// </summary>
        public override bool Equals( object o )
        {
            if (o is T1)
                return Equals( (T1) o );
            if (o is TaggedObject<T1, T2>)
                return Equals((TaggedObject<T1, T2>)o);
            if (o == null && obj == null)
                return true;

            return obj != null && obj.Equals( o );
        }
        /// <summary>
        /// Hashes obj alone to match Equals; a null obj makes this call throw.
        /// </summary>
        public override int GetHashCode()
        {
            return obj.GetHashCode();
        }
        #endregion

        #region IComparable overrides
        /// <summary>
        /// Anything that is not a T1 is cast to TaggedObject, so an argument of another type throws
        /// InvalidCastException.
        /// </summary>
        public virtual int CompareTo( object o )
        {
            if (o is T1)
                return CompareTo( (T1) o );
            return CompareTo( (TaggedObject<T1, T2>) o );
        }

        public virtual int Compare( T1 x, T1 y )
        {
            // Comparer<T1>.Default uses T1's IComparable<T1> or IComparable and orders null before
            // any value; none of these comparisons look at Tag.
            return Comparer<T1>.Default.Compare( x, y );
        }

        public virtual int Compare( TaggedObject<T1, T2> x, TaggedObject<T1, T2> y )
        {
            return Comparer<T1>.Default.Compare( x.obj, y.obj );
        }

        public virtual int CompareTo( T1 other )
        {
            return Comparer<T1>.Default.Compare( obj, other );
        }

        public virtual int CompareTo( TaggedObject<T1, T2> other )
        {
            return Comparer<T1>.Default.Compare( obj, other.obj );
        }

        public bool Equals( T1 other )
        {
            return obj == null ? other == null : obj.Equals( other );
        }

        public bool Equals( TaggedObject<T1, T2> other )
        {
            return other != null && Equals( other.Obj );
        }

        public override string ToString()
        {
            return obj.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Orders by Tag instead of obj, while Equals and GetHashCode stay inherited and follow obj:
    /// tags 5 and 2 sort the second first, yet the two are equal only if their objects are.
    /// </summary>
    public class TaggedObjectSortByTag<T1, T2> : TaggedObject<T1, T2>, IComparer<T2>,
                                                 IComparable<T2>, IComparable<TaggedObject<T1, T2>>, IComparable
    {
        public TaggedObjectSortByTag( T1 obj )
            : base( obj )
        {
        }
        public TaggedObjectSortByTag(T1 obj, T2 tag)
            : base(obj, tag)
        {
        }
        /// <summary>
        /// T1 is tested before T2, so a bare value compares by object as in the base, a bare tag
        /// compares with this Tag, and anything else must be a TaggedObject.
        /// </summary>
        public override int CompareTo( Object o )
        {
            if ( o is T1 )
                return CompareTo( (T1)o );
            if ( o is T2 )
                return CompareTo( (T2)o );
            return CompareTo( (TaggedObject<T1, T2>)o );
        }
        public virtual int Compare( T2 x, T2 y )
        {
            return Comparer<T2>.Default.Compare( x, y );
        }

        /// <summary>
        /// Pairs of tagged objects compare by tag here, while the inherited Compare(T1, T1) still
        /// compares the values themselves.
        /// </summary>
        public override int Compare( TaggedObject<T1, T2> x, TaggedObject<T1, T2> y )
        {
            return Comparer<T2>.Default.Compare( x.Tag, y.Tag );
        }

        public virtual int CompareTo( T2 other )
        {
            return Comparer<T2>.Default.Compare( Tag, other );
        }

        public override int CompareTo( TaggedObject<T1, T2> other )
        {
            return Comparer<T2>.Default.Compare( Tag, other.Tag );
        }
    }
}
