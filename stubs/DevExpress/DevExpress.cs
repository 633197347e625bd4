// STAND-IN for the DevExpress WinForms controls (a commercial library that no registry here
// serves). It holds only the types and members that this code calls. Each control derives from
// the WinForms control that does its work; skins, touch modes and looks are kept as values and
// do nothing else.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.LookAndFeel
{
	public enum TouchUIMode { Default, True, False }

	public class UserLookAndFeel
	{
		public TouchUIMode TouchUIMode { get; set; }
	}
}

namespace DevExpress.Skins
{
	public static class SkinManager
	{
		public static bool DPIAware { get; private set; }
		public static bool FormSkinsEnabled { get; private set; }

		public static void SetDPIAware() { DPIAware = true; }
		/// <summary>
		/// Only a flag is set here; in DevExpress this turns on skinned form title bars and
		/// borders, which are never drawn here.
		/// </summary>
		public static void EnableFormSkins() { FormSkinsEnabled = true; }
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
	public enum TextEditStyles { Standard, HideTextEditor, DisableTextEditor }
	public enum ProgressViewStyle { Broken, Solid }
	public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, DropDown, Plus, Minus, Redo, Undo, Delete, OK, Search, Clear }

	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind) { Kind = kind; }
		public ButtonPredefines Kind { get; set; }
	}
}

namespace DevExpress.XtraEditors
{
	public class AppearanceOptions
	{
		public bool UseFont { get; set; }
		public bool UseBackColor { get; set; }
	}

	/// <summary>Font and back colour go to the owner control; the other looks are kept.</summary>
	public class AppearanceObject
	{
		private readonly Control _owner;
		public AppearanceObject(Control owner) { _owner = owner; }
		public AppearanceOptions Options { get; } = new AppearanceOptions();
		public Font Font { get { return _owner.Font; } set { _owner.Font = value; } }
		public Color BackColor { get { return _owner.BackColor; } set { _owner.BackColor = value; } }
		public Image Image { get; set; }
		public Image DisabledImage { get; set; }
		public Image HoverImage { get; set; }
		public Image PressedImage { get; set; }
		public int FontSizeDelta { get; set; }
		public FontStyle FontStyleDelta { get; set; }
		public LinearGradientMode GradientMode { get; set; }
	}

	/// <summary>The editor settings of a control, applied to the control that owns them.</summary>
	public class RepositoryItem : ISupportInitialize
	{
		protected readonly Control Owner;
		private BorderStyles _borderStyle;

		public RepositoryItem(Control owner)
		{
			Owner = owner;
			Appearance = new AppearanceObject(owner);
		}

		public AppearanceObject Appearance { get; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool AutoHeight { get; set; }
		public string AccessibleName { get { return Owner.AccessibleName; } set { Owner.AccessibleName = value; } }
		public string AccessibleDescription { get { return Owner.AccessibleDescription; } set { Owner.AccessibleDescription = value; } }

		public bool ReadOnly
		{
			get { return Owner is TextBoxBase && ((TextBoxBase)Owner).ReadOnly; }
			set { if (Owner is TextBoxBase) ((TextBoxBase)Owner).ReadOnly = value; }
		}

		public BorderStyles BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				System.Windows.Forms.BorderStyle style = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
				if (Owner is TextBoxBase) ((TextBoxBase)Owner).BorderStyle = style;
				if (Owner is PictureBox) ((PictureBox)Owner).BorderStyle = style;
			}
		}

