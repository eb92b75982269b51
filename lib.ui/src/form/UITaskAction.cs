/*
 * Holds one named action's label, tooltip, shortcut and pushed, enabled and visible state, and
 * copies that state onto up to four linked controls. Each state setter calls the refresh methods,
 * so a change shows at once on whatever controls are attached. The button, link label and menu
 * item setters also move their click subscription from the old control to the new one. Clicks then
 * pass through performAction to onActionPerformed, which calls the subscribers only while the
 * action is both visible and enabled. The parameterless refresh covers the menu item, button,
 * toolbar button and link label.
 */
using System;
using System.Windows.Forms;
using lib.util;
using System.ComponentModel;
namespace lib.ui.form
{
	[Serializable]
	[DesignTimeVisible(false)]//some text for not visible when form save
	public class UITaskAction : System.ComponentModel.Component
	{
		private string _imageName;
		private string _text;
		private string _tooltipText;
		private Keys _shortCutKey;
		private bool _shortCutCtrlKey;
		private bool _shortCutAltKey;
		private bool _pushed;
		/// <summary>
		/// Backing delegate for ActionPerformed, kept explicitly so onActionPerformed can walk its
		/// invocation list.
		/// </summary>
		private EventHandler _actionPerformed;
		private Button _button;
		private ToolBarButton _toolBarButton;
		private MenuItem _menuItem;
		private LinkLabel _linkLabel;
		private System.ComponentModel.Container components;
		public event EventHandler ActionPerformed
		{
			add
			{
				_actionPerformed += value;
			}
			remove
			{
				_actionPerformed -= value;
			}
		}
		
		private bool _visible = true ;
		private bool _enabled = true ;
		private bool _causeValidation = true ;
		private bool _showToolBarButton = true ;

		public UITaskAction(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public UITaskAction()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		
		public void performAction( object sender, System.EventArgs e )
		{
			onActionPerformed( e ) ;
		}
		
		public void performAction( object sender,  System.Windows.Forms.LinkLabelLinkClickedEventArgs e )
		{
			onActionPerformed( e ) ;
		}
		public void onActionPerformed( System.EventArgs e )
		{
			// A click on a hidden or disabled action is ignored, even if the linked control itself
			// is still clickable.
			if( visible && enabled )
			{
				if( _actionPerformed != null )
				{
					if( _actionPerformed != null )
						foreach( EventHandler cmd in _actionPerformed.GetInvocationList() )
							cmd( this, e );
				}
			}
		}
		
		[DefaultValue(null)]
		public string text
		{
			get{ return this._text ; }
			set{
				// The assigned value goes through ClientLib.getLocalizedString before it is
				// stored, so the getter can return something other than what was set.
				this._text = ClientLib.getLocalizedString( this, value ) ;
				this.setControlProperties() ;
			}
		}
		[DefaultValue(null)]
		public string toolTipText
		{
			get{ return this._tooltipText ; }
			set{
				this._tooltipText = ClientLib.getLocalizedString( this, value ) ;
				this.setControlProperties() ;
			}
		}
		[DefaultValue(false)]
		public bool shortCutKeyCtrlModifier
		{
			get{ return this._shortCutCtrlKey ; }
			// The modifier setters do not refresh the controls, so a toolbar tooltip shows the new
			// modifier only after another setter triggers a refresh.
			set{
				this._shortCutCtrlKey = value ;
			}
		}
		[DefaultValue(false)]
		public bool shortCutKeyAltModifier
		{
			get{ return this._shortCutAltKey ; }
			set{
				this._shortCutAltKey = value ;
			}
		}
		[DefaultValue(Keys.None)]
		public Keys shortCutKey
		{
			get{
				// Read-only combination of the key code and the modifier flags. For example, key
				// code S with the Ctrl flag yields Keys.S | Keys.Control.
				Keys sk = this.shortCutKeyCode ;
				if( this.shortCutKeyAltModifier )
					sk=sk|Keys.Alt;
				if( this.shortCutKeyCtrlModifier )
					sk=sk|Keys.Control;
				return sk; 
			}
		}
		
		[DefaultValue(Keys.None)]
		public Keys shortCutKeyCode
		{
			get{ return this._shortCutKey ; }
			set{
				this._shortCutKey = value ;
				this.setControlProperties() ;
			}
		}
		
		[DefaultValue(null)]
		public string imageName
		{
			get{ return this._imageName; }
			set{ 
				this._imageName = Library.toNonZeroLengthString(value) ;
			}
		}
		
		[DefaultValue(false)]
		public bool pushed
		{
			get{ return this._pushed ; }
			set{ 
				this._pushed = value ;
				this.setControlProperties() ;
			}
		}
		
		[DefaultValue(true)]
		public bool showToolBarButton
		{
			get{ return this._showToolBarButton ; }
			set{ 
				this._showToolBarButton = value ;
			}
		}
		
		[DefaultValue(true)]
		public bool visible
		{
			get{ return this._visible ; }
			set{ 
				this._visible = value ;
				this.setControlProperties() ;
			}
		}
		[DefaultValue(true)]
		public bool causeValidation
		{
			get{ return this._causeValidation ; }
			set{ this._causeValidation = value ; }
		}
		[DefaultValue(null)]
		public Button button
		{
			get{ return this._button ; }
			set{
				// The old control is kept so its Click handler can be removed. A newly built
				// delegate still unsubscribes, because delegate equality compares target and
				// method.
				Button oldbutton = this._button ;
				this._button = value ;
				if( !ClientLib.isDesignMode(this) ) {
					// This copies the current enabled and visible state onto the new button before
					// it is wired.
					this.setControlProperties( value ) ;
					if( oldbutton != null )
						oldbutton.Click -= new System.EventHandler( this.performAction );
					if( value != null )
						value.Click += new System.EventHandler( this.performAction );
				}
			}
		}
		[DefaultValue(null)]
		public LinkLabel linkLabel
		{
			get{ return this._linkLabel ; }
			set{
				LinkLabel oldLabel = this._linkLabel ;
				this._linkLabel = value ;
				if( !ClientLib.isDesignMode(this) ) {
					this.setControlProperties( value ) ;
					if( oldLabel != null )
						oldLabel.LinkClicked -= new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.performAction );
					if( value != null )
						value.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.performAction );
				}
			}
		}

