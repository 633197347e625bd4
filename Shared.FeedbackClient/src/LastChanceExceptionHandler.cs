using System;
using System.Threading;
using System.Windows.Forms;
using Shared.Core;
using Shared.Core.Exceptions;
using Shared.UI.Forms;

namespace Shared.FeedbackClient
{
	using Assembly = System.Reflection.Assembly;

	/// <summary>
	/// Catches the errors that nothing else handled and shows them with a Feedback button over the
	/// program's window.
	/// </summary>
	public static class LastChanceExceptionHandler
	{
		public static Control Owner { get; private set; }
		public static Assembly ProductAssembly { get; private set; }
		public static int Revision { get; private set; }

		/// <summary>
		/// Routes unhandled errors of the UI thread and of other threads to ProcessException. Call
		/// it before any window is created.
		/// </summary>
		public static void Initialize()
		{
			typeof(LastChanceExceptionHandler).Safely(() => Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException), null, ErrorHandling.Log);
			Application.ThreadException += OnThreadException;
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
		}

		/// <summary>
		/// Keeps the window that error dialogs belong to, and the product data for feedback.
		/// </summary>
		public static void UpdateProductInfo(Control owner, Assembly assembly, int iRevision)
		{
			Owner = owner;
			ProductAssembly = assembly;
			Revision = iRevision;
		}

		public static void ProcessException(Exception ex)
		{
			if (ex is ExitSilentlyException)
			{
				Application.Exit();
				return;
			}
			ex.Handle(typeof(LastChanceExceptionHandler), ErrorHandling.Log);

			var showInDialog = ex as ShowErrorInDialogException;
			if (showInDialog != null)
				TemplateMessageBox.ShowDialog(Owner, showInDialog.Title, showInDialog.Description, ex, false);
			else
				TemplateMessageBox.HandleException(Owner, ex);
		}

		private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ProcessException(e.Exception);
		}

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			ProcessException(e.ExceptionObject as Exception ?? new Exception(Convert.ToString(e.ExceptionObject)));
		}
	}
}
