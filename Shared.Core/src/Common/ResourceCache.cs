/*
 * Keeps up to a fixed number of named resources, created on first use and disposed when they fall
 * out of a least-recently-used order or when the cache is disposed. Each entry pairs the resource
 * with a one-slot SemaphoreSlim, so callers of the same name use it one at a time, while the lock
 * on _lstResources guards both collections. UseResource looks up or creates the entry, runs the
 * caller's action under the semaphore, then moves the name to the newest end of the list and
 * evicts from the oldest end until the count fits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Shared.Core.Common
{
    public class ResourceCache<T> : IDisposable where T : class
    {
        private readonly Dictionary<string, (T resource, SemaphoreSlim cs)> _dicResources;
        /// <summary>
        /// Names ordered from least to most recently used; it also serves as the lock object.
        /// </summary>
        private readonly IList<string> _lstResources;
        private readonly int _iCacheSize;
        private readonly Action<T> _disposeResource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceCache(int iCacheSize, Action<T> disposeResource)
        {
            _dicResources = new Dictionary<string, (T, SemaphoreSlim)>();
            _lstResources = new List<string>();
            _iCacheSize = iCacheSize;
            _disposeResource = disposeResource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UseResource(string strName, Func<T> createResource, Action<T> useResource)
        {
            (T resource, SemaphoreSlim cs) entry = (default(T), default(SemaphoreSlim));
            int c = 0;
            // createResource returning null still ends the loop, since the fresh semaphore is
            // non-null; that resource is then not stored and useResource receives null.
            while (entry.resource == null && entry.cs == null)
            {
                try
                {
                    // The lookup and the creation are one step under the lock, so concurrent
                    // callers create a name once.
                    lock (_lstResources)
                    {
                        if (!_dicResources.TryGetValue(strName, out entry))
                        {
                            entry = (createResource(), new SemaphoreSlim(1));
                            if (entry.resource != null)
                            {
                                _dicResources[strName] = entry;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Retries with growing pauses: failures 1 to 31 sleep 10, 20, ... 310 ms,
                    // about 5 s in total, and the 32nd failure is rethrown.
                    if (c++ > 30)
                        throw;
                    Thread.Sleep(c * 10);
                }
            }


            try
            {
                entry.cs.Wait();
                try
                {
                    useResource(entry.resource);
                }
                finally
                {
                    entry.cs.Release();
                }
            }
            finally
            {
                lock (_lstResources)
                {
                    _lstResources.Remove(strName);
                    _lstResources.Add(strName);
                    // Example: with iCacheSize 2, using A, B, then C leaves the list A, B, C and
                    // three entries, so A is removed and disposed; with iCacheSize 0 each resource
                    // is disposed right after its use.
                    while (_dicResources.Count > _iCacheSize)
                    {
                        (T resource, SemaphoreSlim cs) dumpResource;
                        string strDumpKey = _lstResources[0];
                        if (_dicResources.TryGetValue(strDumpKey, out dumpResource))
                        {
                            _dicResources.Remove(strDumpKey);


                            // Waits for any caller still using the evicted resource before
                            // disposing it, while holding the lock.
                            dumpResource.cs.Wait();
                            try
                            {
                                _disposeResource(dumpResource.resource);
                            }
                            finally
                            {
                                dumpResource.cs.Release();
                            }
                        }
                        _lstResources.RemoveAt(0);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            lock (_lstResources)
            {

                foreach (var kvp in _dicResources)
                {
                    kvp.Value.cs.Wait();
                    try
                    {
                        _disposeResource(kvp.Value.resource);
                    }
                    finally
                    {
                        kvp.Value.cs.Release();
                    }
                }
                _dicResources.Clear();
                _lstResources.Clear();
            }
        }
    }
}
