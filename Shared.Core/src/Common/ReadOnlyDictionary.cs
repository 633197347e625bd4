/*
 * Wraps an existing IDictionary, or a new empty one, behind the full IDictionary interface so it
 * can be handed to code that expects that interface. Reads, counts, key and value collections and
 * enumeration all come from the single wrapped instance. Writes are refused. The parameterless
 * constructor creates a private dictionary that nothing can fill, so that instance stays empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Shared.Core.Common
{
    /// <summary>
    /// Passes every read through to the wrapped dictionary. Every mutator throws
    /// NotSupportedException, and IsReadOnly is always true.
    /// </summary>
    public class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// The only state. It is set once in a constructor, and every read is delegated to it.
        /// </summary>
        private readonly IDictionary<TKey, TValue> _dictionary;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReadOnlyDictionary()
        {
            // This dictionary is reachable only through this wrapper, so Count is always 0 and
            // every lookup misses.
            _dictionary = new Dictionary<TKey, TValue>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // The dictionary is kept by reference, not copied, so later changes made through the
            // original are visible here.
            _dictionary = dictionary;
        }

        /// <summary>
        /// Both Add overloads, both Remove overloads, Clear and the indexer setter throw the same
        /// "Read Only" message, so the exception does not show which write was refused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(TKey key, TValue value)
        {
            throw new NotSupportedException("Read Only");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is the wrapped dictionary's own collection, so what happens if it is
                // mutated depends on that dictionary's implementation.
                return _dictionary.Keys;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(TKey key)
        {
            throw new NotSupportedException("Read Only");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _dictionary.Values;
            }
        }

        public TValue this[TKey key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Missing keys throw just as the wrapped dictionary's indexer does. Use
                // TryGetValue to avoid that.
                return _dictionary[key];
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new NotSupportedException("Read Only");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException("Read Only");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            throw new NotSupportedException("Read Only");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Delegates to the wrapped dictionary's collection lookup. For a Dictionary, this
            // matches only when the key is present and its value is equal.
            return _dictionary.Contains(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Bounds checks come from the wrapped dictionary. The array needs room for Count pairs
            // from arrayIndex on, for example length 5 for 3 pairs at index 2.
            _dictionary.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Counts the shared dictionary, so the value can differ between calls if the
                // original is changed elsewhere.
                return _dictionary.Count;
            }
        }

        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is fixed to true whatever the wrapped dictionary reports, matching the
                // throwing mutators.
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException("Read Only");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Changing the original during enumeration follows its own rules. A Dictionary throws
            // InvalidOperationException on the next MoveNext.
            return _dictionary.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }
    }
}
