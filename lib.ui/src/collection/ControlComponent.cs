using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.collection
{
	/// <summary>
	/// Summary description for ControlComponent.
	/// </summary>
	[Serializable, DesignTimeVisible(false)]
	public class ControlComponent : System.ComponentModel.Component
	{

		[DefaultValue(false)]
		public bool isSearchControl{
			get{ return _isSearchControl; }
			set{ _isSearchControl = value; }
		}
		
		[DefaultValue(null)]
		public string searchColumn{
			get{ return _searchColumn; }
			set{ _searchColumn = value; }
		}

		[DefaultValue(null)]
		public Control control{
			get{ return _control; }
			set{ _control = value; }
		}
		

		private bool _isSearchControl = false;
		private string _searchColumn = null;
		private System.Windows.Forms.Control _control;
		private System.ComponentModel.Container components;

		public ControlComponent(System.ComponentModel.IContainer container){
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public ControlComponent() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
