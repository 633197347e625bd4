using System.Threading;
using Shared.Core.Interfaces;

namespace Shared.Core.Common
{
	/// <summary>
	///     Wraps the standard ThreadLocal class to ensure proper disposal 
	///		of thread-local data.
	/// </summary>
	/// <typeparam name="T">
	///     The type of the thread local variable
	/// </typeparam>
	public class ManagedThreadLocal<T>
		: ThreadLocal<InstanceWrapper<T>>, IDisposableThreadData
		where T:class
	{
		/// <summary>
		///     Disposes this instance's thread-local data if it has been initialized.
		/// </summary>
		public void DisposeThreadData()
		{
			// Checking IsValueCreated first avoids reading Value, which would create data for this
			// thread only to dispose it.
			if (IsValueCreated)
			{
				Value.Dispose();
			}
		}

		/// <summary>
		///     Gets the value of this instance for the current thread
		/// </summary>
		public T Val
		{
			get
			{
				// Reading Value creates this thread's wrapper on first access if none exists yet.
				return Value.Value;
			}
		}
	}
}
