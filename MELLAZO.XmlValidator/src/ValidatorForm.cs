/*
 * Validates an XML or GML input file against a locally stored CityGML schema on a background
 * thread and writes the counted problems to a log file. An input path comes from the browse
 * dialog, drag and drop or a single startup argument; ProcessInputFile sets it and derives the log
 * path, and OnValidateBtnClick starts ValidationMethod with input path, log path and schema index.
 * Schema and reader events and exceptions reach OnValidationEvent and OnValidationError, which hop
 * to the UI thread through Invoke before logging and counting. A non-null _threadValidation marks
 * a running run: closing and dropping are refused and the validate button acts as cancel.
 */
#region Using

using MELLAZO.XmlValidator.Properties;
using Shared.Assembly;
using Shared.FeedbackClient;
using Shared.FeedbackClient.Forms;
using Shared.UI;
using Shared.UI.Forms;
using Shared.UpdateClient;
using Shared.UpdateClient.Client;
using Shared.UpdateClient.Forms;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

#endregion Using

namespace MELLAZO.XmlValidator
{
	public partial class ValidatorForm
		: TemplateDialogForm
	{
		#region Elements

		/// <summary>
		/// Counts each logged event and exception of the current run; reset to 0 at start, shown in
		/// the label by PutLog and in the completion message.
		/// </summary>
		private int _iWarningCount;
		/// <summary>
		/// Busy flag read by the closing, drag and validate handlers; the worker sets it to null in
		/// its finally block before OnValidationFinished.
		/// </summary>
		private Thread _threadValidation;
		/// <summary>
		/// Opened by the worker per run and written by PutLog on the UI thread; closed and nulled
		/// when the run ends.
		/// </summary>
		private StreamWriter _writer;
		private readonly string[] _argsStartup;
		/// <summary>
		/// Set only when a startup argument started the run, so the form closes after the
		/// completion message.
		/// </summary>
		private bool _bCloseAfterValidationDone;

		#endregion Elements

		#region Methods

		/// <summary>
		/// Konsturktor
		/// </summary>
		public ValidatorForm(string[] args)
		{
			InitializeComponent();
			_argsStartup = args;
			LastChanceExceptionHandler.UpdateProductInfo(this, Assembly.GetEntryAssembly(), Paths.GetAssemblyRevision(Assembly.GetEntryAssembly()));
		}

		/// <summary>
		/// Schreibt ins Log
		/// </summary>
		/// <param name="strText">Text</param>
		private void PutLog(string strText)
		{
			// Runs on the UI thread, since its callers Invoke first; with no writer the text is
			// dropped but the counter label still updates.
			if (_writer != null)
				_writer.WriteLine(strText);

			_lblWarningCount.Text = _iWarningCount.ToString();
		}

		#region Input/Output

		/// <summary>
		/// Verarbeiten der Input-Datei
		/// </summary>
		/// <param name="strFilename">Eingabe-Datei</param>
		private void ProcessInputFile(string strFilename)
		{
			_textInput.Text   = strFilename;
			// Example: C:\data\city.gml gives C:\data\city.log; this overwrites any log path
			// chosen before, so a log picked by hand must come after the input.
			_textLogFile.Text = Path.ChangeExtension(strFilename, ".log");
		}

		#endregion Input/Output

		#region Validation

		/// <summary>
		/// Validierungsmethode
		/// </summary>
		/// <param name="objParam">Parameter (Array)</param>
		private void ValidationMethod(object objParam)
		{
			XmlTextReader modelReader = null;
			XmlReader validator       = null;
			string       logPath      = null;
			try
			{
				// Order matches the array built in OnValidateBtnClick: input path, log path, combo
				// index.
				object[] aParams = (object[])objParam;
				string   inputPath;
				int      iSchemaVersion;

				inputPath = (string)aParams[0];
				logPath   = (string)aParams[1];
				iSchemaVersion = (int)aParams[2];

				// Append is false, so an existing log is truncated.
				if (!string.IsNullOrEmpty(logPath))
					_writer = new StreamWriter(logPath, false);

				/// Loading of the model
				Uri uri = new Uri(Assembly.GetExecutingAssembly().Location);
				modelReader = new XmlTextReader(Path.GetDirectoryName(uri.LocalPath) + 
					(iSchemaVersion == 0 ? @"\SchemaV1\CityGML.xsd" : @"\SchemaV2\CityGML.xsd"));

				// Errors while reading the schema itself also go to OnValidationEvent and are
				// counted.
				XmlSchema modelSchema = XmlSchema.Read(modelReader, OnValidationEvent);

				/// Validation settings
				XmlReaderSettings settings = new XmlReaderSettings();

				/// Enable XSD for validation
				settings.XmlResolver     = new LocalXmlResolver(iSchemaVersion);
				// With ProcessSchemaLocation below, schemaLocation hints in the input are loaded
				// through LocalXmlResolver, which serves web references from the local folder.
				settings.Schemas.Add(modelSchema);
				settings.ValidationType = ValidationType.Schema;

				// ReportValidationWarnings makes warnings reach the handler too, so they are
				// counted like errors.
				settings.ValidationFlags = 
					XmlSchemaValidationFlags.ProcessSchemaLocation |
					XmlSchemaValidationFlags.ReportValidationWarnings;

				/// Enable event listener
				settings.ValidationEventHandler += OnValidationEvent;

				// Load the file and validate it against the schema (with line numbers)
				validator = XmlReader.Create(inputPath, settings);
				// The empty body is intended: reading every node to the end is what drives
				// validation, and results arrive only through the handler.
				do
				{
				}
				while (validator.Read());
			}
			catch (Exception e)
			{
				// A malformed or unreadable document stops the read loop; the exception is logged
				// as one error and the rest of the file isn't checked.
				OnValidationError(e);
			}
			finally
			{
				// Flushing first makes the length below include buffered text; without it a log
				// holding entries could measure 0 and be deleted.
				if (_writer != null)
					_writer.Flush();

				// False when no writer was opened, so nothing is deleted then.
				bool bIsEmpty = _writer != null && _writer.BaseStream.Length == 0;

				if (_writer != null)
				{
					_writer.Close();
					_writer.Dispose();
					_writer = null;
				}

				/// Delete log file if it's empty
				if (bIsEmpty && File.Exists(logPath))
					File.Delete(logPath);

				if (modelReader != null)  modelReader.Close();
				if (validator   != null)  validator.Close();

				// Cleared before the finish handler so that its Close() call passes OnFormClosing,
				// which cancels while this field is set.
				_threadValidation = null;
				OnValidationFinished();
			}
		}

		private void OnValidationEvent(object sender, ValidationEventArgs e)
		{
			// Called on the worker; Invoke blocks it until the UI thread has handled the event, so
			// entries are logged in arrival order.
			if (InvokeRequired)
			{
				Invoke(new ValidationEventHandler(OnValidationEvent), new object[] { sender, e });
				return;
			}

			/// Ignore specific warnings
			if ((e.Exception.SourceUri.StartsWith("http://schemas.opengis.net/citygml/") &&
				e.Message.Contains("http://www.opengis.net/citygml/")) &&
				e.Message.Contains("global"))
			{
				// Only events from the citygml schema folder that mention the citygml namespace,
				// "global" and an already-declared message are dropped, uncounted; the two phrases
				// cover English and German message text.
				if (e.Message.Contains("bereits deklariert") ||	
					e.Message.Contains("declared"))
					return;
			}

			/// Update warning counter
			_iWarningCount++;
			string strFilename = Path.GetFileName(e.Exception.SourceUri);

			/// Create log output
			string strText = (_iWarningCount > 1 ? Environment.NewLine : "") + "[" + strFilename + ", " + Resources.strLine + " " + e.Exception.LineNumber + ", " + e.Severity + "] " + e.Exception.Message;
			// Entries after the first get a leading newline and WriteLine adds another, so entries
			// are separated by a blank line, e.g. [city.gml, <line text> 12, Error] message.
			PutLog(strText);
		}

		private void OnValidationError(Exception e)
		{
			// Reached from the worker's catch block; counted as one problem and logged without the
			// leading newline that validation events get.
			if (InvokeRequired)
				Invoke(new MethodInvoker(delegate { OnValidationError(e); }));
			else
			{
				/// Update warning counter
				_iWarningCount++;

				/// Create log output
				string strText = "[" + Resources.strError + "] " + e.Message;
				PutLog(strText);
			}
		}

		private void OnValidationFinished()
		{
			// Invoked from the worker's finally block; reverses each busy-state change made in
			// OnValidateBtnClick.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(OnValidationFinished));
				return;
			}

			_btnValidate.Text = Resources.strValidate;
			_btnBrowseInput.Enabled = true;
			_btnBrowseLog.Enabled = true;
			_lblStatus.Text = Resources.strStatusReady;

			// The dialog is modal and the worker waits in Invoke, so the worker thread ends only
			// after the user dismisses it.
			TemplateMessageBox.ShowDialog(this, 
				Resources.strOperationCompleted, 
				Resources.strValidationCompleted + Environment.NewLine + Environment.NewLine + _iWarningCount + " error(s) were found",
				SystemIcons.Information,
				MessageBoxButtons.OK);

			if (_bCloseAfterValidationDone)
				Close();
		}
		#endregion Validation

