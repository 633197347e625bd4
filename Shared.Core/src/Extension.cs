/*
 * Static extension helpers for error handling, event firing, background work, and small string,
 * collection and number conversions. Exceptions caught by Safely or FireUnsafe go to Handle, which
 * logs them with a logger picked by GetLogger and then passes them to each HandleException
 * subscriber. RunAsync work runs through ThreadRun, which wraps the callback in Safely and
 * afterwards disposes every entry the thread put in ThreadLocalInstances. Each logger lookup first
 * calls InitializeDefaultLogger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using log4net;
using Shared.Core.Interfaces;

namespace Shared.Core
{
	public static partial class CoreTools
	{
		public const string CDATA_PRE = "<![CDATA[";
		public const string CDATA_POST = "]]>";

		/// <summary>
		/// Each thread gets its own list, created on first access. CleanupThreadLocal disposes and
		/// empties the list after each ThreadRun job.
		/// </summary>
		public static ThreadLocal<List<IDisposableThreadData>> ThreadLocalInstances = new ThreadLocal<List<IDisposableThreadData>>(() => new List<IDisposableThreadData>());
		/// <summary>
		/// Subscribers receive exceptions that Handle is given with the Ui flag set.
		/// </summary>
		public static event Action<Exception> HandleException;

		[MethodImpl(MethodImplOptions.NoInlining)] public static ILog GetLogger(this object sender)
		{
			CoreTools.InitializeDefaultLogger();
			// A Type passed as sender is used as is, so static callers can pass typeof(X). Null
			// falls back to the CoreTools logger.
			Type senderType = sender as Type ?? sender?.GetType() ?? typeof(CoreTools);
			return LogManager.GetLogger(senderType);
		}

		/// <summary>
		/// The logger is named after ex.Source only when sender is null and Source has text;
		/// otherwise it is chosen from sender. When sender is null, ex must not be null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static ILog GetLogger(this object sender, Exception ex)
		{
			CoreTools.InitializeDefaultLogger();
			if (sender != null || String.IsNullOrWhiteSpace(ex.Source))
			{
				return GetLogger(sender);
			}
			return LogManager.GetLogger(ex.Source);
		}

		/// <summary>
		/// Breaks into an attached debugger, logs when the Log flag is set, and calls subscribers
		/// only when the Ui flag is set and at least one exists. For example, ErrorHandling.Log
		/// alone logs the exception and calls no subscriber.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void Handle(this Exception ex, object sender = null, ErrorHandling errorHandling = ErrorHandling.Log | ErrorHandling.Ui)
		{
            if (ex == null) return;
			if (Debugger.IsAttached) Debugger.Break();

			if ((errorHandling & ErrorHandling.Log) != 0)
				LogException(sender.GetLogger(ex), ex);

		    if (HandleException == null) return;
            if ((errorHandling & ErrorHandling.Ui) == 0) return;

			// Each subscriber is called separately so one that throws does not stop the rest. Its
			// failure is only logged and is not sent back through Handle, which would reach the
			// same subscribers again.
			foreach (var handler in HandleException.GetInvocationList())
			{
				try
				{
					handler.DynamicInvoke(ex);
				}
				catch (Exception procEx)
				{
					if (Debugger.IsAttached) Debugger.Break();
					LogException(sender.GetLogger(ex), procEx);
				}
			}
		}

		/// <summary>
		/// Only the direct InnerException is checked for a ReflectionTypeLoadException; its loader
		/// exceptions are logged one by one because the outer message does not carry them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void LogException(this ILog logger, Exception ex)
		{
			if (ex == null) return;
			logger.Error(ex.Message, ex);
			if (ex.InnerException is ReflectionTypeLoadException loadException)
			{
				foreach (var exception in loadException.LoaderExceptions)
                {
                    logger.Error(exception.Message, exception);
                }
            }
		}

		/// <summary>
		/// A null method does nothing. The error callback runs only after Handle and is itself
		/// wrapped in Safely with no callback, so an exception it throws is handled once and goes
		/// no further.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void Safely(this object sender, Action method, Action<Exception> error = null, ErrorHandling errorHandling = ErrorHandling.Log | ErrorHandling.Ui)
		{
            if (method == null) return;

            try
			{
			    method();
			}
			catch (Exception ex)
			{
				ex.Handle(sender, errorHandling);
				if (error != null)
					sender.Safely(() => error.Invoke(ex), null, errorHandling);
			}
		}

		/// <summary>
		/// Returns method's result, error's result when method throws, or default(T) when error is
		/// null. For example, Safely(() =&gt; int.Parse("x")) handles the FormatException and
		/// returns 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static T Safely<T>(this object sender, Func<T> method, Func<Exception, T> error = null, ErrorHandling errorHandling = ErrorHandling.Log | ErrorHandling.Ui)
		{
			T ret = default(T);
			sender.Safely(() => ret = method(),
				exception =>
				{
					if (error != null)
						ret = error(exception);
				},
				errorHandling);
			return ret;
		}

		/// <summary>
		/// An empty stack gives default(T), which cannot be told apart from a stored default value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static T TryPeek<T>(this Stack<T> stack)
		{
			return stack.Count > 0 ? stack.Peek() : default(T);
		}

		/// <summary>
		/// A blank value is written as "" so the list keeps its column count. For example,
		/// "a".AppendCsv("") gives a, "". When list is blank, value is returned unchanged, even if
		/// it is blank.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static string AppendCsv(this string list, string value)
		{
			if (String.IsNullOrWhiteSpace(list))
				return value;
			if (String.IsNullOrWhiteSpace(value))
				value = "\"\"";
			return list + ", " + value;
		}

        /// <summary>
        /// For example, "a.b.c" with find "." and replace "-" gives "a-b.c". ReplaceLastInstance
        /// gives "a.b-c". The source is returned unchanged when find does not occur.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static string ReplaceFirstInstance(this string source, string find, string replace)
		{
			int startIndex = source.IndexOf(find, StringComparison.InvariantCulture);
			return startIndex >= 0 ? source.Substring(0, startIndex) + replace + source.Substring(startIndex + find.Length) : source;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static string ReplaceLastInstance(this string source, string find, string replace)
		{
			int startIndex = source.LastIndexOf(find, StringComparison.InvariantCulture);
			return startIndex >= 0 ? source.Substring(0, startIndex) + replace + source.Substring(startIndex + find.Length) : source;
		}

		/// <summary>
		/// Performs a double lock check with the given test, running the action if the test fails both before and after acquiring the lock.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void DoubleLock(this object lck, Func<bool> test, Action doIfTestFails)
		{
			// test runs once without the lock, so it must tolerate concurrent calls. The second
			// check stops a thread that waited on the lock from running the action again after
			// another thread already did.
			if (!test())
			{
				lock (lck)
				{
					if (!test())
					{
						doIfTestFails();
					}
				}
			}
		}

		/// <summary>
		/// Null counts as empty. Collections answer from Count. Other sequences are started with
		/// Any, which reads at most one element.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static bool IsEmpty<T>(this IEnumerable<T> list)
        {
            if (list == null) return true;
            var collection = list as ICollection<T>;
            return collection != null ? collection.Count == 0 : !list.Any();
        }

		/// <summary>
		/// Null is returned both for an empty queue and for a null item that was dequeued.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static T DequeueOrNull<T>(this ConcurrentQueue<T> queue) where T:class
		{
			T ret;
			return queue.TryDequeue(out ret) ? ret : null;
		}

		/// <summary>
		/// A List&lt;T&gt; uses its own AddRange. Any other IList gets items one at a time. Null
		/// items adds nothing, and a null list throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
		{
            if (list == null)
                throw new ArgumentNullException("list");
            if (items == null)
				return;

			var concreteList = list as List<T>;
			if (concreteList != null)
			{
				concreteList.AddRange(items);
				return;
			}

			foreach (var item in items)
			{
				list.Add(item);
			}
		}

		/// <summary>
		/// For example, {1,2,3,4}.SubArray(1, 2) gives {2,3}. Array.Copy throws if index plus
		/// length runs past the end of data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static T[] SubArray<T>(this T[] data, int index, int length)
		{
			var result = new T[length];
			Array.Copy(data, index, result, 0, length);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static int ToInt(this bool bVal)
		{
			return bVal ? 1 : 0;
		}

		/// <summary>
		/// Only positive values are true, so -1 gives false. ToInt gives 1 or 0, and both come back
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static bool ToBoolean(this int iVal)
		{
			return iVal > 0;
		}

		/// <summary>
		/// Dividing by one written with 28 decimal places removes trailing zeros from the scale.
		/// For example, 1.500m becomes 1.5m.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static decimal Normalize(this decimal value)
		{
			return value / 1.0000000000000000000000000000m;
		}

		/// <summary>
		/// A null delegate does nothing, so events with no subscribers can be fired. DynamicInvoke
		/// wraps a subscriber's exception in TargetInvocationException, and that wrapper is what
		/// Handle logs. Because the sender is the delegate, the logger is named after the
		/// delegate's type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public static void FireUnsafe(this Delegate action, params object[] args)
		{
			if (action == null) return;
			foreach (Delegate handler in action.GetInvocationList())
			{
				try
				{
					handler.DynamicInvoke(args);
				}
				catch (Exception ex)
				{
					ex.Handle(action, ErrorHandling.Log | ErrorHandling.Ui);
				}
			}
		}

		/// <summary>
		/// Typed wrappers that pass their arguments to FireUnsafe in order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire(this Action action)
		{
			action.FireUnsafe();
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire<T1>(this Action<T1> action, T1 p1)
		{
			action.FireUnsafe(p1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire<T1, T2>(this Action<T1, T2> action, T1 p1, T2 p2)
		{
			action.FireUnsafe(p1, p2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire<T1, T2, T3>(this Action<T1, T2, T3> action, T1 p1, T2 p2, T3 p3)
		{
			action.FireUnsafe(p1, p2, p3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 p1, T2 p2, T3 p3, T4 p4)
		{
			action.FireUnsafe(p1, p2, p3, p4);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire<T1, T2, T3, T4, T5>(this Action<T1, T2, T3, T4, T5> action, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
		{
			action.FireUnsafe(p1, p2, p3, p4, p5);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public static void Fire<T1, T2, T3, T4, T5, T6>(this Action<T1, T2, T3, T4, T5, T6> action, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6)
		{
			action.FireUnsafe(p1, p2, p3, p4, p5, p6);
		}

		/// <summary>
		/// A null callback does nothing. The same error callback handles failures in queuing and
		/// failures of the job itself on the pool thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void RunAsync(this object sender, Action callback, Action<Exception> error = null)
		{
			sender.Safely(() =>
			{
			    if (callback == null) return;
			    ThreadPool.QueueUserWorkItem(state => ThreadRun(sender, callback, error));
			}, error);
		}

		/// <summary>
		/// A background thread does not keep the process alive. The apartment state has to be set
		/// before Start, and Unknown leaves the default. There is no error callback, so failures
		/// reach only Handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void RunAsync(this object sender, Action callback, string name, ApartmentState state = ApartmentState.Unknown)
		{
			sender.Safely(() =>
			{
			    if (callback == null) return;
			    var thread = new Thread(() => ThreadRun(sender, callback))
			    {
			        IsBackground = true
			    };
			    if (!string.IsNullOrWhiteSpace(name)) thread.Name = name;
			    if (state != ApartmentState.Unknown) thread.SetApartmentState(state);
			    thread.Start();
			});
		}

        /// <summary>
        /// Cleanup also runs when runAction throws, because Safely catches the exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private static void ThreadRun(object sender, Action runAction, Action<Exception> error = null)
        {
            sender.Safely(runAction, error);
            CleanupThreadLocal();
        }

        // ReSharper disable once InconsistentNaming
		[MethodImpl(MethodImplOptions.NoInlining)] public static void CleanupThreadLocal()
		{
			// Skipping threads that never touched the list avoids creating an empty list just to
			// clear it.
			if (!ThreadLocalInstances.IsValueCreated)
				return;
			foreach (var data in ThreadLocalInstances.Value)
			{
				data.DisposeThreadData();
			}
			// A pool thread runs later jobs too, which must not dispose this data again.
			ThreadLocalInstances.Value.Clear();
		}

	    /// <summary>
	    /// The resource key is the enum type name, an underscore, and the value name. For example,
	    /// a value Red of an enum Color looks up "Color_Red". A blank or missing entry is logged
	    /// and replaced by a placeholder text.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
        public static string LocalizedName(this Enum e)
        {
            var manager = new ResourceManager(typeof(Properties.EnumResource));
            var key = e.GetType().Name + "_" + e;
            var name = manager.GetString(key);
	        if (String.IsNullOrWhiteSpace(name))
	        {
	            LogManager.GetLogger(typeof(CoreTools)).Error(String.Format("No Resource found for key: {0}", key));
	            return string.Format("[MISSING Resource for '{0}']", e);
	        }
	        return name;
	    }

		/// <summary>
		/// For example, "Name" gives "name". Null or empty input is returned as is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static string FirstLetterLower(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			char[] letters = str.ToCharArray();
			letters[0] = char.ToLowerInvariant(letters[0]);
			return new string(letters);
		}

        [MethodImpl(MethodImplOptions.NoInlining)] public static Uri AppendPathSegments(this Uri uri, params string[] segments)
        {
            var absoluteUrl = uri.AbsoluteUri;
            absoluteUrl = absoluteUrl.TrimEnd('/');
            foreach (var t in segments)
                absoluteUrl += "/" + t.Trim('/');
            return new Uri(absoluteUrl);
        }
	}
}
