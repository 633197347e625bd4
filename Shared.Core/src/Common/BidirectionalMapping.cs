using System;
using System.Collections.Generic;

namespace Shared.Core.Common
{
    /// <summary>
    /// One-to-one map that can be looked up in both directions. Writes are serialized by a lock.
    /// Reads take no lock because published dictionaries are never changed: each add builds copies
    /// and swaps them in, so every add costs time in proportion to the map's size.
    /// </summary>
    public class BidirectionalMapping<T1, T2>
    {
        /// <summary>
        /// Lookup container for mapping
        /// </summary>
        private Dictionary<T1, T2> _dicForward;

        /// <summary>
        /// Lookup container for mapping
        /// </summary>
        private Dictionary<T2, T1> _dicBackward;

        /// <summary>
        /// Lock object for synchronizing data updates
        /// </summary>
        private readonly object _lckModification;

        /// <summary>
        /// Default ctor
        /// </summary>
        public BidirectionalMapping()
        {
            _dicForward = new Dictionary<T1, T2>();
            _dicBackward = new Dictionary<T2, T1>();
            _lckModification = new object();
        }

        /// <summary>
        /// Add mapping [val1 &lt;-&gt; val2]
        /// </summary>
        public void AddMapping(T1 val1, T2 val2)
        {
            // make write operation synchronized between threads
            lock (_lckModification)
            {
                // check if value already given and then if the values match
                if (_dicForward.TryGetValue(val1, out T2 tValHave))
                {
                    // Adding the same pair again does nothing. A key already mapped to a different
                    // value throws. A null val2 throws on Equals.
                    if (val2.Equals(tValHave)) return;
                    throw new InvalidOperationException($"Cannot add map {val1}->{val2} as {val1} is already mapped to {tValHave}");
                }
                if (_dicBackward.TryGetValue(val2, out T1 tVal1Have))
                {
                    if (val1.Equals(tVal1Have)) return;
                    throw new InvalidOperationException($"Cannot add map {val2}->{val1} as {val2} is already mapped to {tVal1Have}");
                }

                // make replacement of container occur as atomic operation
                Dictionary<T1, T2> dicNewForward = new Dictionary<T1, T2>(_dicForward);
                Dictionary<T2, T1> dicNewBackward = new Dictionary<T2, T1>(_dicBackward);
                dicNewForward[val1] = val2;
                dicNewBackward[val2] = val1;
                // The two references are swapped one after the other. A reader in between can find
                // the pair forward but not yet backward.
                _dicForward = dicNewForward;
                _dicBackward = dicNewBackward;
            }
        }

        /// <summary>
        /// Try to get forward conversion value
        /// </summary>
        /// <param name="key">lookup key</param>
        /// <param name="res">result found or null</param>
        public bool TryGetForward(T1 key, out T2 res)
        {
            // This reads whichever dictionary is currently published. A null key throws
            // ArgumentNullException.
            return _dicForward.TryGetValue(key, out res);
        }

        /// <summary>
        /// Try to get backward conversion value
        /// </summary>
        /// <param name="key">lookup key</param>
        /// <param name="res">result found or null</param>
        public bool TryGetBackward(T2 key, out T1 res)
        {
            return _dicBackward.TryGetValue(key, out res);
        }

        /// <summary>
        /// Gets the corresponding node for given id (or null if not found)
        /// </summary>
        /// <param name="val">Data to be looked up</param>
        /// <returns>Value if exists, otherwise null</returns>
        public T2 GetForward(T1 val)
        {
            if (TryGetForward(val, out T2 tRes))
            {
                return tRes;
            }
            // A missing key gives default(T2), which cannot be told apart from a stored default
            // value such as null or 0.
            return default;
        }

        /// <summary>
        /// Gets the corresponding node for given id (or null if not found)
        /// </summary>
        /// <param name="val">Data to be looked up</param>
        /// <returns>Value if exists, otherwise null</returns>
        public T1 GetBackward(T2 val)
        {
            if (TryGetBackward(val, out T1 tRes))
            {
                return tRes;
            }
            return default;
        }
    }
}
