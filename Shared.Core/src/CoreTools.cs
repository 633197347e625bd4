using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;

namespace Shared.Core
{
	/// <summary>
	/// Logger set-up, file and stream helpers, guarded disposal and time formatting.
	/// </summary>
	public static partial class CoreTools
	{
		private static readonly object LoggerLock = new object();

		/// <summary>
		/// Sets log4net up with its basic console configuration once, when nothing configured it.
		/// </summary>
		public static void InitializeDefaultLogger()
		{
			LoggerLock.DoubleLock(() => LogManager.GetRepository().Configured,
				() => log4net.Config.BasicConfigurator.Configure());
		}

		public static void CopyStream(Stream src, Stream dst)
		{
			src.CopyTo(dst);
		}

		public static bool IsDirectory(this string strPath)
		{
			return Directory.Exists(strPath);
		}

		public static bool IsFile(this string strPath)
		{
			return File.Exists(strPath);
		}

		/// <summary>
		/// Deletes the file when it exists; a failure is logged, never thrown.
		/// </summary>
		public static void DeleteFileQuietly(string strPath)
		{
			typeof(CoreTools).Safely(() =>
			{
				if (IsFile(strPath)) File.Delete(strPath);
			}, null, ErrorHandling.Log);
		}

		public static void CreateDirectory(string strPath)
		{
			if (!string.IsNullOrEmpty(strPath) && !IsDirectory(strPath))
				Directory.CreateDirectory(strPath);
		}

		/// <summary>
		/// Takes the object out of the reference first, so it is disposed once, and disposes it
		/// guarded.
		/// </summary>
		public static void SaveDispose<T>(ref T obj, ErrorHandling errorHandling) where T : class, IDisposable
		{
			T old = Interlocked.Exchange(ref obj, null);
			old.DisposeSafely(errorHandling);
		}

		public static void DisposeSafely(this IDisposable obj, ErrorHandling errorHandling = ErrorHandling.Log | ErrorHandling.Ui)
		{
			if (obj != null)
				obj.Safely(obj.Dispose, null, errorHandling);
		}

		/// <summary>
		/// Detaches every handler of the object's events by clearing their delegate fields.
		/// </summary>
		public static void RemoveAllEventHandlers(this object obj)
		{
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
			{
				foreach (EventInfo eventInfo in type.GetEvents(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					FieldInfo field = type.GetField(eventInfo.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
					if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
						field.SetValue(obj, null);
				}
			}
		}

		/// <summary>
		/// Short text of a time span, largest unit first, for example "1h 02m 05s".
		/// </summary>
		public static string MakeNiceTimeSpan(TimeSpan ts, bool bMilliseconds)
		{
			StringBuilder sb = new StringBuilder();
			if (ts.Days > 0) sb.Append(ts.Days).Append("d ");
			if (sb.Length > 0 || ts.Hours > 0) sb.Append(ts.Hours).Append("h ");
			if (sb.Length > 0 || ts.Minutes > 0) sb.Append(ts.Minutes.ToString(sb.Length > 0 ? "00" : "0")).Append("m ");
			sb.Append(ts.Seconds.ToString(sb.Length > 0 ? "00" : "0")).Append('s');
			if (bMilliseconds) sb.Append(' ').Append(ts.Milliseconds.ToString("000")).Append("ms");
			return sb.ToString();
		}

		public static void DebuggerBreak()
		{
			if (Debugger.IsAttached) Debugger.Break();
		}
	}
}
