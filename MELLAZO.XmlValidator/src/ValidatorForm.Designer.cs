namespace MELLAZO.XmlValidator
{
	partial class ValidatorForm
	{
        /// <summary>
		/// Benötigte Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidatorForm));
			this._textInput = new DevExpress.XtraEditors.TextEdit();
			this._btnBrowseInput = new DevExpress.XtraEditors.SimpleButton();
			this._grpInput = new DevExpress.XtraEditors.GroupControl();
			this._comboVersion = new DevExpress.XtraEditors.ComboBoxEdit();
			this.label1 = new DevExpress.XtraEditors.LabelControl();
			this._stripMainMenu = new System.Windows.Forms.MenuStrip();
			this._menuFile = new System.Windows.Forms.ToolStripMenuItem();
			this._itemExit = new System.Windows.Forms.ToolStripMenuItem();
			this._menuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this._itemUpdates = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this._itemFeedback = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this._itemManual = new System.Windows.Forms.ToolStripMenuItem();
			this._itemChangelog = new System.Windows.Forms.ToolStripMenuItem();
			this._itemInfo = new System.Windows.Forms.ToolStripMenuItem();
			this._grpOutput = new DevExpress.XtraEditors.GroupControl();
			this._btnBrowseLog = new DevExpress.XtraEditors.SimpleButton();
			this._textLogFile = new DevExpress.XtraEditors.TextEdit();
			this._btnValidate = new DevExpress.XtraEditors.SimpleButton();
			this._grpStatus = new DevExpress.XtraEditors.GroupControl();
			this._lblWarningCount = new DevExpress.XtraEditors.LabelControl();
			this._lblWarnings = new DevExpress.XtraEditors.LabelControl();
			this._lblStatus = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this._textInput.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._grpInput)).BeginInit();
			this._grpInput.SuspendLayout();
			this._stripMainMenu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._grpOutput)).BeginInit();
			this._grpOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._textLogFile.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._grpStatus)).BeginInit();
			this._grpStatus.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._comboVersion.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblDescription
			// 
			this._lblDescription.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblDescription.Appearance.Font")));
			resources.ApplyResources(this._lblDescription, "_lblDescription");
			this._hlpProvider.SetShowHelp(this._lblDescription, ((bool)(resources.GetObject("_lblDescription.ShowHelp"))));
			// 
			// _lblTitle
			// 
			this._lblTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblTitle.Appearance.Font")));
			this._hlpProvider.SetShowHelp(this._lblTitle, ((bool)(resources.GetObject("_lblTitle.ShowHelp"))));
			resources.ApplyResources(this._lblTitle, "_lblTitle");
			// 
			// _textInput
			// 
			resources.ApplyResources(this._textInput, "_textInput");
			this._textInput.Name = "_textInput";
			// 
			// _btnBrowseInput
			// 
			resources.ApplyResources(this._btnBrowseInput, "_btnBrowseInput");
			this._btnBrowseInput.Name = "_btnBrowseInput";
			this._btnBrowseInput.Click += new System.EventHandler(this.OnBrowseInputBtnClick);
			// 
			// _grpInput
			// 
			resources.ApplyResources(this._grpInput, "_grpInput");
			this._grpInput.Controls.Add(this._comboVersion);
			this._grpInput.Controls.Add(this.label1);
			this._grpInput.Controls.Add(this._textInput);
			this._grpInput.Controls.Add(this._btnBrowseInput);
			this._grpInput.Name = "_grpInput";
			// 
			// _comboVersion
			// 
			resources.ApplyResources(this._comboVersion, "_comboVersion");
			this._comboVersion.Name = "_comboVersion";
			this._comboVersion.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit1.Properties.Buttons"))))});
			this._comboVersion.Properties.Items.AddRange(new object[] {
            resources.GetString("comboBoxEdit1.Properties.Items"),
            resources.GetString("comboBoxEdit1.Properties.Items1")});
			this._comboVersion.Properties.LookAndFeel.TouchUIMode = DevExpress.LookAndFeel.TouchUIMode.True;
			this._comboVersion.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _stripMainMenu
			// 
			this._stripMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuFile,
            this._menuHelp});
			resources.ApplyResources(this._stripMainMenu, "_stripMainMenu");
			this._stripMainMenu.Name = "_stripMainMenu";
			// 
			// _menuFile
			// 
			this._menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._itemExit});
			this._menuFile.Name = "_menuFile";
			resources.ApplyResources(this._menuFile, "_menuFile");
			// 
			// _itemExit
			// 
			this._itemExit.Image = global::MELLAZO.XmlValidator.Properties.Resources.imgExit16;
			this._itemExit.Name = "_itemExit";
			resources.ApplyResources(this._itemExit, "_itemExit");
			this._itemExit.Click += new System.EventHandler(this.OnExitItemClick);
			// 
			// _menuHelp
			// 
			this._menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._itemUpdates,
            this.toolStripMenuItem2,
            this._itemFeedback,
            this.toolStripMenuItem1,
            this._itemManual,
            this._itemChangelog,
            this._itemInfo});
			this._menuHelp.Name = "_menuHelp";
			resources.ApplyResources(this._menuHelp, "_menuHelp");
			// 
			// _itemUpdates
			// 
			this._itemUpdates.Image = global::MELLAZO.XmlValidator.Properties.Resources.imgApplicationNew16;
			this._itemUpdates.Name = "_itemUpdates";
			resources.ApplyResources(this._itemUpdates, "_itemUpdates");
			this._itemUpdates.Click += new System.EventHandler(this.OnUpdatesItemClick);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			// 
			// _itemFeedback
			// 
			this._itemFeedback.Image = global::MELLAZO.XmlValidator.Properties.Resources.imgMailForward16;
			this._itemFeedback.Name = "_itemFeedback";
			resources.ApplyResources(this._itemFeedback, "_itemFeedback");
			this._itemFeedback.Click += new System.EventHandler(this.OnFeedbackItemClick);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// _itemManual
			// 
			this._itemManual.Image = global::MELLAZO.XmlValidator.Properties.Resources.imgPdf16;
			this._itemManual.Name = "_itemManual";
			resources.ApplyResources(this._itemManual, "_itemManual");
			this._itemManual.Click += new System.EventHandler(this.OnManualItemClick);
			// 
			// _itemChangelog
			// 
			this._itemChangelog.Image = global::MELLAZO.XmlValidator.Properties.Resources.imgNote16;
			this._itemChangelog.Name = "_itemChangelog";
			resources.ApplyResources(this._itemChangelog, "_itemChangelog");
			this._itemChangelog.Click += new System.EventHandler(this.OnChangelogItemClick);
			// 
			// _itemInfo
			// 
			this._itemInfo.Image = global::MELLAZO.XmlValidator.Properties.Resources.imgAbout16;
			this._itemInfo.Name = "_itemInfo";
			resources.ApplyResources(this._itemInfo, "_itemInfo");
			this._itemInfo.Click += new System.EventHandler(this.OnInfoItemClick);
			// 
			// _grpOutput
			// 
			resources.ApplyResources(this._grpOutput, "_grpOutput");
			this._grpOutput.Controls.Add(this._btnBrowseLog);
			this._grpOutput.Controls.Add(this._textLogFile);
			this._grpOutput.Name = "_grpOutput";
			// 
			// _btnBrowseLog
			// 
			resources.ApplyResources(this._btnBrowseLog, "_btnBrowseLog");
			this._btnBrowseLog.Name = "_btnBrowseLog";
			this._btnBrowseLog.Click += new System.EventHandler(this.OnBrowseLogBtnClick);
			// 
			// _textLogFile
			// 
			resources.ApplyResources(this._textLogFile, "_textLogFile");
			this._textLogFile.Name = "_textLogFile";
			// 
			// _btnValidate
			// 
			resources.ApplyResources(this._btnValidate, "_btnValidate");
			this._btnValidate.Name = "_btnValidate";
			this._btnValidate.Click += new System.EventHandler(this.OnValidateBtnClick);
			// 
			// _grpStatus
			// 
			resources.ApplyResources(this._grpStatus, "_grpStatus");
			this._grpStatus.Controls.Add(this._lblWarningCount);
			this._grpStatus.Controls.Add(this._lblWarnings);
			this._grpStatus.Controls.Add(this._lblStatus);
			this._grpStatus.Name = "_grpStatus";
			// 
			// _lblWarningCount
			// 
			resources.ApplyResources(this._lblWarningCount, "_lblWarningCount");
			this._lblWarningCount.Name = "_lblWarningCount";
			// 
			// _lblWarnings
			// 
			resources.ApplyResources(this._lblWarnings, "_lblWarnings");
			this._lblWarnings.Name = "_lblWarnings";
			// 
			// _lblStatus
			// 
			this._lblStatus.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblStatus.Appearance.Font")));
			resources.ApplyResources(this._lblStatus, "_lblStatus");
			this._lblStatus.Name = "_lblStatus";
			// 
			// ValidatorForm
			// 
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._grpStatus);
			this.Controls.Add(this._btnValidate);
			this.Controls.Add(this._grpOutput);
			this.Controls.Add(this._grpInput);
			this.Controls.Add(this._stripMainMenu);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MainMenuStrip = this._stripMainMenu;
			this.MinimizeBox = true;
			this.Name = "ValidatorForm";
			this._hlpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowIcon = true;
			this.ShowInTaskbar = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this.Controls.SetChildIndex(this._stripMainMenu, 0);
			this.Controls.SetChildIndex(this._grpInput, 0);
			this.Controls.SetChildIndex(this._grpOutput, 0);
			this.Controls.SetChildIndex(this._btnValidate, 0);
			this.Controls.SetChildIndex(this._grpStatus, 0);
			((System.ComponentModel.ISupportInitialize)(this._textInput.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._grpInput)).EndInit();
			this._grpInput.ResumeLayout(false);
			this._grpInput.PerformLayout();
			this._stripMainMenu.ResumeLayout(false);
			this._stripMainMenu.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._grpOutput)).EndInit();
			this._grpOutput.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._textLogFile.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._grpStatus)).EndInit();
			this._grpStatus.ResumeLayout(false);
			this._grpStatus.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._comboVersion.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraEditors.TextEdit _textInput;
		private DevExpress.XtraEditors.SimpleButton _btnBrowseInput;
		private DevExpress.XtraEditors.GroupControl _grpInput;
		private System.Windows.Forms.MenuStrip _stripMainMenu;
		private System.Windows.Forms.ToolStripMenuItem _menuFile;
		private System.Windows.Forms.ToolStripMenuItem _menuHelp;
		private System.Windows.Forms.ToolStripMenuItem _itemInfo;
		private System.Windows.Forms.ToolStripMenuItem _itemExit;
		private System.Windows.Forms.ToolStripMenuItem _itemUpdates;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem _itemFeedback;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem _itemManual;
		private System.Windows.Forms.ToolStripMenuItem _itemChangelog;
		private DevExpress.XtraEditors.GroupControl _grpOutput;
		private DevExpress.XtraEditors.SimpleButton _btnValidate;
		private DevExpress.XtraEditors.SimpleButton _btnBrowseLog;
		private DevExpress.XtraEditors.TextEdit _textLogFile;
		private DevExpress.XtraEditors.GroupControl _grpStatus;
		private DevExpress.XtraEditors.LabelControl _lblWarningCount;
		private DevExpress.XtraEditors.LabelControl _lblWarnings;
		private DevExpress.XtraEditors.LabelControl _lblStatus;
		private DevExpress.XtraEditors.LabelControl label1;
		private DevExpress.XtraEditors.ComboBoxEdit _comboVersion;

	}
}
