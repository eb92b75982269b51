/*
 * Shows upload status rows for interface files, opens an upload dialog for a chosen row, and
 * exports trade or cash-move files for a picked date. initializeUI stores the server date in today
 * and fills both grids through refreshGrid, which reloads tableData and tableLog by merging query
 * results into the shared dataSet. A click on a row's action link runs the process dialog, raises
 * AfterFileProcessed if the dialog reports success, then calls refreshGrid again. Each export
 * button looks up its download settings, has the report service run a script that builds the file
 * on the server, then downloads it to the path the user chose.
 */
using System;
using System.Data;
using System.Windows.Forms;
using lib.data;
using lib.info;
using lib.service;
using lib.ui.control;
using lib.ui.form;
using lib.util;

namespace lib.ui.appform
{
	public partial class ViewInterfaceFileUpload : UIFunctionFormView
	{	
		#region Constructor
        public ViewInterfaceFileUpload()
		{
			InitializeComponent();
		}		
		#endregion
		
		# region Event

        /// <summary>
        /// Raised only after the process dialog reports isProcessed; an exception thrown by a
        /// handler is passed to ClientLib.errHandle instead of escaping the link click.
        /// </summary>
        public event EventHandler AfterFileProcessed;
				
		#endregion

		#region Utility
		private void debugOut(Object a_msg, params Object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
		#endregion     
      
		#region Member       
		/// <summary>
		/// Set once in initializeUI and never updated, so later refreshGrid calls keep sending that
		/// same date to the log query.
		/// </summary>
		private DateTime today;
		#endregion
      
      #region Init

        public override void initializeUI()
        {
            base.initializeUI();
            // Taken from the server, not the local clock, so the default export date and the log
            // query follow server time.
            today = ClientLib.getServerSysDate();
            dateTradeDate.Value = today;
            refreshGrid();
        }

		#endregion Init
		
		#region Layout Event

        private void UIViewInterfaceFileUpload_Load(object sender, EventArgs e)
        {

        }
		#endregion

        private void refreshGrid()
        {
            DataTable dtStatus = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetStatus", null);
            // Renamed so Merge fills tableData rather than adding a new table; Clear comes first
            // because tableData has no primary key and Merge would otherwise append duplicates.
            // Columns missing from tableData, such as upload_name and upload_key, are added by
            // Merge, which is why the loop below can read them.
            dtStatus.TableName = tableData.TableName;
            tableData.Clear();
            dataSet.Merge(dtStatus);

            String msg;
            foreach (DataRow row in tableData.Rows)
            {
                msg = row["upload_name"].ToString();
                // Falls back to a localized message keyed by upload_key; for example, an empty
                // upload_name with upload_key "X" shows ClientInfo.msg("UploadKey.X").
                msg = Library.isEmpty(msg) ? ClientInfo.msg("UploadKey." + row["upload_key"].ToString()) : msg;
                row["name"] = msg;

                row["action"] = ClientInfo.msg("Btn.Upload");

                // Upload 10:00 and process 09:00 on the same day gives NotProcessFile; upload
                // 10:00 on one day and process 08:00 the next day is not later, but the dates
                // differ, so it gives DifferentDate.
                if (!Library.isEmpty(row["upload_type"]))
                {
                    if (Library.toDateTime(row["upload_time"]) > Library.toDateTime(row["process_time"]))
                    {
                        row.RowError = ClientInfo.msg("UIViewInterfaceFileUpload.NotProcessFile");
                    }
                    else if (Library.toDateTime(row["upload_time"]).Date != Library.toDateTime(row["process_time"]).Date)
                    {
                        row.RowError = ClientInfo.msg("UIViewInterfaceFileUpload.DifferentDate");
                    }
                }
            }

            ParameterRow param = new ParameterRow();
            param.addParameter("today", today);
            DataTable dtLog = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetLog", param);
            dtLog.TableName = tableLog.TableName;
            foreach (DataRow row in dtLog.Rows)
            {
                // A null success_cnt is skipped; only an explicit zero flags the log row.
                if (!row.IsNull("success_cnt") && Library.toInt(row["success_cnt"]) == 0)
                {
                    row.RowError = ClientInfo.msg("Msg.RecUploaded", "0");
                }
            }
            // Accepted before the merge so the merged rows carry no pending changes; the final
            // AcceptChanges does the same for the name and action values written into tableData
            // above.
            dtLog.AcceptChanges();
            tableLog.Clear();
            dataSet.Merge(dtLog);
            dataSet.AcceptChanges();
        }

        private void gsAction_LinkClicked(object sender, lib.ui.events.UIGridCellEventArgs e)
        {
            // With no selected row the click does nothing, not even a refresh.
            DataRow uploadRow = gridData.getSelectedRow();
            if (uploadRow != null)
            {
                UIViewInterfaceFileUploadProcess processView = new UIViewInterfaceFileUploadProcess();
                processView.setUploadInfo(uploadRow);
                processView.ShowDialog(this);

                if (processView.isProcessed)
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        if (AfterFileProcessed != null)
                        {
                            AfterFileProcessed(this, EventArgs.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLib.errHandle(this, ex);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                processView.Dispose();
                // Runs whether or not the file was processed, so the status and log grids show
                // what the dialog left behind.
                refreshGrid();
            }
        }

        /// <summary>
        /// Returns the first matching settings row and throws when the key has none, so neither
        /// export starts without download_type and download_program.
        /// </summary>
        private DataRow getDownloadInfo(String a_download_key)
        {
            ParameterRow param = new ParameterRow();
            param.addParameter("download_key", a_download_key);
            DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetDownloadInfo", param);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("Download Key Not Found : " + a_download_key);
            }
            return dt.Rows[0];
        }

        private void btnExportTrade_Click(object sender, EventArgs e)
        {
            String exportType = "trade";
            String tradeRptName = "trade_export";
            String tableDate = dateTradeDate.Value.ToString("yyyyMMdd");
            // Suggested name is site_id, report name and date, such as site_trade_export_yyyyMMdd;
            // the server-side name below drops site_id and gets download_type as its extension.
            saveFileDialog.FileName = AppInfo.CurrentSecuritySession.site_id + "_" + tradeRptName + "_" + tableDate;
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                DataRow export = getDownloadInfo(exportType);
                String downloadType = export["download_type"].ToString();
                String downloadScript = export["download_program"].ToString();
                String downloadFile = tradeRptName + "_" + tableDate + "." + downloadType;

                IReportService proxy = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);

                ParameterRow param = new ParameterRow();
                param.addParameter("a_export_type", downloadType);
                param.addParameter("a_date", tableDate);
                param.addParameter("a_file", downloadFile);
                proxy.runFoxScript(downloadScript, param);
                // The file is read from the server's interface_file/export folder under the name
                // the script was told to write.
                Library.writeBinaryFile(saveFileDialog.FileName, proxy.downloadFile("interface_file/export", downloadFile));
                ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", btnExportTrade.Text));
            }
        }

        /// <summary>
        /// Same steps as the trade export, differing only in the download key and report name.
        /// </summary>
        private void btnExportCashMove_Click(object sender, EventArgs e)
        {
            String exportType = "cash_move";
            String cashMoveRptName = "cash_move_export";
            String tableDate = dateTradeDate.Value.ToString("yyyyMMdd");
            saveFileDialog.FileName = AppInfo.CurrentSecuritySession.site_id + "_" + cashMoveRptName + "_" + tableDate;
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                DataRow export = getDownloadInfo(exportType);
                String downloadType = export["download_type"].ToString();
                String downloadScript = export["download_program"].ToString();
                String downloadFile = cashMoveRptName + "_" + tableDate + "." + downloadType;

                IReportService proxy = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);

                ParameterRow param = new ParameterRow();
                param.addParameter("a_export_type", downloadType);
                param.addParameter("a_date", tableDate);
                param.addParameter("a_file", downloadFile);
                proxy.runFoxScript(downloadScript, param);
                Library.writeBinaryFile(saveFileDialog.FileName, proxy.downloadFile("interface_file/export", downloadFile));
                ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", btnExportCashMove.Text));
            }
        }
    }
}
