/*
 * Lets the user arrange the designer items inside panelDesign, then records each item's name,
 * position, size, visibility and grid column settings as rows of the in-memory setting table.
 * initDraggingItem gives every nested designer item its drag outline. The OK button clears the
 * table, walks the control tree and sets the hosting form's DialogResult. After that,
 * saveViewSettings copies the captured rows into the caller's table. populateViewSettings works
 * the other way, matching stored rows to controls by Name, and the visibility button opens a
 * second dialog over the same control list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Data;

using System.Runtime.CompilerServices;

using lib.util;
using lib.ui.control;
using lib.ui.form;

namespace lib.ui.design
{
	public class UIDesignerView : UIView, UIDesignerItem
	{
		private lib.ui.control.UIButton btnOK;
		private lib.ui.control.UIButton btnCancel;
		private UIViewDesignerItem panelDesign;
		private System.Data.DataSet dataSet;
		/// <summary>
		/// Holds one row per designer item captured on the last OK click. Keyed by setting_name, x,
		/// y, width and height are decimals, visible is "Y" or "N", and misc_setting is filled only
		/// for grid items.
		/// </summary>
		private System.Data.DataTable tableSetting;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private System.Data.DataColumn dataColumn5;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;
		private lib.ui.control.UIButton btnSetVisible;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDesignerView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.btnOK = new lib.ui.control.UIButton();
			this.panelDesign = new lib.ui.design.UIViewDesignerItem();
			this.btnCancel = new lib.ui.control.UIButton();
			this.dataSet = new System.Data.DataSet();
			this.tableSetting = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.dataColumn6 = new System.Data.DataColumn();
			this.dataColumn7 = new System.Data.DataColumn();
			this.btnSetVisible = new lib.ui.control.UIButton();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSetting)).BeginInit();
			this.SuspendLayout();
			//
			// btnOK
			//
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.imageName = "ok.ico";
			this.btnOK.Location = new System.Drawing.Point(256, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(56, 32);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnOK.Click += new System.EventHandler(this.uiButton1_Click);
			//
			// panelDesign
			//
			this.panelDesign.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.panelDesign.Location = new System.Drawing.Point(8, 8);
			this.panelDesign.Name = "panelDesign";
			this.panelDesign.Size = new System.Drawing.Size(392, 192);
			this.panelDesign.TabIndex = 2;
			//
			// btnCancel
			//
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.imageName = "cancel.ico";
			this.btnCancel.Location = new System.Drawing.Point(320, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 32);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnCancel.Click += new System.EventHandler(this.uiButton2_Click);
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
			                                   	this.dataColumn2,
			                                   	this.dataColumn3,
			                                   	this.dataColumn4,
			                                   	this.dataColumn5,
			                                   	this.dataColumn6,
			                                   	this.dataColumn7});
			this.tableSetting.TableName = "setting";
			//
			// dataColumn1
			//
			this.dataColumn1.ColumnName = "x";
			this.dataColumn1.DataType = typeof(decimal);
			//
			// dataColumn2
			//
			this.dataColumn2.ColumnName = "y";
			this.dataColumn2.DataType = typeof(decimal);
			//
			// dataColumn3
			//
			this.dataColumn3.ColumnName = "width";
			this.dataColumn3.DataType = typeof(decimal);
			//
			// dataColumn4
			//
			this.dataColumn4.ColumnName = "height";
			this.dataColumn4.DataType = typeof(decimal);
			//
			// dataColumn5
			//
			this.dataColumn5.ColumnName = "misc_setting";
			//
			// dataColumn6
			//
			this.dataColumn6.ColumnName = "visible";
			//
			// dataColumn7
			//
			this.dataColumn7.ColumnName = "setting_name";
			//
			// btnSetVisible
			//
			this.btnSetVisible.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnSetVisible.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSetVisible.imageName = "eye.ico";
			this.btnSetVisible.Location = new System.Drawing.Point(8, 208);
			this.btnSetVisible.Name = "btnSetVisible";
			this.btnSetVisible.Size = new System.Drawing.Size(176, 32);
			this.btnSetVisible.TabIndex = 3;
			this.btnSetVisible.Text = "Set Contols Visible/Invisible";
			this.btnSetVisible.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSetVisible.Click += new System.EventHandler(this.btnSetVisible_Click);
			//
			// UIDesignerView
			//
			this.Controls.Add(this.btnSetVisible);
			this.Controls.Add(this.panelDesign);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Name = "UIDesignerView";
			this.Size = new System.Drawing.Size(408, 248);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableSetting)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIView getDesignerView()
		{
			// Returns the inner panel that hosts the controls being designed, not this view.
			return this.panelDesign;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void initDraggingItem()
		{
			IList controls = Library.findControlsByTag(this);
			foreach (Control ctrl in controls)
			{
				// The ctrl != this test matters because this view is itself a UIDesignerItem: if
				// the list holds this view, calling back into it would recurse without end.
				if (ctrl is UIDesignerItem && ctrl != this)
				{
					((UIDesignerItem)ctrl).initDraggingItem();
				}
			}
			initializeUI();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// Appends the rows captured by the last OK click to a_table. ImportRow matches columns by
		/// name, so a_table needs the same column names. If OK was never clicked, nothing is added,
		/// and calling this twice adds every row twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void saveViewSettings(System.Data.DataTable a_table)
		{
			debugOut(  "panel size = " + this.Size);
			debugOut( "form size = " + FindForm().Size);

			foreach (DataRow drow in this.tableSetting.Rows)
			{
				a_table.ImportRow(drow);
			}
		}

		/// <summary>
		/// Walks the tree depth-first from a_control and writes a row for each UIDesignerItem. It
		/// visits the children of every control, item or not, so items nested in plain panels are
		/// still saved.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void saveViewSettings(System.Windows.Forms.Control a_control, System.Data.DataTable a_table)
		{
			if (a_control is UIDesignerItem)
			{
				DataRow drow = a_table.NewRow();
				drow["setting_name"] = a_control.Name;
				drow["x"] = a_control.Location.X;
				drow["y"] = a_control.Location.Y;
				drow["width"] = a_control.Size.Width;
				drow["height"] = a_control.Size.Height;
				// Stored as "Y" or "N" because populateViewSettings shows a control only when this
				// value is exactly "Y".
				drow["visible"] = a_control.Visible ? "Y" : "N";
				
				if (a_control is UIDataGridDesignerItem)
				{
					// Left as DBNull for other items, and populateViewSettings checks for that
					// before restoring column settings.
					drow["misc_setting"] = ((UIDataGridDesignerItem)a_control).getColumnSettings();
				}
				a_table.Rows.Add(drow);
			}

			foreach (Control ctrl in a_control.Controls)
			{
				saveViewSettings(ctrl, a_table);
			}
		}

		/// <summary>
		/// Rows whose setting_name matches no current control are skipped. If two items share a
		/// Name, the one found later takes the dictionary slot and receives the row.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void populateViewSettings(System.Data.DataTable a_table)
		{
			IList controls = Library.findControlsByTag(this);
			IDictionary controlsDict = new Hashtable();
			
			foreach (Control ctrl in controls)
			{
				if (ctrl is UIDesignerItem && ctrl.Name != null)
				{
					controlsDict[ctrl.Name] = ctrl;
				}
			}
			Control ctrl2;
			foreach (DataRow drow in a_table.Select())
			{
				ctrl2 = (Control)controlsDict[drow["setting_name"]];
				if (ctrl2 != null)
				{
					// Convert.ToInt16 throws OverflowException outside -32768..32767, for example
					// a stored width of 40000. Fractions round to the nearest even value, so 12.5
					// becomes 12.
					ctrl2.Location = new Point(Convert.ToInt16(drow["x"]), Convert.ToInt16(drow["y"]));
					ctrl2.Size = new Size(Convert.ToInt16(drow["width"]), Convert.ToInt16(drow["height"]));
					// Any other value, including DBNull, hides the control.
					ctrl2.Visible = drow["visible"].ToString() == "Y" ? true : false;
					
					if (ctrl2 is UIDataGridDesignerItem && drow["misc_setting"] != Convert.DBNull)
					{
						( (UIDataGridDesignerItem) ctrl2).populateColumnSettings( drow["misc_setting"].ToString());
					}
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void uiButton1_Click(object sender, System.EventArgs e)
		{
			// Clearing first keeps repeated OK clicks from piling up rows. The walk below starts
			// at this view, so the view itself also gets a row.
			this.tableSetting.Clear();
			this.saveViewSettings(this, this.tableSetting);
			// Setting DialogResult on a modally shown form closes it.
			FindForm().DialogResult = DialogResult.OK;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void uiButton2_Click(object sender, EventArgs e)
		{
			FindForm().DialogResult = DialogResult.Cancel;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnSetVisible_Click(object sender, EventArgs e)
		{
			// The dialog changes Visible on these live controls directly, and those states are
			// only written to the table when OK is clicked here.
			IList controls = Library.findControlsByTag(this);
			UIDesignerViewVisibleControl control = new UIDesignerViewVisibleControl(controls);
			UIForm form = UIForm.createDialog(control);
			try
			{
				form.ShowDialog(ClientLib.findForm(this));
			}
			finally
			{
				form.Dispose();
			}
		}
		

	}
}
