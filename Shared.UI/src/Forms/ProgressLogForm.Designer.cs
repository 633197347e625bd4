using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using Shared.Core;
using Shared.UI.Properties;

namespace Shared.UI.Forms
{
	public partial class ProgressLogForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private LayoutControl layoutControl1;
		private LayoutControlGroup layoutControlGroup1;
		private SimpleButton _btnMultipurpose;
		private MarqueeProgressBarControl _pgProgress;
		private MemoEdit _memoLog;
		private LayoutControlItem _layMemoLog;
		private LayoutControlItem _layPgProgress;
		private LayoutControlItem _layBtnMultipurpose;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(
					typeof(ProgressLogForm));
			this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
			this._btnMultipurpose = new DevExpress.XtraEditors.SimpleButton();
			this._pgProgress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			this._memoLog = new DevExpress.XtraEditors.MemoEdit();
			this.layoutControlGroup1 =
				new DevExpress.XtraLayout.LayoutControlGroup();
			this._layMemoLog = new DevExpress.XtraLayout.LayoutControlItem();
			this._layPgProgress = new DevExpress.XtraLayout.LayoutControlItem();
			this._layBtnMultipurpose = new DevExpress.XtraLayout.LayoutControlItem();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
			this.layoutControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pgProgress.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._memoLog.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._layMemoLog)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._layPgProgress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._layBtnMultipurpose)).BeginInit();
			this.SuspendLayout();
			// 
			// _lblDescription
			// 
			resources.ApplyResources(this._lblDescription, "_lblDescription");
			this._lblDescription.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblDescription.Appearance.Font")));
			this._hlpProvider.SetShowHelp(this._lblDescription, ((bool)(resources.GetObject("_lblDescription.ShowHelp"))));
			// 
			// _lblTitle
			// 
			resources.ApplyResources(this._lblTitle, "_lblTitle");
			this._lblTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_lblTitle.Appearance.Font")));
			this._hlpProvider.SetShowHelp(this._lblTitle, ((bool)(resources.GetObject("_lblTitle.ShowHelp"))));
			// 
			// layoutControl1
			// 
			resources.ApplyResources(this.layoutControl1, "layoutControl1");
			this.layoutControl1.Controls.Add(this._btnMultipurpose);
			this.layoutControl1.Controls.Add(this._pgProgress);
			this.layoutControl1.Controls.Add(this._memoLog);
			this.layoutControl1.Name = "layoutControl1";
			this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(599, 109, 250, 350);
			this.layoutControl1.Root = this.layoutControlGroup1;
			this._hlpProvider.SetShowHelp(this.layoutControl1, ((bool)(resources.GetObject("layoutControl1.ShowHelp"))));
			// 
			// _btnMultipurpose
			// 
			this._btnMultipurpose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("_btnMultipurpose.Appearance.Font")));
			this._btnMultipurpose.Appearance.Options.UseFont = true;
			resources.ApplyResources(this._btnMultipurpose, "_btnMultipurpose");
			this._btnMultipurpose.Name = "_btnMultipurpose";
			this._btnMultipurpose.StyleController = this.layoutControl1;
			this._btnMultipurpose.Click += new System.EventHandler(this.OnMultipurposeBtnClicked);
			// 
			// _pgProgress
			// 
			resources.ApplyResources(this._pgProgress, "_pgProgress");
			this._pgProgress.Name = "_pgProgress";
			this._pgProgress.StyleController = this.layoutControl1;
			// 
			// _memoLog
			// 
			resources.ApplyResources(this._memoLog, "_memoLog");
			this._memoLog.Name = "_memoLog";
			this._memoLog.Properties.ReadOnly = true;
			this._memoLog.StyleController = this.layoutControl1;
			// 
			// layoutControlGroup1
			// 
			resources.ApplyResources(this.layoutControlGroup1, "layoutControlGroup1");
			this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
			this.layoutControlGroup1.GroupBordersVisible = false;
			this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this._layMemoLog,
            this._layPgProgress,
            this._layBtnMultipurpose});
			this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup1.Name = "layoutControlGroup1";
			this.layoutControlGroup1.Size = new System.Drawing.Size(590, 394);
			this.layoutControlGroup1.TextVisible = false;
			// 
			// _layMemoLog
			// 
			this._layMemoLog.Control = this._memoLog;
			resources.ApplyResources(this._layMemoLog, "_layMemoLog");
			this._layMemoLog.Location = new System.Drawing.Point(0, 0);
			this._layMemoLog.Name = "_layMemoLog";
			this._layMemoLog.Size = new System.Drawing.Size(570, 317);
			this._layMemoLog.TextSize = new System.Drawing.Size(0, 0);
			this._layMemoLog.TextToControlDistance = 0;
			this._layMemoLog.TextVisible = false;
			// 
			// _layPgProgress
			// 
			this._layPgProgress.Control = this._pgProgress;
			resources.ApplyResources(this._layPgProgress, "_layPgProgress");
			this._layPgProgress.Location = new System.Drawing.Point(0, 317);
			this._layPgProgress.MaxSize = new System.Drawing.Size(0, 22);
			this._layPgProgress.MinSize = new System.Drawing.Size(54, 22);
			this._layPgProgress.Name = "_layPgProgress";
			this._layPgProgress.Size = new System.Drawing.Size(570, 22);
			this._layPgProgress.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this._layPgProgress.TextSize = new System.Drawing.Size(0, 0);
			this._layPgProgress.TextToControlDistance = 0;
			this._layPgProgress.TextVisible = false;
			// 
			// _layBtnMultipurpose
			// 
			this._layBtnMultipurpose.Control = this._btnMultipurpose;
			resources.ApplyResources(this._layBtnMultipurpose, "_layBtnMultipurpose");
			this._layBtnMultipurpose.Location = new System.Drawing.Point(0, 339);
			this._layBtnMultipurpose.MaxSize = new System.Drawing.Size(0, 35);
			this._layBtnMultipurpose.MinSize = new System.Drawing.Size(76, 35);
			this._layBtnMultipurpose.Name = "_layBtnMultipurpose";
			this._layBtnMultipurpose.Size = new System.Drawing.Size(570, 35);
			this._layBtnMultipurpose.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this._layBtnMultipurpose.TextSize = new System.Drawing.Size(0, 0);
			this._layBtnMultipurpose.TextToControlDistance = 0;
			this._layBtnMultipurpose.TextVisible = false;
			// 
			// ProgressLogForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.layoutControl1);
			this.Name = "ProgressLogForm";
			this._hlpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.Controls.SetChildIndex(this.layoutControl1, 0);
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
			this.layoutControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._pgProgress.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._memoLog.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._layMemoLog)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._layPgProgress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._layBtnMultipurpose)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
