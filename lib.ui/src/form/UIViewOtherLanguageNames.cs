/*
 * Edits one name in English, Traditional Chinese and Simplified Chinese. loadNames parses an XML
 * string through Names and fills txtEng, txtBig5 and txtGb from it. saveNamesToXml builds a fresh
 * Names from the three boxes and returns its XML. OK and Cancel only set the hosting form's
 * DialogResult, and Escape triggers Cancel. The caller loads names before showing the view and
 * saves them after OK.
 */
using System.ComponentModel;
using System.Windows.Forms;
using lib.ui.control;
using lib.util;

 
namespace lib.ui.form
{
	public class UIViewOtherLanguageNames : UIView
	{
        
        #region Constructors

        public UIViewOtherLanguageNames()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Functions
         
        #endregion

        #region Component Designer generated code
          
        private UILabel uiLabel1;
        private UILabel uiLabel2;
        private UILabel uiLabel3;
        private UITextBox txtEng;
        /// <summary>
        /// txtOK is the OK button and is wired to txtOK_Click.
        /// </summary>
        private UIButton txtOK;
        private System.ComponentModel.Container components;
        private UIButton btnCancel;
        /// <summary>
        /// txtBig5 sits on the row labelled 繁體中文 by uiLabel3, and txtGb on the row labelled 简体中文 by
        /// uiLabel2, so label numbers do not follow screen order.
        /// </summary>
        private UITextBox txtBig5;
        private UITextBox txtGb;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

         
		private void InitializeComponent()
		{
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.uiLabel2 = new lib.ui.control.UILabel();
            this.uiLabel3 = new lib.ui.control.UILabel();
            this.txtEng = new lib.ui.control.UITextBox();
            this.txtBig5 = new lib.ui.control.UITextBox();
            this.txtGb = new lib.ui.control.UITextBox();
            this.txtOK = new lib.ui.control.UIButton();
            this.btnCancel = new lib.ui.control.UIButton();
            this.SuspendLayout();
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(4, 8);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.TabIndex = 0;
            this.uiLabel1.Text = "English";
            // 
            // uiLabel2
            // 
            this.uiLabel2.Location = new System.Drawing.Point(4, 64);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.TabIndex = 1;
            this.uiLabel2.Text = "简体中文";
            // 
            // uiLabel3
            // 
            this.uiLabel3.Location = new System.Drawing.Point(4, 36);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.TabIndex = 2;
            this.uiLabel3.Text = "繁體中文";
            // 
            // txtEng
            // 
            this.txtEng.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            |System.Windows.Forms.AnchorStyles.Right)));
            this.txtEng.Location = new System.Drawing.Point(108, 8);
            this.txtEng.Name = "txtEng";
            this.txtEng.Size = new System.Drawing.Size(388, 20);
            this.txtEng.TabIndex = 3;
            this.txtEng.Text = "";
            // 
            // txtBig5
            // 
            this.txtBig5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            |System.Windows.Forms.AnchorStyles.Right)));
            this.txtBig5.Location = new System.Drawing.Point(108, 36);
            this.txtBig5.Name = "txtBig5";
            this.txtBig5.Size = new System.Drawing.Size(388, 20);
            this.txtBig5.TabIndex = 4;
            this.txtBig5.Text = "";
            // 
            // txtGb
            // 
            this.txtGb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            |System.Windows.Forms.AnchorStyles.Right)));
            this.txtGb.Location = new System.Drawing.Point(108, 64);
            this.txtGb.Name = "txtGb";
            this.txtGb.Size = new System.Drawing.Size(388, 20);
            this.txtGb.TabIndex = 5;
            this.txtGb.Text = "";
            // 
            // txtOK
            // 
            this.txtOK.imageSize = new System.Drawing.Size(24, 24);
            this.txtOK.Location = new System.Drawing.Point(180, 96);
            this.txtOK.Name = "txtOK";
            this.txtOK.Size = new System.Drawing.Size(75, 28);
            this.txtOK.TabIndex = 6;
            this.txtOK.Text = "=Btn.OK";
            this.txtOK.Click += new System.EventHandler(this.txtOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
            this.btnCancel.Location = new System.Drawing.Point(264, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 28);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "=Btn.Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ViewOtherLanguageNames
            // 
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtOK);
            this.Controls.Add(this.txtGb);
            this.Controls.Add(this.txtBig5);
            this.Controls.Add(this.txtEng);
            this.Controls.Add(this.uiLabel3);
            this.Controls.Add(this.uiLabel2);
            this.Controls.Add(this.uiLabel1);
            this.Name = "ViewOtherLanguageNames";
            this.Size = new System.Drawing.Size(512, 132);
            this.FormKeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewOtherLanguageNames_FormKeyDown);
            this.ResumeLayout(false);

		}

        #endregion

        #region Event Handler

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            FindForm().DialogResult = DialogResult.Cancel;
        }

        private void txtOK_Click(object sender, System.EventArgs e)
        {
            FindForm().DialogResult = DialogResult.OK;
        }
        #endregion
        /// <summary>
        /// KeyCode ignores modifier keys, so Escape together with Shift or Ctrl also cancels.
        /// </summary>
        private void ViewOtherLanguageNames_FormKeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Escape)
            {
                btnCancel.PerformClick();
            }
        }
        #region Public Functions
        
        /// <summary>
        /// The parsed Names object is not kept, so only the three text boxes carry its values
        /// forward.
        /// </summary>
        public void loadNames(string a_xml)
        {
            Names lNames = new Names(a_xml);
            txtBig5.Text = lNames.big5;
            txtEng.Text = lNames.eng;
            txtGb.Text = lNames.gb;
        }

        public string saveNamesToXml()
        { 
            // Because a new Names is built here, nothing from the XML given to loadNames reaches
            // the output except what the boxes now hold.
            Names lNames = new Names(); 
            lNames.big5 = txtBig5.Text;
            lNames.eng = txtEng.Text;
            lNames.gb = txtGb.Text;

            return lNames.toXml();
        }
        #endregion
    }
}
