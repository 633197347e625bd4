using System;

namespace Shared.Core.Common
{
	/// <summary>
	/// Allows free-threaded references to a disposable COM object instance.
	/// </summary>
	/// <typeparam name="T">The type of the COM class being managed.</typeparam>
	public class InstanceWrapper<T> : IDisposable
	{
		/// <summary>
		///     The instance of the object
		/// </summary>
		private T _value;

		/// <summary>
		/// True if the object is disposed
		/// </summary>
		private bool _bIsDisposed;

		/// <summary>
		/// Instance member field for the Factory property
		/// </summary>
		private readonly Func<T> _factory;

		/// <summary>
		/// Gets the object instance, creating a new one if none exists or the last one has been disposed.
		/// </summary>
		public T Value
		{
			get
			{
				if (_bIsDisposed)
				{
					_value = _factory();
					_bIsDisposed = false;
				}

				return _value;
			}
		}

		/// <summary>
		/// Constructor method
		/// </summary>
		/// <param name="factory">
		///		The method used to obtain an instance of type T
		/// </param>
		public InstanceWrapper(Func<T> factory)
		{
			_factory = factory;
			_bIsDisposed = true;
		}

		/// <summary>
		///		Disposes the object instances
		/// </summary>
		public void Dispose()
		{
			if (_bIsDisposed)
			{
				return;
			}

			if (_value is IDisposable disposable)
			{
				disposable.Dispose();
			}
			_value = default(T);
			_bIsDisposed = true;
		}
	}
}