		#region Events

		/// <summary>
		/// Validierung durchführen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnValidateBtnClick(object sender, EventArgs e)
		{
			/// Is still busy?
			if (_threadValidation != null)
			{
				// While a run is active the button acts as cancel and asks for confirmation first.
				DialogResult? result = TemplateMessageBox.ShowDialog(this,
					Resources.strQuestion,
					Resources.strCancelValidationQuestion,
					SystemIcons.Question,
					MessageBoxButtons.YesNo);

				// The thread is checked again because it may have finished while the question
				// dialog was open; it is read once, as the worker clears the field when it ends.
				Thread thread = _threadValidation;
				if (result.HasValue && result.Value == DialogResult.Yes && thread != null)
				{
					/// Cancel validation ...
					thread.Abort();
				}
			}
			else
			{
				// Only emptiness is checked; a missing input file surfaces in the worker as a
				// logged error.
				if (string.IsNullOrEmpty(_textInput.Text))
				{
					TemplateMessageBox.ShowDialog(this,
						Resources.strError,
						Resources.strInputFileMissing,
						SystemIcons.Error,
						MessageBoxButtons.OK);
				}
				else
				if (string.IsNullOrEmpty(_textLogFile.Text))
				{
					TemplateMessageBox.ShowDialog(this,
						Resources.strError,
						Resources.strLogFileMissing,
						SystemIcons.Error,
						MessageBoxButtons.OK);
				}
				else
				{
					/// Reset warning counter
					_iWarningCount = 0;

					// The UI switches to the busy state before the thread starts, so the button
					// reads as cancel at once.
					_btnValidate.Text        = Resources.strCancel;
					_btnBrowseInput.Enabled  = false;
					_btnBrowseLog.Enabled    = false;
					_lblStatus.Text          = Resources.strStatusProcessing;
					_lblWarningCount.Text    = "0";

					/// Start validation
					_threadValidation = new Thread(ValidationMethod);
					// Values are read here on the UI thread and passed as one array, so the worker
					// never reads the controls.
					_threadValidation.Start(new object[] {_textInput.Text, _textLogFile.Text, _comboVersion.SelectedIndex});
				}
			}
		}

