using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.ui.collection
{
	/// <summary>
	/// Summary description for ButtonComponent.
	/// </summary>
	[Serializable, DesignTimeVisible(false)]
	public class ButtonComponent : System.ComponentModel.Component
	{

		[DefaultValue(null)]
		public Button control{
			get{ return _control; }
			set{ _control = value; }
		}		

		private System.Windows.Forms.Button _control;
		private System.ComponentModel.Container components;

		public ButtonComponent(System.ComponentModel.IContainer container){
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public ButtonComponent() {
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
