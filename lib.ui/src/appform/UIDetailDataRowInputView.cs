/*
 * Adds OK and Cancel buttons to a row-editing view and routes their clicks. OK raises BeforeOK,
 * asks the owning UIDetailInputView to reject empty or duplicate key values, then sets
 * DialogResult.OK on the host form. Cancel raises BeforeCancel and sets DialogResult.Cancel. A
 * caller that invokes protectKeyFields before the view loads makes the Load handler raise
 * ProtectKeyFields for its subscribers.
 */
#region Namespace Referencing

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using lib.ui.control;
using lib.ui.util;
using lib.ui.form;
using lib.exception;
using lib.util;
using lib.client;
using System.Runtime.CompilerServices;

#endregion

namespace lib.ui.appform
{
	public class UIDetailDataRowInputView : UIDataRowView
	{
		/// <summary>
		/// Set by protectKeyFields and read only in the Load handler, so a call made after loading
		/// raises nothing.
		/// </summary>
		private bool protectedKeyFieldWhenLoaded;
		
		private EventHandler protectKeyFieldsHandler;
		
		public event EventHandler ProtectKeyFields
		{
		    // The synchronized accessors lock the instance while combining delegates, so
		    // concurrent subscriptions cannot drop a handler.
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { protectKeyFieldsHandler = (EventHandler)Delegate.Combine(protectKeyFieldsHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { protectKeyFieldsHandler = (EventHandler)Delegate.Remove(protectKeyFieldsHandler, value); }
		}
		
		private EventHandler beforeOKHandler;
		
		public event EventHandler BeforeOK
		{
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { beforeOKHandler = (EventHandler)Delegate.Combine(beforeOKHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { beforeOKHandler = (EventHandler)Delegate.Remove(beforeOKHandler, value); }
		}
		
		private EventHandler beforeCancelHandler;
		
		public event EventHandler BeforeCancel
		{
		    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		    add { beforeCancelHandler = (EventHandler)Delegate.Combine(beforeCancelHandler, value); }
			
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove { beforeCancelHandler = (EventHandler)Delegate.Remove(beforeCancelHandler, value); }
		}
		
		/// <summary>
		/// Set by the owning UIDetailInputView before the dialog is shown; when it is null, OK
		/// skips the key check.
		/// </summary>
		public UIDetailInputView detailInputView;
		protected UIButton btnCancel;
		protected UIButton btnOK;

		private Container components = null;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIDetailDataRowInputView() 
		{
		    InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}
       
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			
			this.btnCancel = new lib.ui.control.UIButton();
            this.btnOK = new lib.ui.control.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnCancel.CausesValidation = false;
			this.btnCancel.imageSize = new Size(24, 24);
			this.btnCancel.Location = new Point(324, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 28);
			this.btnCancel.TabIndex = 75;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnOK.imageSize = new Size(24, 24);
			this.btnOK.Location = new Point(220, 196);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 28);
			this.btnOK.TabIndex = 74;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// UIDetailDataRowInputView
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Name = "UIDetailDataRowInputView";
			this.Size = new Size(412, 236);
			this.Load += new System.EventHandler(this.UIDetailDataRowInputView_Load);
			this.Controls.SetChildIndex(this.btnOK, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			this.ResumeLayout(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnOK_Click(object sender, EventArgs e)
		{
			// An exception from a BeforeOK handler or from checkDuplicateKeyFields ends the click
			// before DialogResult is set, so the form does not close on this click.
			if (beforeOKHandler != null)
			{
				beforeOKHandler(this, e);
			}
			if (detailInputView != null)
			{
				detailInputView.checkDuplicateKeyFields(dataRow, parentEditingRow);
			}
			this.FindForm().DialogResult = DialogResult.OK;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (beforeCancelHandler != null)
			{
				beforeCancelHandler(this, e);
			}
			this.FindForm().DialogResult = DialogResult.Cancel;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void protectKeyFields()
		{
			protectedKeyFieldWhenLoaded = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UIDetailDataRowInputView_Load(object sender, EventArgs e)
		{
			// Both the flag and at least one subscriber are needed; with no subscriber the flag
			// has no effect.
			if (protectedKeyFieldWhenLoaded && protectKeyFieldsHandler != null)
			{
				protectKeyFieldsHandler(this, EventArgs.Empty);
			}
		}
    }
}