		/// <summary>
		/// Eingabe-Datei auswählen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnBrowseInputBtnClick(object sender, EventArgs e)
		{
			/// Select input file
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = Resources.strInputFileFilter;

			// Choosing an input also replaces the log path with one next to it.
			if (dlg.ShowDialog(this) == DialogResult.OK)
				ProcessInputFile(dlg.FileName);
		}

		/// <summary>
		/// Ausgabe-Datei auswählen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnBrowseLogBtnClick(object sender, EventArgs e)
		{
			/// Select log file
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = Resources.strLogFileFilter;

			// Only the path is stored; the worker creates or truncates the file.
			if (dlg.ShowDialog(this) == DialogResult.OK)
				_textLogFile.Text = dlg.FileName;
		}

		/// <summary>
		/// Dialog wird geschlossen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Parameter</param>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is refused while a run is active.
			e.Cancel = _threadValidation != null;
		}

		/// <summary>
		/// OnLoad
		/// </summary>
		/// <param name="sender">Form</param>
		/// <param name="e">EventArgs</param>
		private void OnFormLoad(object sender, EventArgs e)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			string   strProduct = Paths.GetAssemblyProduct(assembly);
			string   strVersion = Paths.GetAssemblyVersion(assembly, false);
			int      iRevision = Paths.GetAssemblyRevision(assembly);

			// Defaults to the first schema folder; startup detection below may change it.
			_comboVersion.SelectedIndex = 0;
						
			/// Initialize the update client with necessary parameters
			UpdateClient.Initialize(strProduct, strVersion, iRevision, this, false, false, true, false, false, null);

			if (_argsStartup != null)
			{
				// Auto-start applies only to exactly one argument; other counts leave the form
				// idle.
				if (_argsStartup.Length == 1)
				{
					string strArg = _argsStartup[0];
					if (strArg.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase) ||
						strArg.EndsWith(".gml", StringComparison.InvariantCultureIgnoreCase) ||
						strArg.EndsWith(".cgml", StringComparison.InvariantCultureIgnoreCase))
					{
						ProcessInputFile(strArg);

						int iSchemaVersion = 0;
						// ReadLines streams lazily, so the loop stops at the first line naming
						// either namespace; if neither appears the whole file is read and the
						// version stays 0.
						foreach (string line in File.ReadLines(strArg))
						{
							// parse the first few lines to look for the relevant schema version
							if (line.Contains(@"http://www.opengis.net/citygml/2.0"))
							{
								// 2.0 is tested before 1.0, so a line naming both selects version
								// 2.
								iSchemaVersion = 2;
								break;
							}
							if (line.Contains(@"http://www.opengis.net/citygml/1.0"))
							{
								iSchemaVersion = 1;
								break;
							}
						}

						// With no namespace found the input is filled in, but nothing starts and
						// the form stays open.
						if (iSchemaVersion > 0)
						{
							_bCloseAfterValidationDone = true;
							// Version 1 maps to index 0 (SchemaV1), version 2 to index 1
							// (SchemaV2).
							_comboVersion.SelectedIndex = iSchemaVersion - 1;
							// The worker would truncate an existing log, so the user is asked
							// first; declining leaves the close flag set, so a later run started
							// by hand also closes the form when done.
							if (File.Exists(_textLogFile.Text))
							{
								DialogResult? result = TemplateMessageBox.ShowDialog(this,
									"File exists",
									string.Format("Override logfile: {0}", _textLogFile.Text),
									null,
									MessageBoxButtons.YesNo);
								if (result.HasValue && result.Value == DialogResult.Yes)
								{
									// The handler ignores its sender and arguments, so nulls are
									// enough here.
									OnValidateBtnClick(null, null);
								}	
							}
							else
							{
								OnValidateBtnClick(null, null);
							}
						}
					}
					else
					{
						TemplateMessageBox.ShowDialog(this,
							"Unsupported format",
							strArg,
							null,
							MessageBoxButtons.OK);
						// Closing from Load ends the form before the user can act on it.
						Close();
					}
				}
			}
		}

		/// <summary>
		/// Ziehen der Dateien in das Dialog wird gestartet
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Parameter</param>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			/// Müssen wir es ablehnen?
			if (_threadValidation != null)
			{
				// Drops are refused while a run is active.
				e.Effect = DragDropEffects.None;
				return;
			}

			/// Auf die richtigen Dateien prüfen
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Only the first dropped file is checked; setting Link is what lets OnDragDrop
				// run.
				Array aFiles = (Array)e.Data.GetData(DataFormats.FileDrop);
				if (aFiles != null && aFiles.Length > 0)
				{
					/// Nur die erste Datei wird genommen ...
					string strFile = aFiles.GetValue(0).ToString();
					if (strFile.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase) ||
						strFile.EndsWith(".gml", StringComparison.InvariantCultureIgnoreCase) ||
						strFile.EndsWith(".cgml", StringComparison.InvariantCultureIgnoreCase))
					{
						/// Verlinkung zuweisen
						e.Effect = DragDropEffects.Link;
						return;
					}
				}
			}

			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Dateien wurden in das Dialog gezogen (Drag'n'Drop)
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Parameter</param>
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			/// Müssen wir es ablehnen?
			if (_threadValidation != null)
				return;

			// Same extension filter as OnDragEnter; any exception is shown in an error dialog
			// instead of escaping the handler.
			try
			{
				/// Auf die richtigen Dateien prüfen
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					/// Nur die erste Datei wird genommen ...
					string strFile = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
					if (strFile.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase) ||
						strFile.EndsWith(".gml", StringComparison.InvariantCultureIgnoreCase) ||
						strFile.EndsWith(".cgml", StringComparison.InvariantCultureIgnoreCase))
					{
						/// Übernehmen in die Liste
						ProcessInputFile(strFile);
					}
				}
			}
			catch (Exception ex)
			{
				TemplateMessageBox.ShowDialog(this,
					Resources.strError,
					ex,
					true);
			}
		}

		/// <summary>
		/// Anwendung beenden
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnExitItemClick(object sender, EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Nach Updates suchen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnUpdatesItemClick(object sender, EventArgs e)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			string strProduct = Paths.GetAssemblyProduct(assembly);

			new UpdateForm(false, strProduct, false, false, false).ShowDialog(this);
		}

		/// <summary>
		/// Feedback senden
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnFeedbackItemClick(object sender, EventArgs e)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			string strProduct  = Paths.GetAssemblyProduct(assembly);
			string strVersion  = Paths.GetAssemblyVersion(assembly, false);

			new FeedbackForm(strProduct, strVersion, Paths.GetAssemblyRevision(assembly), false, null).ShowDialog(this);
		}

		/// <summary>
		/// Handbuchs anzeigen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnManualItemClick(object sender, EventArgs e)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			// The manual is expected next to the executable; when absent the item does nothing.
			string strManual = Path.GetDirectoryName(assembly.Location) + @"\XmlValidator.pdf";

			if (File.Exists(strManual))
				System.Diagnostics.Process.Start(strManual);
		}

		/// <summary>
		/// Änderungen zeigen
		/// </summary>
		/// <param name="sender">Aufrufer</param>
		/// <param name="e">Argumente</param>
		private void OnChangelogItemClick(object sender, EventArgs e)
		{
			new ChangelogForm().ShowDialog(this);
		}

		private void OnInfoItemClick(object sender, EventArgs e)
		{
			/// Informationen anzeigen
			Assembly assembly = Assembly.GetExecutingAssembly();
			// All about-box values come from the executing assembly's metadata.
			string	strProduct     = Paths.GetAssemblyProduct(assembly);
			string	strVersion     = Paths.GetAssemblyVersion(assembly, false);
			string	strCopyright   = Paths.GetAssemblyCopyright(assembly);
			string	strCompany     = Paths.GetAssemblyCompany(assembly);
			string	strDescription = Paths.GetAssemblyDescription(assembly);
			int		iRevision      = Paths.GetAssemblyRevision(assembly);

			new AboutForm(strProduct, strVersion, strCopyright, strCompany, strDescription, iRevision).ShowDialog(this);
		}
		#endregion Events
		#endregion Methods
	}
}
