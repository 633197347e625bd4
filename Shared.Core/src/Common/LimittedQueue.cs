#region using

using System;
using System.Collections.Generic;
using System.Threading;
using Shared.Core.Properties;

#endregion

namespace Shared.Core.Common
{
	/// <summary>
	///     Maintains a queue with limit on the number of items allowed
	/// </summary>
	/// <typeparam name="T">Type of queued items</typeparam>
	public class LimittedQueue<T>
		: IDisposable
	{
		/// <summary>
		///     The queue of items
		/// </summary>
		private readonly LinkedList<T> _queue;

		/// <summary>
		///     Maximum limit allowed for the queue
		/// </summary>
		private readonly int _iCapacity;

		/// <summary>
		///     Event object used for signaling that there is room for more items
		/// </summary>
		private readonly AutoResetEvent _eventItemRemoved;

		/// <summary>
		///     Object used to control simultaneous access to this object
		/// </summary>
		private readonly object _lckAccess;

		/// <summary>
		///     Object used to control simultaneous enqueuing
		/// </summary>
		private readonly object _lckEnqueue;

		/// <summary>
		///     True if this instance has been disposed
		/// </summary>
		private bool _bDisposed;

		/// <summary>
		///     Gets the number of items contained in this queue
		/// </summary>
		public int Count
		{
			get
			{
				lock (_lckAccess)
				{
					return _queue.Count;
				}
			}
		}

		/// <summary>
		///     Constructor method
		/// </summary>
		/// <param name="iCapacity">
		///     Maximum size of the queue, greater than 0
		/// </param>
		public LimittedQueue(int iCapacity)
		{
			if (iCapacity <= 0)
			{
				throw new ArgumentOutOfRangeException("iCapacity");
			}

			_iCapacity = iCapacity;
			_eventItemRemoved = new AutoResetEvent(false);
			_lckAccess = new object();
			_lckEnqueue = new object();
			_queue = new LinkedList<T>();
		}

		/// <summary>
		///     Enqueues an item to the rear of the queue.  If the queue is full, this method
		///     will wait for another thread to remove items before proceeding.
		/// </summary>
		/// <param name="item">
		///     Item to be added to queue
		/// </param>
		public void Enqueue(T item)
		{
			lock (_lckEnqueue) // blocking everyone else (and denying others their turn until queue is empty) allows us to be sure that a thread doesn't wait for an event only to find someone stepping in to enqueue an item too soon
			{
				while (true)
				{
					lock (_lckAccess)
					{
						if (_bDisposed)
						{
							throw new ObjectDisposedException(Strings.LimittedQueue);
						}

						if (_queue.Count < _iCapacity)
						{
							_queue.AddLast(item);
							return;
						}
					}

					_eventItemRemoved.WaitOne(TimeSpan.FromMilliseconds(1000));
				}
			}
		}

		/// <summary>
		///     Removes an item from the front of the queue
		/// </summary>
		/// <param name="item">
		///     Item to be dequeued
		/// </param>
		/// <returns>
		///     True if the queue contained any items to be dequeued
		/// </returns>
		public bool TryDequeue(out T item)
		{
			lock (_lckAccess)
			{
				LinkedListNode<T> node = _queue.First;

				if (node != null)
				{
					item = node.Value;
					_queue.RemoveFirst();
					_eventItemRemoved.Set();
					return true;
				}
			}

			item = default(T);
			return false;
		}

		/// <summary>
		///     Removes an item from the front of the queue
		/// </summary>
		/// <param name="item">
		///     Item to be retrieved
		/// </param>
		/// <returns>
		///     True if the queue contained any items to be dequeued
		/// </returns>
		public bool TryGetFirst(out T item)
		{
			return TryDequeue(out item);
		}

		/// <summary>
		///     Removes an item from the rear of the queue
		/// </summary>
		/// <param name="item">
		///     Item to be retrieved
		/// </param>
		/// <returns>
		///     True if the queue contained any items to be dequeued
		/// </returns>
		public bool TryGetLast(out T item)
		{
			lock (_lckAccess)
			{
				LinkedListNode<T> node = _queue.Last;

				if (node != null)
				{
					item = node.Value;
					_queue.RemoveLast();
					_eventItemRemoved.Set();
					return true;
				}
			}

			item = default(T);
			return false;
		}

		/// <summary>
		///     Empties the queue
		/// </summary>
		public void Clear()
		{
			lock (_lckAccess)
			{
				_queue.Clear();
				_eventItemRemoved.Set();
			}
		}

		/// <summary>
		///     Clears the contents of the queue and then enqueues the specified item to the rear of the queue
		/// </summary>
		/// <param name="item">
		///     The item to be enqueued
		/// </param>
		public void ClearAndEnqueue(T item)
		{
			lock (_lckAccess)
			{
				_queue.Clear();
				_eventItemRemoved.Set();
				// The cleared queue has room, so the item is added here: taking the enqueue lock
				// while holding this one could deadlock with a waiting Enqueue.
				if (_bDisposed)
				{
					throw new ObjectDisposedException(Strings.LimittedQueue);
				}
				_queue.AddLast(item);
			}
		}


		#region IDisposable Members

		/// <summary>
		///     Clears the contents of the queue
		/// </summary>
		public void Dispose()
		{
			_bDisposed = true;
			Clear();
		}

		#endregion
	}
}
