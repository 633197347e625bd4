#region using

using System;
using System.Threading.Tasks;

#endregion

namespace Shared.Core.Common
{
	/// <summary>
	///     A concrete version of AbstractTask with delegates provided for the work and
	///     the initialize method
	/// </summary>
	public class GenericTask
		: AbstractTask
	{
		/// <summary>
		///     Signature of the methods that do the work and the initialization of this task
		/// </summary>
		/// <param name="setStatusMessage">
		///     Method used to report the current status message
		/// </param>
		/// <param name="setTimeRemainingInfo">
		///     Method used to report the current time remaining information
		/// </param>
		/// <param name="taskControl">
		///     The listener of the task control
		/// </param>
		/// <returns>
		///     The task doing the work
		/// </returns>
		public delegate Task DoWorkAsyncDel(Action<string> setStatusMessage, Action<ITimeRemainingInfo> setTimeRemainingInfo, ITaskControlListener taskControl);

		/// <summary>
		///     Instance member field providing the value for the Name property
		/// </summary>
		private readonly string _strName;

		/// <summary>
		///     Value used to track whether set up work has been done
		/// </summary>
		private bool _bInitialized;

		/// <summary>
		///     Delegate for the work to be done
		/// </summary>
		private readonly DoWorkAsyncDel _doWork;

		/// <summary>
		///     Delegate for the initialization work to be done
		/// </summary>
		private readonly DoWorkAsyncDel _doInitialize;

		/// <summary>
		///     The status message for this task as provided by the DoWork delegate
		/// </summary>
		private string _strStatusMessage;

		/// <summary>
		///     The time remaining info for this task as provided by the DoWork delegate
		/// </summary>
		private ITimeRemainingInfo _timeRemainingInfo;

		/// <summary>
		///     Instance member field providing the value for the Input property
		/// </summary>
		private readonly string _strInput;

		/// <summary>
		///     Instance member field providing the value for the Output property
		/// </summary>
		private readonly string _strOutput;

		/// <summary>
		///     Gets a description of the progress manager to be used in generated task names
		/// </summary>
		public override string Name
		{
			get
			{
				return _strName;
			}
		}

		/// <summary>
		///     Constructor method
		/// </summary>
		/// <param name="strName">
		///     The Name property value for this task
		/// </param>
		/// <param name="doWork">
		///     The method that does the work of this task
		/// </param>
		/// <param name="doInitialize">
		///     The method that does any initialization required before the work starts
		/// </param>
		public GenericTask(string strName, DoWorkAsyncDel doWork, DoWorkAsyncDel doInitialize = null)
			: this(strName, null, null, doWork, doInitialize)
		{
		}

		/// <summary>
		///     Constructor method 
		/// </summary>
		/// <param name="strName">
		///     The Name property value for this task
		/// </param>
		/// <param name="strInput">
		///     Value to be returned by the Input property
		/// </param>
		/// <param name="strOutput">
		///     Value to be returned by the Output property
		/// </param>
		/// <param name="doWork">
		///     The method that does the work of this task
		/// </param>
		/// <param name="doInitialize">
		///     The method that does any initialization required before the work starts
		/// </param>
		public GenericTask(string strName, string strInput, string strOutput, DoWorkAsyncDel doWork, DoWorkAsyncDel doInitialize = null)
		{
			_strName = strName;
			// Null or whitespace input is stored as an empty string, so Input never returns null.
			_strInput = string.IsNullOrWhiteSpace(strInput) ? "" : strInput;
			// Same normalisation as the input, so Output never returns null.
			_strOutput = string.IsNullOrWhiteSpace(strOutput) ? "" : strOutput;
			_doWork = doWork;
			_doInitialize = doInitialize;
		}

		/// <summary>
		///     Gets the input for this task when configured as part of a TaskChain
		/// </summary>
		/// <returns>
		///     A brief description of the input
		/// </returns>
		public override string Input
		{
			get
			{
				return _strInput;
			}
		}

		/// <summary>
		///     Gets the output for this task when configured as part of a TaskChain
		/// </summary>
		/// <returns>
		///     A brief description of the output
		/// </returns>
		public override string Output
		{
			get
			{
				return _strOutput;
			}
		}

		/// <summary>
		///     Records the latest status message provided by a worker thread
		/// </summary>
		/// <param name="strMessage">Current status message</param>
		private void SetStatusMessage(string strMessage)
		{
			// Each call replaces the previous message; only the latest value is kept.
			_strStatusMessage = strMessage;
		}

		/// <summary>
		///     Records the latest time remaining information provided by a worker thread
		/// </summary>
		/// <param name="info">Current time remaining information</param>
		private void SetTimeRemainingInfo(ITimeRemainingInfo info)
		{
			// Each call replaces the previous info; it stays null until the delegate reports any.
			_timeRemainingInfo = info;
		}

		/// <summary>
		///     Executes the delegated asynchronous work of this task
		/// </summary>
		/// <returns>
		///     A task to be run in the current thread context
		/// </returns>
		/// <remarks>
		///     This calls the delegated DoWork method.
		/// </remarks>
		protected override async Task DoWorkAsync()
		{
			// The delegate reports progress through these callbacks, which only overwrite the
			// stored status fields that GetStatusString later reads.
			await _doWork(SetStatusMessage, SetTimeRemainingInfo, _taskControl.Listener).ConfigureAwait(false);
		}

		/// <summary>
		///     Executes the asynchronous work of initialization for this progress manager
		/// </summary>
		/// <returns>
		///     A task to be run in the current thread context
		/// </returns>
		/// <remarks>
		///     This calls the delegate DoInitialize method.
		/// </remarks>
		protected override async Task DoInitializeAsync()
		{
			// Initialization runs at most once per instance; later calls return without invoking
			// the delegate again.
			if (!_bInitialized)
			{
				// A task built without an initializer is still marked initialized, so it proceeds
				// straight to the work.
				if (_doInitialize != null)
				{
					await _doInitialize(SetStatusMessage, SetTimeRemainingInfo, _taskControl.Listener).ConfigureAwait(false);
				}

				// Set only after the delegate completes, so if it throws the flag stays false and
				// the next call retries initialization.
				_bInitialized = true;
			}
		}

		/// <summary>
		///     Returns a string indicating the current work status
		/// </summary>
		/// <returns>
		///     The string indicating the current status of the work with time remaining
		///     estimate if available
		/// </returns>
		protected override string GetStatusString()
		{
			// Both values may still be null if the delegates have not reported anything yet.
			return GetStatusString(_timeRemainingInfo, _strStatusMessage);
		}
	}
}
