namespace lib.ui.collection
{
    using System;
    using System.Threading;
    using System.Collections;
    using System.Windows.Forms;
    /// <summary>
    /// Summary description for ControlComponentCollection.
    /// </summary>
    /// 
    public class ControlComponentCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Event handlers for ComponentAdded and ComponentRemoved events
        /// </summary>
        private ControlComponentCollectionEventHandler ComponentAddedHandler;
        private ControlComponentCollectionEventHandler ComponentRemovedHandler;

        /// <summary>
        /// Will be fired when this collection gets a new item added
        /// </summary>
        public event ControlComponentCollectionEventHandler ComponentAdded
        {
            add
            {
                Monitor.Enter(this);
                ComponentAddedHandler += value;
                Monitor.Exit(this);
            }
            remove
            {
                Monitor.Enter(this);
                ComponentAddedHandler -= value;
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Will be fired when a item is removed from the collection
        /// </summary>
        public event ControlComponentCollectionEventHandler ComponentRemoved
        {
            add
            {
                Monitor.Enter(this);
                ComponentRemovedHandler += value;
                Monitor.Exit(this);
            }
            remove
            {
                Monitor.Enter(this);
                ComponentRemovedHandler -= value;
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Fire an Event when something is added
        /// </summary>
        /// 
        protected void OnComponentAdded(ControlComponentCollectionEventArgs e)
        {
            if (ComponentAddedHandler != null)
                ComponentAddedHandler(this, e);
        }

        /// <summary>
        /// Fire an Event when something is removed
        /// </summary>
        protected void OnComponentRemoved(ControlComponentCollectionEventArgs e)
        {
            if (ComponentRemovedHandler != null)
                ComponentRemovedHandler(this, e);
        }

        /// <summary>
        /// Remove an specific item
        /// </summary>
        /// 
        public void Remove(ControlComponent C)
        {
            List.Remove(C);
            //Fire the event
            OnComponentRemoved(new ControlComponentCollectionEventArgs(C));
        }

        /// <summary>
        /// Adding Controls using Designer is not supported
        /// </summary>
        /// 
        public int Add(ControlComponent C)
        {
            int returnValue = List.Add(C);
            OnComponentAdded(new ControlComponentCollectionEventArgs(C));
            return returnValue;
        }

        /// <summary>
        /// Adding Controls using Designer is not supported
        /// </summary>
        /// 
        public void AddRange(ControlComponent[] C)
        {
            foreach (ControlComponent item in C)
            {
                List.Add(item);
                OnComponentAdded(new ControlComponentCollectionEventArgs(item));
            }
        }

        /// <summary>
        /// Adding Controls using Designer is not supported
        /// </summary>
        public void Insert(int index, ControlComponent C)
        {
            List.Insert(index, C);
            OnComponentAdded(new ControlComponentCollectionEventArgs(C));
        }

        /// <summary>
        /// Get an specific item
        /// </summary>
        public ControlComponent this[int index]
        {
            get
            {
                return (ControlComponent)List[index];
            }
        }
    }

    [System.Serializable]
    [System.ComponentModel.DesignTimeVisible(false)]
    public class MenuItemComponent : System.ComponentModel.Component
    {
        private System.Windows.Forms.Button _control;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        public MenuItemComponent(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public MenuItemComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        [System.ComponentModel.DefaultValue(null)]
        public System.Windows.Forms.Button control
        {
            get
            {
                return _control;
            }
            set
            {
                _control = value;
            }
        }
    }
    //EventArgs
    public class MenuItemComponentCollectionEventArgs : System.EventArgs
    {
        public MenuItemComponent component;
        public MenuItemComponentCollectionEventArgs(MenuItemComponent a_component)
            : base()
        {
            component = a_component;
        }
    }
    //Collection
    public class MenuItemComponentCollection : System.Collections.CollectionBase
    {
        private MenuItemComponentCollectionEventHandler ComponentAddedHandler;
        private MenuItemComponentCollectionEventHandler ComponentRemovedHandler;

        public event MenuItemComponentCollectionEventHandler ComponentAdded
        {
            add
            {
                Monitor.Enter(this);
                ComponentAddedHandler += value;
                Monitor.Exit(this);
            }
            remove
            {
                Monitor.Enter(this);
                ComponentAddedHandler -= value;
                Monitor.Exit(this);
            }
        }

        public event MenuItemComponentCollectionEventHandler ComponentRemoved
        {
            add
            {
                Monitor.Enter(this);
                ComponentRemovedHandler += value;
                Monitor.Exit(this);
            }
            remove
            {
                Monitor.Enter(this);
                ComponentRemovedHandler -= value;
                Monitor.Exit(this);
            }
        }

        protected void OnComponentAdded(MenuItemComponentCollectionEventArgs e)
        {
            if (ComponentAddedHandler != null)
                ComponentAddedHandler(this, e);
        }

        protected void OnComponentRemoved(MenuItemComponentCollectionEventArgs e)
        {
            if (ComponentRemovedHandler != null)
                ComponentRemovedHandler(this, e);
        }

        public void Remove(MenuItemComponent C)
        {
            List.Remove(C);
            OnComponentRemoved(new MenuItemComponentCollectionEventArgs(C));
        }

        public int Add(MenuItemComponent C)
        {
            int returnValue = List.Add(C);
            OnComponentAdded(new MenuItemComponentCollectionEventArgs(C));
            return returnValue;
        }

        public void AddRange(MenuItemComponent[] C)
        {
            foreach (MenuItemComponent item in C)
            {
                List.Add(item);
                OnComponentAdded(new MenuItemComponentCollectionEventArgs(item));
            }
        }
        public void Insert(int index, MenuItemComponent C)
        {
            List.Insert(index, C);
            OnComponentAdded(new MenuItemComponentCollectionEventArgs(C));
        }

        public MenuItemComponent this[int index]
        {
            get
            {
                return (MenuItemComponent)List[index];
            }
        }
    }

    [System.Serializable]
    [System.ComponentModel.DesignTimeVisible(false)]
    public class ToolBarButtonComponent : System.ComponentModel.Component
    {
        private System.Windows.Forms.Button _control;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        public ToolBarButtonComponent(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public ToolBarButtonComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        [System.ComponentModel.DefaultValue(null)]
        public System.Windows.Forms.Button control
        {
            get
            {
                return _control;
            }
            set
            {
                _control = value;
            }
        }
    }

    public class ToolBarButtonComponentCollectionEventArgs : System.EventArgs
    {
        public ToolBarButtonComponent component;
        public ToolBarButtonComponentCollectionEventArgs(ToolBarButtonComponent a_component)
            : base()
        {
            component = a_component;
        }
    }

    /// <summary>
    /// Summary description for ToolBarButtonComponentCollection.
    /// </summary>
    /// 
    public class ToolBarButtonComponentCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Event handlers for ComponentAdded and ComponentRemoved events
        /// </summary>
        private ToolBarButtonComponentCollectionEventHandler ComponentAddedHandler;
        private ToolBarButtonComponentCollectionEventHandler ComponentRemovedHandler;

        /// <summary>
        /// Will be fired when this collection gets a new item added
        /// </summary>
        public event ToolBarButtonComponentCollectionEventHandler ComponentAdded
        {
            add
            {
                Monitor.Enter(this);
                ComponentAddedHandler += value;
                Monitor.Exit(this);
            }
            remove
            {
                Monitor.Enter(this);
                ComponentAddedHandler -= value;
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Will be fired when a item is removed from the collection
        /// </summary>
        public event ToolBarButtonComponentCollectionEventHandler ComponentRemoved
        {
            add
            {
                Monitor.Enter(this);
                ComponentRemovedHandler += value;
                Monitor.Exit(this);
            }
            remove
            {
                Monitor.Enter(this);
                ComponentRemovedHandler -= value;
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Fire an Event when something is added
        /// </summary>
        /// 
        protected void OnComponentAdded(ToolBarButtonComponentCollectionEventArgs e)
        {
            if (ComponentAddedHandler != null)
                ComponentAddedHandler(this, e);
        }

        /// <summary>
        /// Fire an Event when something is removed
        /// </summary>
        protected void OnComponentRemoved(ToolBarButtonComponentCollectionEventArgs e)
        {
            if (ComponentRemovedHandler != null)
                ComponentRemovedHandler(this, e);
        }

        /// <summary>
        /// Remove an specific item
        /// </summary>
        /// 
        public void Remove(ToolBarButtonComponent C)
        {
            List.Remove(C);
            //Fire the event
            OnComponentRemoved(new ToolBarButtonComponentCollectionEventArgs(C));
        }

        /// <summary>
        /// Adding Controls using Designer is not supported
        /// </summary>
        /// 
        public int Add(ToolBarButtonComponent C)
        {
            int returnValue = List.Add(C);
            OnComponentAdded(new ToolBarButtonComponentCollectionEventArgs(C));
            return returnValue;
        }

        /// <summary>
        /// Adding Controls using Designer is not supported
        /// </summary>
        /// 
        public void AddRange(ToolBarButtonComponent[] C)
        {
            foreach (ToolBarButtonComponent item in C)
            {
                List.Add(item);
                OnComponentAdded(new ToolBarButtonComponentCollectionEventArgs(item));
            }
        }

        /// <summary>
        /// Adding Controls using Designer is not supported
        /// </summary>
        public void Insert(int index, ToolBarButtonComponent C)
        {
            List.Insert(index, C);
            OnComponentAdded(new ToolBarButtonComponentCollectionEventArgs(C));
        }

        /// <summary>
        /// Get an specific item
        /// </summary>
        public ToolBarButtonComponent this[int index]
        {
            get
            {
                return (ToolBarButtonComponent)List[index];
            }
        }
    }
}
