using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.EditForm.Helpers;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Shared.UI.Controls.Grid
{
    /// <summary>
    /// Grid view with non modal edit form
    /// </summary>
    public class NonModalEditFormGridView : GridView
    {
        /// <summary>
        /// Constructor of the NonModalEditFormGridView
        /// </summary>
        public NonModalEditFormGridView()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor of the NonModalEditFormGridView
        /// </summary>
        public NonModalEditFormGridView(GridControl grid)
            : base(grid)
        {
            _formPopupEdit = null;
            DisableOnEditFormOpen = true;
        }

        /// <summary>
        /// Must match the registrator's ViewName so the designer links this view to its
        /// registrator.
        /// </summary>
        protected override string ViewName
        {
            get { return "NonModalEditFormGridView"; }
        }

        /// <summary>
        /// Close edit form
        /// </summary>
        public bool CloseEditFormEx()
        {
            return EditFormController.CloseForm();
        }

        /// <summary>
        /// Show edit form
        /// </summary>
        public override void ShowPopupEditForm()
        {
            // Only one edit form per view at a time; a second request while a form is open is
            // ignored until the close handler clears the field.
            if (_formPopupEdit != null)
            {
                return;
            }

            base.ShowPopupEditForm();
        }

        /// <summary>
        /// Core method for setting up the edit form
        /// </summary>
        protected override void ShowEditFormDialogCore(Form editForm)
        {
            // Set and hooked before Show so the Shown handler is attached when the form first
            // appears.
            _formPopupEdit = editForm;
            _formPopupEdit.Shown += OnPopupEditFormShown;
            EditFormController.CloseEditForm += OnPopupEditFormClosed;
            // Show with the grid's form as owner, instead of a dialog, keeps the form above that
            // window without blocking the rest of the app.
            editForm.Show(GridControl.FindForm());
        }

        /// <summary>
        /// Edit form
        /// </summary>
        public Form EditForm
        {
            get { return _formPopupEdit; }
        }

        /// <summary>
        /// Disable innactive grid control when edit form is open
        /// </summary>
        public bool DisableOnEditFormOpen { get; set; }

        /// <summary>
        /// Checks if edit form is open
        /// </summary>
        public bool IsEditFormOpen
        {
            get { return _formPopupEdit != null; }
        }

        /// <summary>
        /// Edit form bindable controls
        /// </summary>
        public EditFormBindableControlsCollection EditFormBindableControls
        {
            get { return EditFormController.BindableControls; }
        }
        #region Events

        /// <summary>
        /// One static key is shared by all views; each view keeps its own handlers in its Events
        /// list.
        /// </summary>
        private static readonly object editFormClosed = new object();

        /// <summary>
        /// Fired when edit form is closed
        /// </summary>
        [DXCategoryAttribute("Editor"),
        System.ComponentModel.Description("Fired when edit form is closed")]
        public event EventHandler EditFormClosed
        {
            add { Events.AddHandler(editFormClosed, value); }
            remove { Events.RemoveHandler(editFormClosed, value); }
        }

        #endregion

        #region Private methods
        // Edit form show ablocking allow to grid interactions
        private void OnPopupEditFormShown(object sender, EventArgs e)
        {
            if (DisableOnEditFormOpen)
            {
                GridControl.Enabled = false;
            }
        }

        private void OnPopupEditFormClosed(object sender, EventArgs e)
        {
            // Unhook both handlers so the next form opened does not run them twice.
            _formPopupEdit.Shown -= OnPopupEditFormShown;
            EditFormController.CloseEditForm -= OnPopupEditFormClosed;
            // Clearing the field lets ShowPopupEditForm open a new form and makes IsEditFormOpen
            // false.
            _formPopupEdit = null;

            if (DisableOnEditFormOpen)
            {
                GridControl.Enabled = true;
            }

            // The list returns null when nobody has subscribed.
            var eh = (EventHandler)Events[editFormClosed];
            if (eh != null) eh(this, e);
        }
        #endregion

        private Form _formPopupEdit;
    }

    /// <summary>
    /// Class for regstering <see cref="NonModalEditFormGridView"/> 
    /// </summary>
    public class NonModalEditFormGridViewInfoRegistrator : GridInfoRegistrator
    {
        /// <summary>
        /// Name of the view
        /// </summary>
        public override string ViewName
        {
            get { return "NonModalEditFormGridView"; }
        }

        /// <summary>
        /// Creates a new instance of <see cref="NonModalEditFormGridView"/>
        /// </summary>
        /// <returns></returns>
        public override BaseView CreateView(GridControl grid)
        {
            return new NonModalEditFormGridView(grid);
        }
    }
}
