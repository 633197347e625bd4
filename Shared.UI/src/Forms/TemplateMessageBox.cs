/*
 * A DevExpress-based message box with static Show (always modeless) and ShowDialog (modal, or
 * modeless under FireFoxMode) entry points, all of which build a TemplateMessageBox through its
 * protected constructor. The constructor widens the form to fit the title and maps the
 * MessageBoxButtons value onto three buttons (right, middle, left), setting each one's
 * DialogResult and text. For an OK box with an exception and an owner, it may turn the middle
 * button into one that opens a feedback form loaded by reflection. OnLoad copies the texts into
 * the controls and grows the height to fit the description, and OnShown centres the box. The
 * result returns either as ShowDialog's value or through the OnMessageBoxClosed delegate raised
 * from Closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Shared.UI.Properties;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Shared.UI.Forms
{
	using Assembly = System.Reflection.Assembly;

	public class TemplateMessageBox : XtraForm
	{
		/// <summary>
		/// When set, every box built by ShowDialog is made TopMost.
		/// </summary>
		public static bool BrowserMode { get; set; }

		/// <summary>
		/// When set, ShowDialog on the UI thread shows the box modelessly and returns null, and the
		/// feedback button opens its form modelessly as well.
		/// </summary>
		public static bool FireFoxMode { get; set; }

		/// <summary>
		/// Holds the last box opened in FireFoxMode until its Closed event. It is compared with
		/// Equals, not by reference, so a new box with the same text, buttons, icon and sizing flag
		/// is refused while this one is open.
		/// </summary>
		private static TemplateMessageBox _lastBrowserBox;

		/// <summary>
		/// Resolves to the ShowDialog overload taking an Exception, so an attached debugger breaks
		/// first and the description is the exception message.
		/// </summary>
		public static void HandleException( IWin32Window owner, Exception ex )
		{
			ShowDialog( owner, Resources.strError, ex, bShowErrorReportButton: true );
		}

		/// <summary>
		/// Always modeless and returns at once. The result reaches the caller only through
		/// delOnClosed. For a cross-thread owner the box is built and shown on the owner's thread
		/// through BeginInvoke.
		/// </summary>
		public static void Show( IWin32Window owner, string strTitle, string strDescription,
			Icon icon = null, MessageBoxButtons buttons = MessageBoxButtons.OK,
			OnMessageBoxClosed delOnClosed = null, string[] arrButtonsText = null, bool bAutoTextSize = true,
			Exception ex = null )
		{
			if ( icon == null )
			{
				icon = SystemIcons.Information;
			}

			// A factory rather than a ready box, so in the cross-thread case the form and its
			// handle are created on the owner's thread inside BeginInvoke, not on the caller's.
			Func<TemplateMessageBox> newBox = () => new TemplateMessageBox( owner, strTitle, strDescription, icon, buttons, delOnClosed,
				arrButtonsText, bAutoConfirmVisible: false, bAutoTextSize: bAutoTextSize, exception: ex );
			if ( owner == null )
			{
				newBox().Show();
			}
			else
			{
				var control = owner as Control;
				if ( control != null && control.InvokeRequired )
				{
					control.BeginInvoke( new MethodInvoker( () => newBox().Show( owner ) ) );
				}
				else
				{
					newBox().Show( owner );
				}
			}
		}

		/// <summary>
		/// ex is forwarded only when bShowErrorReportButton is set, which is what lets the
		/// constructor add the feedback button; a null ex gives a null description, which the
		/// constructor turns into an empty string.
		/// </summary>
		public static void Show( IWin32Window owner, string strTitle, Exception ex,
			bool bShowErrorReportButton = true )
		{
			Show( owner, strTitle, ex?.Message, SystemIcons.Error, MessageBoxButtons.OK, bAutoTextSize: true, ex: bShowErrorReportButton ? ex : null );
		}

		public static DialogResult? ShowDialog( IWin32Window owner, string strTitle, string strDescription,
			Exception ex,
			bool bShowErrorReportButton = true, Action<TemplateMessageBox> cbLoaded = null )
		{
			return ShowDialog( owner, strTitle, strDescription, SystemIcons.Error, MessageBoxButtons.OK, null, null, true, ex: bShowErrorReportButton ? ex : null, cbLoaded: cbLoaded );
		}

		public static DialogResult? ShowDialog( IWin32Window owner, string strTitle, Exception ex, bool bShowErrorReportButton = true )
		{
			if ( ex != null && System.Diagnostics.Debugger.IsAttached )
			{
				System.Diagnostics.Debugger.Break();
			}

			return ShowDialog( owner, strTitle, ex?.Message, SystemIcons.Error, MessageBoxButtons.OK,
				null, null, bAutoTextSize: true, ex: bShowErrorReportButton ? ex : null, cbLoaded: null );
		}

		public static DialogResult? ShowDialog( IWin32Window owner,
			string strTitle, string strDescription,
			Icon icon = null, MessageBoxButtons buttons = MessageBoxButtons.OK,
			OnMessageBoxClosed delOnClosed = null, string[] arrButtonsText = null, bool bAutoTextSize = true,
			Action<TemplateMessageBox> cbLoaded = null )
		{
			return ShowDialog( owner, strTitle, strDescription, icon, buttons, delOnClosed, arrButtonsText, bAutoTextSize, ex: null, cbLoaded: cbLoaded );
		}

		/// <summary>
		/// Every ShowDialog overload ends here, and the method takes one of three paths: modeless
		/// under FireFoxMode, a synchronous hop to the owner's thread, or a modal ShowDialog.
		/// </summary>
		private static DialogResult? ShowDialog( IWin32Window owner,
			string strTitle, string strDescription,
			Icon icon, MessageBoxButtons buttons,
			OnMessageBoxClosed delOnClosed, string[] arrButtonsText, bool bAutoTextSize,
			Exception ex, Action<TemplateMessageBox> cbLoaded )
		{
			// An owner control without a handle counts as no owner, so the box gets no parent
			// window and the constructor puts it in the taskbar.
			if ( owner is Control )
			{
				owner = ( (Control)owner ).IsHandleCreated ? owner : null;
			}

			if ( icon == null )
			{
				icon = SystemIcons.Information;
			}

			// In this mode the box is modeless and null is always returned, so delOnClosed is the
			// only way to learn which button was pressed. A call from a worker thread first goes to
			// the owner's UI thread below.
			if ( FireFoxMode && !( owner is Control ctrlOwner && ctrlOwner.InvokeRequired ) )
			{
				var box = new TemplateMessageBox( owner, strTitle, strDescription, icon, buttons, delOnClosed,
					arrButtonsText, bAutoConfirmVisible: false, bAutoTextSize: bAutoTextSize, exception: ex );
				if ( cbLoaded != null )
				{
					// Load is raised inside base.OnLoad, before the override copies the title and
					// description into the controls and resizes, so cbLoaded sees the form before
					// that work.
					box.Load += ( s, e ) => cbLoaded( box );
				}

				// Decrease flashing dialog 
				if ( _lastBrowserBox != null && _lastBrowserBox.Equals( box ) )
				{
					// For example, if the same error is reported twice in a row, only one box
					// shows; the second call returns null, nothing is shown, and its delOnClosed
					// never fires.
					return null;
				}

				if ( BrowserMode )
				{
					box.TopMost = true;
				}

				// Set before Show and cleared only by OnBoxOnClosed.
				_lastBrowserBox = box;
				box.Closed += OnBoxOnClosed;

				// Every FireFoxMode box is TopMost, whatever BrowserMode says.
				box.TopMost = true;

				if ( owner == null )
				{
					box.Show();
				}
				else
				{
					box.Show( owner );
				}

				return null;
			}


			// From a worker thread the whole call runs again synchronously on the owner's thread
			// through Invoke, where it takes either the FireFoxMode path or the modal path. An
			// exception raised there is captured and rethrown on the calling thread.
			var c = owner as Control;
			if ( c != null && c.InvokeRequired )
			{
				DialogResult? res = null;
				Exception exInner = null;
				c.Invoke( new MethodInvoker( () =>
				{
					try
					{
						res = ShowDialog( owner, strTitle, strDescription, icon, buttons, delOnClosed, arrButtonsText, bAutoTextSize, ex, cbLoaded );
					}
					catch ( Exception exx )
					{
						exInner = exx;
					}
				} ) );

				if ( exInner != null )
				{
					throw exInner;
				}

				// res stays null when the rerun took the modeless FireFoxMode path.
				return res;
			}

			var dlgBox = new TemplateMessageBox( owner, strTitle, strDescription, icon, buttons, delOnClosed, arrButtonsText, bAutoConfirmVisible: false, bAutoTextSize: bAutoTextSize, exception: ex );
			if ( cbLoaded != null )
			{
				dlgBox.Load += ( s, e ) => cbLoaded( dlgBox );
			}

			if ( BrowserMode )
			{
				dlgBox.TopMost = true;
			}

			// The box is disposed as soon as ShowDialog returns, so the result must be read from
			// the return value or from delOnClosed, which runs from Closed before disposal.
			using ( dlgBox )
			{
				if ( owner == null )
				{
					return dlgBox.ShowDialog();
				}

				return dlgBox.ShowDialog( owner );
			}
		}

		public override bool Equals( object obj )
		{
			return Equals( obj as TemplateMessageBox );
		}

		public bool Equals( TemplateMessageBox other )
		{
			if ( other == null )
			{
				return false;
			}

			if ( ReferenceEquals( this, other ) )
			{
				return true;
			}

			// These fields are the value identity used by the FireFoxMode duplicate check.
			return other._bAutoTextSize.Equals( _bAutoTextSize ) && Equals( other._buttons, _buttons ) &&
				   Equals( other.Description, Description ) && Equals( other.Text, Text ) && Equals( other.Icon, Icon );
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The hash covers only the flag, the buttons and the description, a subset of what
				// Equals compares, so equal boxes still hash alike.
				int result = _bAutoTextSize.GetHashCode();
				result = ( result * 397 ) ^ _buttons.GetHashCode();
				result = ( result * 397 ) ^ ( Description != null ? Description.GetHashCode() : 0 );
				return result;
			}
		}

		/// <summary>
		/// Unhooks itself, then clears _lastBrowserBox when the closing box equals it by value, so
		/// an identical box may open again.
		/// </summary>
		private static void OnBoxOnClosed( object sender, EventArgs eventArgs )
		{
			var messageBox = sender as TemplateMessageBox;
			if ( messageBox != null )
			{
				messageBox.Closed -= OnBoxOnClosed;
			}

			if ( sender != null && sender.Equals( _lastBrowserBox ) )
			{
				_lastBrowserBox = null;
			}
		}

		/// <summary>
		/// The constructor never leaves this null. OnLoad calls TrimEnd on it when auto text sizing
		/// is on.
		/// </summary>
		[Category( "Appearance" ),
		 Localizable( true ),
		 DefaultValue( null ),
		 Browsable( true )]
		public string Description { get; set; }

		/// <summary>
		/// Every static entry point passes bAutoConfirmVisible false, so the checkbox behind this
		/// property stays hidden for them.
		/// </summary>
		[Category( "Behavior" ),
		 Localizable( true ),
		 DefaultValue( false ),
		 Browsable( true )]
		public bool AutoConfirmChecked
		{
			get
			{
				return _checkConfirm.Checked;
			}
			set
			{
				_checkConfirm.Checked = value;
			}
		}

		/// <summary>
		/// Builds only the controls; the other constructors chain here first so the layout exists
		/// before they measure and resize it.
		/// </summary>
		protected TemplateMessageBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The overload without button texts passes null, so the resource texts are used.
		/// </summary>
		protected TemplateMessageBox( IWin32Window owner, string strTitle, string strDescription,
			Icon icon, MessageBoxButtons buttons,
			OnMessageBoxClosed delOnClosed, bool bAutoConfirmVisible, bool bAutoTextSize, Exception ex ) : this( owner, strTitle,
			strDescription, icon,
			buttons,
			delOnClosed, null, bAutoConfirmVisible,
			bAutoTextSize, ex )
		{ }

		protected TemplateMessageBox( IWin32Window owner, string strTitle, string strDescription,
			Icon icon, MessageBoxButtons buttons,
			OnMessageBoxClosed delOnClosed, string[] arrButtonsText, bool bAutoConfirmVisible, bool bAutoTextSize, Exception exception )
			: this()
		{
			// _owner also decides whether a feedback button is tried, which window parents the
			// feedback form, and which screen is used for centring.
			_owner = owner;
			if ( _owner == null )
			{
				ShowInTaskbar = true;
			}


			// widen the form so the title fits on one row
			var width = _lblTitle.Width;
			// For example, a 300 px label and a title measuring 420 px make the form 120 px wider.
			int titleWidth = TextRenderer.MeasureText( strTitle, _lblTitle.Font ).Width;
			if ( titleWidth > width )
			{
				Width += ( titleWidth - width );
			}

			Text = strTitle;
			Description = string.IsNullOrEmpty( strDescription ) ? string.Empty : strDescription;
			Icon = icon;
			_buttons = buttons;
			_bAutoTextSize = bAutoTextSize;
			_delOnClosed = delOnClosed;
			if ( delOnClosed != null )
			{
				// Closed is hooked only when a callback exists.
				Closed += OnClosed;
			}
			_checkConfirm.Visible = bAutoConfirmVisible;

			// The hidden checkbox's gap goes to the description: if the checkbox bottom sits 30 px
			// below the description bottom, the description gets 30 px taller and the form 30 px
			// shorter.
			if ( !bAutoConfirmVisible )
			{
				int nDelta = _checkConfirm.Bottom - _textDescription.Bottom;
				_textDescription.Height += nDelta;

				Height -= nDelta;
			}

			var bShowRightBtn = false;
			var bShowMiddleBtn = false;
			var bShowLeftBtn = false;

			// arrButtonsText is read left to right, with index 0 as the leftmost visible button.
			// For example, YesNoCancel with {"Save","Discard","Back"} gives left Save=Yes, middle
			// Discard=No, right Back=Cancel. An array shorter than the number of buttons throws
			// IndexOutOfRangeException.
			switch ( buttons )
			{
				case MessageBoxButtons.OK:
					_btnRight.Visible = bShowRightBtn = true;
					if ( arrButtonsText == null )
					{
						_btnRight.Text = Resources.strOk;
					}
					else
					{
						_btnRight.Text = arrButtonsText[0];
					}
					_btnRight.DialogResult = DialogResult.OK;

					_btnMiddle.Visible = bShowMiddleBtn = false;
					_btnLeft.Visible = bShowLeftBtn = false;
					// Only an OK box with an exception tries for a feedback button, which takes
					// over the otherwise hidden middle button.
					if ( exception != null )
					{
						InitFeedbackButton( exception );
					}
					break;
				case MessageBoxButtons.OKCancel:
					_btnRight.Visible = bShowRightBtn = true;
					_btnRight.DialogResult = DialogResult.Cancel;

					_btnMiddle.Visible = bShowMiddleBtn = true;
					_btnMiddle.DialogResult = DialogResult.OK;
					if ( arrButtonsText == null )
					{
						_btnRight.Text = Resources.strCancel;
						_btnMiddle.Text = Resources.strOk;
					}
					else
					{
						_btnRight.Text = arrButtonsText[1];
						_btnMiddle.Text = arrButtonsText[0];
					}

					_btnLeft.Visible = bShowLeftBtn = false;
					break;
				case MessageBoxButtons.YesNo:
					_btnMiddle.Visible = bShowMiddleBtn = true;
					_btnMiddle.DialogResult = DialogResult.Yes;

					_btnRight.Visible = bShowRightBtn = true;
					_btnRight.DialogResult = DialogResult.No;

					if ( arrButtonsText == null )
					{
						_btnRight.Text = Resources.strNo;
						_btnMiddle.Text = Resources.strYes;
					}
					else
					{
						_btnRight.Text = arrButtonsText[1];
						_btnMiddle.Text = arrButtonsText[0];
					}

					_btnLeft.Visible = bShowLeftBtn = false;
					break;
				case MessageBoxButtons.YesNoCancel:
					_btnRight.Visible = bShowRightBtn = true;
					_btnRight.DialogResult = DialogResult.Cancel;

					_btnMiddle.Visible = bShowMiddleBtn = true;
					_btnMiddle.DialogResult = DialogResult.No;

					_btnLeft.Visible = bShowLeftBtn = true;
					_btnLeft.DialogResult = DialogResult.Yes;
					if ( arrButtonsText == null )
					{
						_btnRight.Text = Resources.strCancel;
						_btnMiddle.Text = Resources.strNo;
						_btnLeft.Text = Resources.strYes;
					}
					else
					{
						_btnRight.Text = arrButtonsText[2];
						_btnMiddle.Text = arrButtonsText[1];
						_btnLeft.Text = arrButtonsText[0];
					}

					break;
				case MessageBoxButtons.RetryCancel:
					_btnMiddle.Visible = bShowMiddleBtn = true;
					_btnMiddle.DialogResult = DialogResult.Retry;

					_btnRight.Visible = bShowRightBtn = true;
					_btnRight.DialogResult = DialogResult.Cancel;

					if ( arrButtonsText == null )
					{
						_btnRight.Text = Resources.strCancel;
						_btnMiddle.Text = Resources.strRetry;
					}
					else
					{
						_btnRight.Text = arrButtonsText[1];
						_btnMiddle.Text = arrButtonsText[0];
					}
					_btnLeft.Visible = bShowLeftBtn = false;
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					_btnRight.Visible = bShowRightBtn = true;
					_btnRight.DialogResult = DialogResult.Ignore;

					_btnMiddle.Visible = bShowMiddleBtn = true;
					_btnMiddle.DialogResult = DialogResult.Retry;

					_btnLeft.Visible = bShowLeftBtn = true;
					_btnLeft.DialogResult = DialogResult.Abort;

					if ( arrButtonsText == null )
					{
						_btnRight.Text = Resources.strIgnore;
						_btnMiddle.Text = Resources.strRetry;
						_btnLeft.Text = Resources.strAbort;
					}
					else
					{
						_btnRight.Text = arrButtonsText[2];
						_btnMiddle.Text = arrButtonsText[1];
						_btnLeft.Text = arrButtonsText[0];
					}

					break;
				// Any other value leaves the buttons as the designer set them.
				default:
					if ( System.Diagnostics.Debugger.IsAttached )
					{
						System.Diagnostics.Debugger.Break();
					}
					break;
			}

			// Buttons are resized only for caller-supplied texts.
			if ( arrButtonsText != null )
			{
				var bButtonsResized = false;
				using ( var g = CreateGraphics() )
				{
					if ( bShowRightBtn )
					{
						bButtonsResized |= ResizeButton( g, _btnRight );
					}

					if ( bShowMiddleBtn )
					{
						bButtonsResized |= ResizeButton( g, _btnMiddle );
					}

					if ( bShowLeftBtn )
					{
						bButtonsResized |= ResizeButton( g, _btnLeft );
					}
				}

				if ( bButtonsResized )
				{
					// Each visible right and middle button adds 18 px of gap. For example, right
					// 90 and middle 110 make 236 px, so a 200 px panel means the form widens by
					// 36.
					var nButtonsWidth = 0;
					if ( bShowRightBtn )
					{
						nButtonsWidth += _btnRight.Width + 18;
					}

					if ( bShowMiddleBtn )
					{
						nButtonsWidth += _btnMiddle.Width + 18;
					}

					if ( bShowLeftBtn )
					{
						nButtonsWidth += _btnLeft.Width;
					}

					if ( nButtonsWidth > flowLayoutPanel1.Width )
					{
						Width += ( nButtonsWidth - flowLayoutPanel1.Width );
					}
				}
			}
		}

		/// <summary>
		/// Grows the button whenever its text width plus 16 px exceeds the current width. For
		/// example, text of 100.3 px on a 75 px button gives ceil(25.3)+16 = 42, so the width
		/// becomes 117; text of 70 px gives -5+16 = 11, so the width becomes 86.
		/// </summary>
		private bool ResizeButton( Graphics cg, SimpleButton btn )
		{
			var font = btn.Font;
			SizeF tsize = cg.MeasureString( btn.Text, font );
			var nSizeWidth = (int)Math.Ceiling( tsize.Width - btn.Width );
			nSizeWidth += 16;
			if ( nSizeWidth > 0 )
			{
				btn.Width += nSizeWidth;
				return true;
			}

			return false;
		}

		private readonly OnMessageBoxClosed _delOnClosed;

		private readonly IWin32Window _owner;
		private readonly bool _bAutoTextSize;
		/// <summary>
		/// Non-null only after reflection built a feedback form, and its presence changes how
		/// OnDialogBtnClick treats the middle button.
		/// </summary>
		private Form _FeedBackForm;
		private readonly MessageBoxButtons _buttons;
		/// <summary>
		/// Needs an owner and both assemblies in this assembly's folder. It reads the version,
		/// product and revision of the owner's assembly through static Paths methods, then builds
		/// the feedback form. Any failure is swallowed, leaving a plain OK box.
		/// </summary>
		private void InitFeedbackButton( Exception ex )
		{
			try
			{
				if ( _owner != null )
				{
					// check if shared feedback assemlies exist
					var strBase = Path.GetDirectoryName( GetType().Assembly.Location );
					var strFeedbackAsm = Path.Combine( strBase, "Shared.FeedbackClient.dll" );
					var strSharedAsm = Path.Combine( strBase, "Shared.Assembly.dll" );
					if ( File.Exists( strFeedbackAsm ) && File.Exists( strSharedAsm ) )
					{
						var assmShared = Assembly.Load( "Shared.Assembly" );
						var type = assmShared.GetType( "Shared.Assembly.Paths" );

						var asm = _owner.GetType().Assembly;
						var strAsmVersion = (string)type.GetMethod( "GetAssemblyVersion" ).Invoke( null, new object[] { asm, false } );
						var strAsmOwner = (string)type.GetMethod( "GetAssemblyProduct" ).Invoke( null, new object[] { asm } );
						var nAsmRevision = (int)type.GetMethod( "GetAssemblyRevision" ).Invoke( null, new object[] { asm } );
						var bServerFeedback = false;
						var assmFeedback = Assembly.Load( "Shared.FeedbackClient" );
						var feedBackFormType = assmFeedback.GetType( "Shared.FeedbackClient.Forms.FeedbackForm" );

						var creators = feedBackFormType.GetConstructors();
						Form feedbackForm = null;
						// A constructor whose parameters don't accept these six arguments throws
						// and is skipped, and the first one that succeeds is kept.
						foreach ( var cr in creators )
						{
							try
							{
								// constructor with 6 arguments and the winform main window
								var objs = new object[] { strAsmOwner, strAsmVersion, nAsmRevision, bServerFeedback, ex, _owner };
								feedbackForm = (Form)cr.Invoke( objs );
								break;
							}
							catch
							{
							}
						}

						if ( feedbackForm != null )
						{
							// if everything is ok display feedback button
							_FeedBackForm = feedbackForm;
							_btnMiddle.Visible = true;
							_btnMiddle.Text = Resources.strFeedback;
							_btnMiddle.AutoSize = true;
							// not allow to close message box on feedback
							_btnMiddle.DialogResult = DialogResult.None;
							_btnMiddle.Click += OpenFeedbackForm;
							// Closed by its user, the modeless form of FireFoxMode is hidden, as
							// ShowDialog leaves a modal one, so the button can show it again.
							feedbackForm.FormClosing += ( s, e ) =>
							{
								if ( !feedbackForm.Modal && e.CloseReason == CloseReason.UserClosing )
								{
									e.Cancel = true;
									feedbackForm.Hide();
								}
							};
						}
					}
				}
			}
			catch ( Exception )
			{

			}
		}

		/// <summary>
		/// In FireFoxMode the feedback form is shown modelessly and TopMost; otherwise it is modal
		/// and blocks until it closes.
		/// </summary>
		private void OpenFeedbackForm( object sender, EventArgs eventArgs )
		{
			if ( _FeedBackForm != null )
			{
				if ( FireFoxMode )
				{
					_FeedBackForm.TopMost = true;
					if ( _owner != null )
					{
						_FeedBackForm.Show( _owner );
					}
					else
					{
						_FeedBackForm.Show();
					}
				}
				else
				{
					if ( _owner != null )
					{
						_FeedBackForm.ShowDialog( _owner );
					}
					else
					{
						_FeedBackForm.ShowDialog();
					}
				}
			}
		}

		/// <summary>
		/// Reports the DialogResult that OnDialogBtnClick set on the form.
		/// </summary>
		private void OnClosed( object sender, EventArgs eventArgs )
		{
			if ( _delOnClosed != null )
			{
				_delOnClosed( this, new DialogResultArgs( DialogResult ) );
			}
		}

		public delegate void OnMessageBoxClosed( object sender, DialogResultArgs result );

		/// <summary>
		/// auto sizing adds room for trailing blank lines. For example, "Line1\r\n\r\n" trims to
		/// "Line1", and its suffix splits on '\n' into 3 parts, so additionalRows is 2 and each row
		/// adds the font's Size to the height.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			_lblTitle.Text = Text;
			_textDescription.Text = Description;

			if ( _bAutoTextSize )
			{
				var additionalRows = 0;
				var strTxt = Description.TrimEnd( Environment.NewLine.ToCharArray() );
				if ( strTxt.Length != Description.Length )
				{
					additionalRows = Description.Substring( strTxt.Length ).Split( '\n' ).Length - 1;
				}

				using ( var g = CreateGraphics() )
				{
					// get 1 line height
					SizeF fLine = g.MeasureString( "A", _textDescription.Font, _textDescription.Width );

					SizeF fSize = g.MeasureString( _textDescription.Text, _textDescription.Font, _textDescription.Width );
					// calc needed resize by counting lines and line height + additional row some chars(+1 for char > at line end)
					var nNeededResize = (int)( fSize.Height - _textDescription.Height + fLine.Height + additionalRows * _textDescription.Font.Size );
					if ( nNeededResize > 0 )
					{
						// know biggest possible screen size
						var monitorHeight = SystemInformation.PrimaryMonitorSize.Height;

						// Height is capped at three quarters of the primary monitor, or at the
						// current height if that is larger; a 1080 px monitor caps it at 810.
						var nMaxHeigth = Math.Max( 3 * monitorHeight / 4, Height );
						Height = Math.Min( nMaxHeigth, ( Height + nNeededResize ) );
					}
				}
			}

			// display icon
			if ( Icon != null )
			{
				_pbImage.Image = Icon.ToBitmap();
			}

		}

		protected override void OnShown( EventArgs e )
		{
			base.OnShown( e );
			// Centres the box only when it is still at 0,0, using the full screen bounds. For
			// example, on a 1920x1080 screen at the origin, a 400x200 box goes to 760,440.
			if ( Left == 0 && Top == 0 )
			{

				Rectangle workingArea;
				if ( _owner != null )
				{
					workingArea = Screen.FromHandle( _owner.Handle ).Bounds;
				}
				else
				{
					workingArea = Screen.PrimaryScreen.Bounds;
				}
				Left = workingArea.Left + workingArea.Width / 2 - Width / 2;
				Top = workingArea.Top + workingArea.Height / 2 - Height / 2;

			}

		}

		/// <summary>
		/// Assigns the clicked button's DialogResult. The feedback button carries None, so the
		/// early return keeps the box open; any other button closes it, which a modeless box needs.
		/// </summary>
		private void OnDialogBtnClick( object sender, EventArgs e )
		{
			var button = (SimpleButton)sender;
			DialogResult = button.DialogResult;

			// if feedback button clicked feedback form was already closed/canceled
			if ( _FeedBackForm != null && _btnMiddle == sender )
			{
				return;
			}
			Close();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private IContainer components;
		private PanelControl _pnlIcon;
		private FlowLayoutPanel flowLayoutPanel1;
		private PictureEdit _pbImage;
		protected SimpleButton _btnRight;
		protected SimpleButton _btnMiddle;
		private MemoEdit _textDescription;
		private PanelControl _pnlTop;
		private PanelControl _pnlMiddle;
		protected SimpleButton _btnLeft;
		private CheckEdit _checkConfirm;
		private LabelControl _lblTitle;

		/// <summary>
		/// Middle is the AcceptButton and right the CancelButton, so Enter picks the middle choice
		/// and Escape the right one through OnDialogBtnClick. Positions and sizes come from the
		/// localized resources.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager( typeof( TemplateMessageBox ) );
			_pnlIcon = new PanelControl();
			_pbImage = new PictureEdit();
			flowLayoutPanel1 = new FlowLayoutPanel();
			_btnRight = new SimpleButton();
			_btnMiddle = new SimpleButton();
			_btnLeft = new SimpleButton();
			_textDescription = new MemoEdit();
			_pnlTop = new PanelControl();
			_lblTitle = new LabelControl();
			_pnlMiddle = new PanelControl();
			_checkConfirm = new CheckEdit();
			( (ISupportInitialize)_pnlIcon ).BeginInit();
			_pnlIcon.SuspendLayout();
			( (ISupportInitialize)_pbImage.Properties ).BeginInit();
			flowLayoutPanel1.SuspendLayout();
			( (ISupportInitialize)_textDescription.Properties ).BeginInit();
			( (ISupportInitialize)_pnlTop ).BeginInit();
			_pnlTop.SuspendLayout();
			( (ISupportInitialize)_pnlMiddle ).BeginInit();
			_pnlMiddle.SuspendLayout();
			( (ISupportInitialize)_checkConfirm.Properties ).BeginInit();
			SuspendLayout();
			// 
			// _pnlIcon
			// 
			_pnlIcon.BorderStyle = BorderStyles.NoBorder;
			_pnlIcon.Controls.Add( _pbImage );
			resources.ApplyResources( _pnlIcon, "_pnlIcon" );
			_pnlIcon.Name = "_pnlIcon";
			// 
			// _pbImage
			// 
			resources.ApplyResources( _pbImage, "_pbImage" );
			_pbImage.Name = "_pbImage";
			_pbImage.Properties.AllowFocused = false;
			_pbImage.Properties.Appearance.BackColor = (Color)resources.GetObject( "_pbImage.Properties.Appearance.BackColor" );
			_pbImage.Properties.Appearance.Options.UseBackColor = true;
			_pbImage.Properties.BorderStyle = BorderStyles.NoBorder;
			_pbImage.Properties.ReadOnly = true;
			_pbImage.Properties.ShowMenu = false;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.Controls.Add( _btnRight );
			flowLayoutPanel1.Controls.Add( _btnMiddle );
			flowLayoutPanel1.Controls.Add( _btnLeft );
			resources.ApplyResources( flowLayoutPanel1, "flowLayoutPanel1" );
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// _btnRight
			// 
			_btnRight.DialogResult = DialogResult.Cancel;
			resources.ApplyResources( _btnRight, "_btnRight" );
			_btnRight.Name = "_btnRight";
			_btnRight.Click += OnDialogBtnClick;
			// 
			// _btnMiddle
			// 
			resources.ApplyResources( _btnMiddle, "_btnMiddle" );
			_btnMiddle.Name = "_btnMiddle";
			_btnMiddle.Click += OnDialogBtnClick;
			// 
			// _btnLeft
			// 
			resources.ApplyResources( _btnLeft, "_btnLeft" );
			_btnLeft.Name = "_btnLeft";
			_btnLeft.Click += OnDialogBtnClick;
			// 
			// _textDescription
			// 
			resources.ApplyResources( _textDescription, "_textDescription" );
			_textDescription.Name = "_textDescription";
			_textDescription.Properties.BorderStyle = BorderStyles.NoBorder;
			_textDescription.Properties.ReadOnly = true;
			// 
			// _pnlTop
			// 
			_pnlTop.BorderStyle = BorderStyles.NoBorder;
			_pnlTop.Controls.Add( _lblTitle );
			resources.ApplyResources( _pnlTop, "_pnlTop" );
			_pnlTop.Name = "_pnlTop";
			// 
			// _lblTitle
			// 
			_lblTitle.Appearance.Font = (Font)resources.GetObject( "_lblTitle.Appearance.Font" );
			resources.ApplyResources( _lblTitle, "_lblTitle" );
			_lblTitle.Name = "_lblTitle";
			// 
			// _pnlMiddle
			// 
			_pnlMiddle.BorderStyle = BorderStyles.NoBorder;
			_pnlMiddle.Controls.Add( _checkConfirm );
			_pnlMiddle.Controls.Add( _textDescription );
			resources.ApplyResources( _pnlMiddle, "_pnlMiddle" );
			_pnlMiddle.Name = "_pnlMiddle";
			// 
			// _checkConfirm
			// 
			resources.ApplyResources( _checkConfirm, "_checkConfirm" );
			_checkConfirm.Name = "_checkConfirm";
			_checkConfirm.Properties.Caption = resources.GetString( "_checkConfirm.Properties.Caption" );
			// 
			// TemplateMessageBox
			// 
			AcceptButton = _btnMiddle;
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _btnRight;
			ControlBox = false;
			Controls.Add( _pnlMiddle );
			Controls.Add( _pnlTop );
			Controls.Add( flowLayoutPanel1 );
			Controls.Add( _pnlIcon );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "TemplateMessageBox";
			ShowIcon = false;
			ShowInTaskbar = false;
			( (ISupportInitialize)_pnlIcon ).EndInit();
			_pnlIcon.ResumeLayout( false );
			( (ISupportInitialize)_pbImage.Properties ).EndInit();
			flowLayoutPanel1.ResumeLayout( false );
			( (ISupportInitialize)_textDescription.Properties ).EndInit();
			( (ISupportInitialize)_pnlTop ).EndInit();
			_pnlTop.ResumeLayout( false );
			( (ISupportInitialize)_pnlMiddle ).EndInit();
			_pnlMiddle.ResumeLayout( false );
			( (ISupportInitialize)_checkConfirm.Properties ).EndInit();
			ResumeLayout( false );
		}
	}
}
