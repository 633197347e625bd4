/*
 * Serializes work per resource URI. Callers for the same normalized URI run one at a time in the
 * order they queued, and different URIs never block each other. The first caller finds no
 * dictionary entry and proceeds at once. Later callers enqueue a wait handle and block. Disposing
 * the returned ResourceLock either signals the next handle or deletes the entry when none waits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Shared.Core.Helper
{
    /// <summary>
    /// Provides the locking functionality.
    /// </summary>
    public class ResourceLocking
    {
        public class ResourceLock : IDisposable
        {
            private readonly string s_uri;
            private bool b_isDisposed;

            public string URI 
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return s_uri; }
            }

            public bool IsDisposed
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return b_isDisposed; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static ResourceLock()
            {
                // The outer class cannot reach a nested class's private members, so these
                // delegates expose the private constructor and SetDisposed to it.
                _createFileLock = uri => new ResourceLock(uri);
                _setDisposed = obj => obj.SetDisposed();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void Initialize()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private ResourceLock(string uri)
            {
                s_uri = uri;
                b_isDisposed = false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SetDisposed()
            {
                b_isDisposed = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                Instance.Release(this);
            }
        }

        private static Func<string, ResourceLock> _createFileLock;

        private static Action<ResourceLock> _setDisposed;

        /// <summary>
        /// Stores the locks. Remark: The ManualResetEvents must be disposed when there are inserted in the dictionary before.
        /// </summary>
        readonly Dictionary<string, Queue<ManualResetEvent>> m_lockList = new Dictionary<string, Queue<ManualResetEvent>>();

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        public static ResourceLocking Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FServices.GetService<ResourceLocking>(() => new ResourceLocking(), null); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceLocking"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ResourceLocking()
        {
            ResourceLock.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ResourceLock AquireLock(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentException(nameof(uri));
            // This normalized form is both the dictionary key and the lock's URI, so Release finds
            // the same entry.
            uri = Common.CommonFunc.GetAbsolutUri(uri);

            ManualResetEvent evTurn = null;
            lock (m_lockList)
            {
                // An existing entry means the URI is held, so the caller waits on its own
                // unsignaled event. The wait happens outside the dictionary lock, which lets
                // Release run meanwhile.
                if (m_lockList.ContainsKey(uri))
                {
                    var list = m_lockList[uri];
                    evTurn = new ManualResetEvent(false);
                    list.Enqueue(evTurn);
                }
                else
                {
                    m_lockList[uri] = new Queue<ManualResetEvent>();
                }
            }

            //Wait for all other readers
            evTurn?.WaitOne();
            evTurn?.Dispose();

            return _createFileLock(uri);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Release(ResourceLock l)
        {
            // Rechecked under the lock, so concurrent Dispose calls release once and never signal
            // two waiters.
            if (l == null || l.IsDisposed) return;
            lock (m_lockList)
            {
                if (l.IsDisposed) return;
                Queue<ManualResetEvent> list = m_lockList[l.URI];

                // A signaled waiter inherits the entry, so it is removed only when no one waits.
                if (list.Count > 0)
                {
                    list.Dequeue().Set();
                }
                else
                {
                    m_lockList.Remove(l.URI);
                }

                _setDisposed(l);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ResourceLock Lock(string uri)
        {
            return Instance.AquireLock(uri);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Lock(string uri, Action callback)
        {
            if (callback == null) return;

            using (Lock(uri))
            {
                callback();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TOut Lock<TOut>(string uri, Func<TOut> callback)
        {
            // Unlike the Action overload there is no null check. An exception from the callback
            // still releases the lock through using.
            using (Lock(uri))
            {
                return callback();
            }
        }

    }
}