		[DefaultValue(null)]
		public ToolBarButton toolBarButton
		{
			get{ return this._toolBarButton ; }
			set{ 
				// ToolBarButton has no Click event of its own; its clicks arrive through the
				// owning ToolBar's ButtonClick, which this class does not subscribe to.
				this._toolBarButton = value ;
				if( !ClientLib.isDesignMode(this) ) {
					this.setControlProperties( value ) ;
				}
			}
		}
		[DefaultValue(null)]
		public MenuItem menuItem
		{
			get{ return this._menuItem ; }
			set{ 
				MenuItem oldMenuItem = this._menuItem ;
				this._menuItem = value ;
				if( !ClientLib.isDesignMode(this) ) {
					this.setControlProperties( value ) ;
					if( oldMenuItem != null )
						oldMenuItem.Click -= new System.EventHandler( this.performAction );
					if( value != null )
						value.Click += new System.EventHandler( this.performAction );
				}
			}
		}
		private void setControlProperties()
		{
			this.setControlProperties( this.menuItem ) ;
			this.setControlProperties( this.button ) ;
			this.setControlProperties( this.toolBarButton ) ;
			this.setControlProperties( this.linkLabel ) ;
		}
		
		private void setControlProperties( MenuItem menuitem )
		{
			if( menuitem != null ) 
			{
				menuitem.Text = this.text ;
				menuitem.Enabled = this.enabled ;
				menuitem.Visible = this.visible ;
				// A menu item shows the pushed state as a check mark.
				menuitem.Checked = this.pushed ;
			}
		}
		private void setControlProperties( LinkLabel a_control )
		{
			if( a_control != null ) 
			{
				a_control.Enabled = this.enabled ;
				a_control.Visible = this.visible ;
			}
		}
		private void setControlProperties( Button a_control )
		{
			if( a_control != null ) 
			{
				a_control.Enabled = this.enabled ;
				a_control.Visible = this.visible ;
			}
		}
		private void setControlProperties( ToolBarButton a_control )
		{
			if( a_control != null ) 
			{
				a_control.Text = this.text ;
				a_control.Enabled = this.enabled ;
				a_control.Visible = this.visible ;
				string shortCutKeyToolTip = this.toolTipText ;
				// Keys is a flags enum, so with tooltip "Save" and Ctrl+S this gives "Save (S,
				// Control)". A null tooltip gives just " (S, Control)".
				if( shortCutKey != Keys.None ) 
					shortCutKeyToolTip += " (" + shortCutKey + ")" ;
				a_control.ToolTipText = shortCutKeyToolTip ;
				a_control.Pushed = this.pushed ;
			}
		}

		[DefaultValue(true)]
		public bool enabled{
			get{ return this._enabled ; }
			set{ 
				// Disabling here both greys the linked controls and makes onActionPerformed skip
				// the handlers.
				this._enabled = value ;
				this.setControlProperties() ;
			}
		}
	}
}