		public void BeginInit() { Owner.SuspendLayout(); }
		public void EndInit() { Owner.ResumeLayout(); }
	}

	public class TextEdit : TextBox
	{
		public TextEdit() { Properties = new RepositoryItem(this); }
		public RepositoryItem Properties { get; }
		public object StyleController { get; set; }
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit()
		{
			Multiline = true;
			ScrollBars = ScrollBars.Vertical;
		}
	}

	public class RepositoryItemComboBox : RepositoryItem
	{
		private TextEditStyles _textEditStyle;
		public RepositoryItemComboBox(ComboBox owner) : base(owner) { }
		/// <summary>
		/// Buttons added to this list draw nothing here, unlike DevExpress, where they appear as
		/// buttons on the editor.
		/// </summary>
		public List<EditorButton> Buttons { get; } = new List<EditorButton>();
		public ComboBox.ObjectCollection Items { get { return ((ComboBox)Owner).Items; } }

		public TextEditStyles TextEditStyle
		{
			get { return _textEditStyle; }
			set
			{
				_textEditStyle = value;
				((ComboBox)Owner).DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			}
		}
	}

	public class ComboBoxEdit : ComboBox
	{
		public ComboBoxEdit() { Properties = new RepositoryItemComboBox(this); }
		public RepositoryItemComboBox Properties { get; }
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		public RepositoryItemCheckEdit(Control owner) : base(owner) { }
		public string Caption { get { return Owner.Text; } set { Owner.Text = value; } }
	}

	public class CheckEdit : CheckBox
	{
		public CheckEdit() { Properties = new RepositoryItemCheckEdit(this); }
		public RepositoryItemCheckEdit Properties { get; }
	}

	public class RepositoryItemPictureEdit : RepositoryItem
	{
		public RepositoryItemPictureEdit(Control owner) : base(owner) { }
		public bool AllowFocused { get; set; }
		public bool ShowMenu { get; set; }
	}

	public class PictureEdit : PictureBox
	{
		public PictureEdit()
		{
			Properties = new RepositoryItemPictureEdit(this);
			SizeMode = PictureBoxSizeMode.CenterImage;
		}
		public RepositoryItemPictureEdit Properties { get; }
	}

	public class RepositoryItemMarqueeProgressBar : RepositoryItem
	{
		private readonly MarqueeProgressBarControl _bar;
		public RepositoryItemMarqueeProgressBar(MarqueeProgressBarControl owner) : base(owner) { _bar = owner; }
		public ProgressViewStyle ProgressViewStyle { get; set; }
		/// <summary>
		/// Here ShowTitle shows the Text in a label beside the bar, whereas DevExpress draws the
		/// text over the bar itself.
		/// </summary>
		public bool ShowTitle { get { return _bar.TitleLabel.Visible; } set { _bar.TitleLabel.Visible = value; } }
	}

	/// <summary>A running marquee bar with its Text shown beside it.</summary>
	public class MarqueeProgressBarControl : Control
	{
		internal readonly Label TitleLabel = new Label { Dock = DockStyle.Right, AutoSize = true, TextAlign = ContentAlignment.MiddleCenter, Visible = false };
		private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = 30 };

		public MarqueeProgressBarControl()
		{
			Properties = new RepositoryItemMarqueeProgressBar(this);
			Controls.Add(_bar);
			Controls.Add(TitleLabel);
		}

		public RepositoryItemMarqueeProgressBar Properties { get; }
		public object StyleController { get; set; }

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			TitleLabel.Text = Text;
		}
	}

	public class LabelControl : Label
	{
		public LabelControl() { Appearance = new AppearanceObject(this); }
		public AppearanceObject Appearance { get; }
	}

	public class SimpleButton : Button
	{
		public SimpleButton() { Appearance = new AppearanceObject(this); }
		public AppearanceObject Appearance { get; }
		public object StyleController { get; set; }
	}

	public class PanelControl : Panel, ISupportInitialize
	{
		private BorderStyles _borderStyle;

		public new BorderStyles BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class GroupControl : GroupBox, ISupportInitialize
	{
		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>
	/// An empty Form here; DevExpress's XtraForm paints its title bar and border with the active
	/// skin.
	/// </summary>
	public class XtraForm : Form
	{
	}
}

namespace DevExpress.XtraLayout.Utils
{
	public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
}

namespace DevExpress.XtraLayout
{
	using DevExpress.Utils;
	using DevExpress.XtraLayout.Utils;

	public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

	public abstract class BaseLayoutItem : Component, ISupportInitialize
	{
		private LayoutVisibility _visibility;

		public string Name { get; set; }
		public string Text { get; set; }
		public Point Location { get; set; }
		public Size Size { get; set; }
		public bool TextVisible { get; set; }

		public LayoutVisibility Visibility
		{
			get { return _visibility; }
			set
			{
				_visibility = value;
				VisibilityChanged();
			}
		}

		protected virtual void VisibilityChanged() { }

		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>Holds one control, placed at the item's location and size.</summary>
	public class LayoutControlItem : BaseLayoutItem
	{
		public Control Control { get; set; }
		public Size MaxSize { get; set; }
		public Size MinSize { get; set; }
		public Size TextSize { get; set; }
		public int TextToControlDistance { get; set; }
		public SizeConstraintsType SizeConstraintsType { get; set; }

		private Point _offset;

		internal void Place(Point offset)
		{
			_offset = offset;
			if (Control == null) return;
			Control.Bounds = new Rectangle(Location.X + offset.X, Location.Y + offset.Y, Size.Width, Size.Height);
			Control.Visible = Visibility != LayoutVisibility.Never;
		}

		protected override void VisibilityChanged() { Place(_offset); }
	}

	public class LayoutControlGroup : BaseLayoutItem
	{
		public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
		public bool GroupBordersVisible { get; set; }
		public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
	}

	public class OptionsCustomizationForm
	{
		public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
	}

	/// <summary>Places the control of each item of its root group, inside its Padding.</summary>
	public class LayoutControl : Panel, ISupportInitialize
	{
		public LayoutControlGroup Root { get; set; }
		public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

		public void BeginInit() { }

		/// <summary>
		/// Only LayoutControlItems that sit directly in Root are placed, and only once at EndInit;
		/// DevExpress also lays out nested groups and rearranges the items when the control is
		/// resized.
		/// </summary>
		public void EndInit()
		{
			if (Root == null) return;
			foreach (BaseLayoutItem item in Root.Items)
				(item as LayoutControlItem)?.Place(new Point(Padding.Left, Padding.Top));
		}
	}
}
