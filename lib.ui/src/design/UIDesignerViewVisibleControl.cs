/*
 * Lists designer items in a grid with an editable visible checkbox and applies the ticked states
 * to the real controls only when OK is clicked, so Cancel leaves them untouched. Containers and
 * forms are left out. Grid items fill in their own rows through saveDesignerSetting rather than
 * the single row prepared for them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Runtime.CompilerServices;

using lib.ui.control;
using lib.ui.form;
using lib.util;

namespace lib.ui.design
{
	public class UIDesignerViewVisibleControl : UIView
	{
		private System.Data.DataSet dataSet;
		private System.Data.DataTable tableSetting;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private lib.ui.control.UIGrid gridSetting;
		private lib.ui.control.UIButton btnOK;
		private lib.ui.control.UIButton btnCancel;
		
	    /// <summary> 
	    /// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		private IList controlsList;
		/// <summary>
		/// Maps each listed Name to its control, so setControlsVisible can find the control for
		/// each grid row.
		/// </summary>
		private IDictionary controlsDict;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDesignerViewVisibleControl( IList a_controls)
		{
			
			InitializeComponent();
			controlsList = a_controls;
			init();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void init()
		{
			this.controlsDict = new Hashtable();
			DataRow drow;
			foreach (Control ctrl in this.controlsList)
			{
				// A Name that occurs twice overwrites the dictionary entry while both rows stay,
				// so both rows then drive the later control.
				if (ctrl is UIDesignerItem && ctrl.Name != null && !(ctrl is UIView)&& !(ctrl is UIForm))
				{
					this.controlsDict[ctrl.Name] = ctrl;
					drow = tableSetting.NewRow();
					drow["setting_name"] = ctrl.Name;
					drow["visible"] = ctrl.Visible;
					
					UIDataGridDesignerItem treeGrid = ctrl as UIDataGridDesignerItem;
					if  (treeGrid == null)
					{
						this.tableSetting.Rows.Add( drow);
					}
					else
					{
						// The prepared row is never added for grid items, and the item writes into
						// the table itself instead.
						treeGrid.saveDesignerSetting( this.tableSetting);
					}
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void setControlsVisible()
		{
			object ctrl;
			bool v;
			foreach (DataRow drow in this.tableSetting.Rows)
			{
				// Rows whose name is not in the dictionary, such as extra rows a grid item wrote,
				// are skipped.
				ctrl = this.controlsDict[drow["setting_name"]];
				if (ctrl != null)
				{
						// The visible column is typed bool, so a row left with DBNull there makes
						// this cast throw InvalidCastException.
						v = (bool)drow["visible"];
						if (ctrl is Control)
						{
							((Control)ctrl).Visible = v;
						}
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.dataSet = new System.Data.DataSet();
			this.tableSetting = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.gridSetting = new lib.ui.control.UIGrid();
			this.btnOK = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSetting)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridSetting)).BeginInit();
			this.SuspendLayout();
			//
			// dataSet
			//
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
			                             	this.tableSetting});
			//
			// tableSetting
			//
			this.tableSetting.Columns.AddRange(new System.Data.DataColumn[] {
			                                   	this.dataColumn1,
			                                   	this.dataColumn2});
			this.tableSetting.TableName = "setting";
			//
			// dataColumn1
			//
			this.dataColumn1.ColumnName = "setting_name";
			//
			// dataColumn2
			//
			this.dataColumn2.ColumnName = "visible";
			this.dataColumn2.DataType = typeof(bool);
			//
			// gridSetting
			//
			this.gridSetting.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.gridSetting.DataMember = "setting";
			this.gridSetting.DataSource = this.dataSet;
			this.gridSetting.Location = new System.Drawing.Point(8, 8);
			this.gridSetting.Name = "gridSetting";
			this.gridSetting.Size = new System.Drawing.Size(432, 192);
			this.gridSetting.TabIndex = 0;
			this.gridSetting.Text = "Screen Controls";
			//
			// btnOK
			//
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.Location = new System.Drawing.Point(288, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(368, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// UIDesignerViewVisibleControl
			//
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gridSetting);
			this.Name = "UIDesignerViewVisibleControl";
			this.Size = new System.Drawing.Size(448, 240);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSetting)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridSetting)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Visibility is applied before the dialog closes. Cancel never reaches this call.
			this.setControlsVisible();
			FindForm().DialogResult = DialogResult.OK;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			FindForm().DialogResult = DialogResult.Cancel;
		}
	}
}
