/*
 * Edits the site and station code that identify this client and saves them as StationInfo to
 * License.xml in the system setup directory. Both text boxes force upper case. The stationInfo
 * property moves values in and out of the boxes without checking them. OK validates that both
 * values are non-empty, writes the file, and then closes the hosting form with OK, while Cancel
 * closes it without writing. setReadOnly lets a caller show the values while blocking edits.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

using lib.data;
using lib.exception;
using lib.ui.form;
using lib.ui.control;
using lib.info;
using lib.service;
using lib.util;

namespace lib.ui.appform {
    /// <summary>
    /// 授權碼信息視圖。
    /// </summary>
    public class UIViewLicenseInfo : UIView {
        /// <summary>
        /// 站號。
        /// </summary>
        protected UILabel uiLabel5;
        /// <summary>
        /// 站。
        /// </summary>
        protected UILabel uiLabel1;
        /// <summary>
        /// 取消。
        /// </summary>
        protected UIButton btnCancel;
        /// <summary>
        /// 確定。
        /// </summary>
        protected UIButton btnOK;

        private UITextBox txtSite;
        private UITextBox txtStation;

        private System.ComponentModel.Container components;

        /// <summary>
        /// 構建授權碼信息視圖。
        /// </summary>
        public UIViewLicenseInfo() {
            InitializeComponent();
        }
        /// <summary>
        /// 釋放資源。
        /// </summary>
        /// <param name="disposing">釋放。</param>
        protected override void Dispose(bool disposing) {
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this.uiLabel5 = new UILabel();
            this.uiLabel1 = new UILabel();
            this.txtSite = new UITextBox();
            this.txtStation = new UITextBox();
            this.btnCancel = new UIButton();
            this.btnOK = new UIButton();
            this.SuspendLayout();
            // 
            // uiLabel5
            // 
            this.uiLabel5.Location = new System.Drawing.Point(8, 32);
            this.uiLabel5.Name = "uiLabel5";
            this.uiLabel5.Size = new System.Drawing.Size(72, 23);
            this.uiLabel5.TabIndex = 11;
            this.uiLabel5.Text = "=StationId";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(8, 4);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(72, 23);
            this.uiLabel1.TabIndex = 10;
            this.uiLabel1.Text = "=Site";
            // 
            // txtSite
            // 
            this.txtSite.CharacterCasing = CharacterCasing.Upper;
            this.txtSite.Location = new System.Drawing.Point(84, 4);
            this.txtSite.Name = "txtSite";
            this.txtSite.Size = new System.Drawing.Size(140, 22);
            this.txtSite.TabIndex = 12;
            this.txtSite.Text = "";
            // 
            // txtStation
            // 
            this.txtStation.CharacterCasing = CharacterCasing.Upper;
            this.txtStation.Location = new System.Drawing.Point(84, 32);
            this.txtStation.Name = "txtStation";
            this.txtStation.Size = new System.Drawing.Size(140, 22);
            this.txtStation.TabIndex = 13;
            this.txtStation.Text = "";
            // 
            // btnCancel
            // 
            this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
            this.btnCancel.Location = new System.Drawing.Point(121, 59);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "=Btn.Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.imageSize = new System.Drawing.Size(24, 24);
            this.btnOK.Location = new System.Drawing.Point(41, 59);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "=Btn.OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // UIViewLicenseInfo
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnCancel,
                                                                          this.btnOK,
                                                                          this.txtStation,
                                                                          this.txtSite,
                                                                          this.uiLabel5,
                                                                          this.uiLabel1});
            this.Name = "UIViewLicenseInfo";
            this.Size = new System.Drawing.Size(236, 92);
            this.ResumeLayout(false);

        }
        #endregion

        //------------------------------------------------------------------------------
        /// <summary>
        /// 設置站。
        /// </summary>
        public StationInfo stationInfo {
            // Builds a fresh StationInfo from the current text on every read, without validation,
            // so empty values can come back.
            get {
                StationInfo rec = new StationInfo();
                rec.site = this.txtSite.Text;
                rec.stationId = this.txtStation.Text;
                return rec;
            }
            set {
                // A null value is ignored and leaves the boxes as they are.
                if(value != null) {
                    this.txtSite.Text = value.site;
                    this.txtStation.Text = value.stationId;
                }
            }
        }
        //------------------------------------------------------------------------------
        private void btnCancel_Click(object sender, EventArgs e) {
            this.FindForm().DialogResult = DialogResult.Cancel;
        }
        //------------------------------------------------------------------------------
        private void btnOK_Click(object sender, EventArgs e) {
            StationInfo station = new StationInfo();
            station.site = this.txtSite.Text;
            station.stationId = this.txtStation.Text;
            // Site is checked first, so if both values are empty the error names Site.
            if(Library.isEmpty(station.site)) {
                throw new AppException("Error.InvalidValue",ClientInfo.msg("Site"));
            }
            if(Library.isEmpty(station.stationId)) {
                throw new AppException("Error.InvalidValue",ClientInfo.msg("StationId"));
            }
            // The file is written only after both checks pass, and DialogResult is set only after
            // the write returns, so a failed write leaves the dialog open.
            Library.writeXmlFile(AppInfo.DirectorySystemSetup + @"/License.xml",station);
            this.FindForm().DialogResult = DialogResult.OK;
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// 設置站是否只讀。
        /// </summary>
        /// <param name="a_readonly">true=只讀/false=可讀寫。</param>
        public void setReadOnly(Boolean a_readonly) {
            // Read-only boxes still let OK validate and rewrite the values they show.
            this.txtSite.ReadOnly = a_readonly;
            this.txtStation.ReadOnly = a_readonly;
        }
    }
}
