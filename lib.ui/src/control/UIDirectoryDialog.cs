/*
 * Component that shows the Windows folder picker from code and exposes the chosen path.
 * Description, ShowDialog and FullPath are forwarded to a nested FolderNameEditor subclass, since
 * the FolderBrowser it wraps is a protected nested class reachable only from types derived from
 * FolderNameEditor. Call ShowDialog, then read FullPath.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using lib.util;

namespace lib.ui.control {
    public class UIDirectoryDialog : Component {
        private Container components;
        private GetDirBrowser browser = new GetDirBrowser();

        /// <summary>
        /// Adding itself to the designer container makes the container dispose this component when
        /// the container is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIDirectoryDialog(System.ComponentModel.IContainer container) {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIDirectoryDialog() {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogResult ShowDialog(Control a_control) {
            // The form that ClientLib.findForm returns for a_control becomes the dialog owner, so
            // the picker opens modal over that form.
            return browser.ShowDialog(ClientLib.findForm(a_control));
        }

        public string Description {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return browser.Description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                browser.Description = value;
            }
        }

        public string FullPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Reads the browser's DirectoryPath, which holds the folder picked in the last
                // ShowDialog call.
                return browser.FullPath;
            }
        }

        private class GetDirBrowser : FolderNameEditor {

            // _folderBrowserがhideになっているため、自前で用意
            private FolderNameEditor.FolderBrowser fBrowser;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public GetDirBrowser() {
                // One FolderBrowser is created per wrapper and reused for every ShowDialog call,
                // so Description carries over between calls.
                fBrowser = new FolderNameEditor.FolderBrowser();
            }

            public string Description {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get {
                    return fBrowser.Description;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set {
                    fBrowser.Description = value;
                }
            }

            public string FullPath {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get {
                    return fBrowser.DirectoryPath;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DialogResult ShowDialog(IWin32Window owner) {
                return fBrowser.ShowDialog(owner);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            ~GetDirBrowser(){
                // The browser is released here, when the garbage collector finalizes this wrapper.
                fBrowser.Dispose();
            }
        }
    }
}
