/*
 * Holds the client's process-wide session state as static members and puts lazily filled caches in
 * front of the server-side DB engine for lookups, code tables, report criteria, user groups,
 * system settings and features. The expected order is initSetting to prepare the service host,
 * then initSetupSetting to create CurrentDBEngine. After that, every lazy getter can query through
 * the engine. initStationPreloadCache can fill several caches at once from a preloaded result, so
 * the matching getters skip their queries. Each cache stays filled until a reset method nulls it,
 * and lookupTable reshapes rows per key before returning them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;
using lib.util;
using lib.data;
using lib.service;
using lib.icons;

namespace lib.info {
    /// <summary>
    /// All members except initClientSetting are static, so this state is shared across the whole
    /// client process.
    /// </summary>
    public class ClientInfo {
        public static DBEngineCache CurrentDBEngine = null;
        public static string CurrentLogonUser = "CLIENT";
        /// <summary>
        /// Loaded on first read with the user's group codes from the ClientInfo.GetUserGroups
        /// query, and kept until resetLoginUserCache or initStationPreloadCache replaces it;
        /// changing CurrentLogonUser alone does not refresh it.
        /// </summary>
        public static string[] CurrentLogonUserGroups {
            [MethodImpl(MethodImplOptions.NoInlining)]  
            get {
                if( _currentLogonUserGroups == null ) {
                    ParameterRow tmp_prow = new ParameterRow();
                    tmp_prow.addParameter( "user_code", CurrentLogonUser);
                    DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetUserGroups", tmp_prow);
                    _currentLogonUserGroups = getLogonUserGroups(dt);
                }
                return _currentLogonUserGroups;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]      
        private static string[] getLogonUserGroups(DataTable a_table) {
            // Copies the usergroup_code column of each row in order; an empty table gives an empty
            // array, which is not null, so the query is not repeated.
            string[] ret = new string[a_table.Rows.Count];
            for(int i = 0; i< ret.Length ; i++) {
                ret[i] = a_table.Rows[i]["usergroup_code"].ToString();
          }
          return ret;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]          
        public static string getLogonUserRemark(string a_key) {
            if( userRemarkCache == null ) {
               ISecurityService t_security_service = (ISecurityService)ObjectRepository.getServerService( ServiceNames.SECURITY);
               userRemarkCache = t_security_service.getUserRemarks();
            }
            return (string)userRemarkCache[a_key];
        }
        
        
        public static string CurrentLanguage = "eng";
        public static string CurrentStation = null;
        public static string CurrentStationRemark = null;
        public static string CurrentConnectMode = null;
        public static System.Drawing.Icon IconForm = null;
        public static LookupTableProcesser LookupProcesser = null;
        public static IClientSetupSetting ClientSetupSetting = null;
        public static IIconLib CurrentIconLibrary = new IconLib();
        
        /// <summary>
        /// Cached after the first query; an empty GetBaseCcy result caches the empty string, which
        /// counts as loaded, so the query is not repeated.
        /// </summary>
        public static string BaseCcy {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (_baseCcy == null) {
                    DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetBaseCcy", null);
                    if (dt.Rows.Count > 0) {
                        _baseCcy = dt.Rows[0]["ccy"].ToString();
                    } else {
                        _baseCcy = "";
                    }
                }
                return _baseCcy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _baseCcy = value;
            }
        }

        /// <summary>
        /// Built from the SystemFeature.Get rows on first read unless initStationPreloadCache
        /// already set it; resetSystemFeature forces a rebuild on the next read.
        /// </summary>
        public static SystemFeature CurrentFeature {
            [MethodImpl(MethodImplOptions.NoInlining)]	
            get {
                if (systemFeatureCache == null) {
                    systemFeatureCache = new SystemFeature(getSystemFeatureDictionary());
                }
                return systemFeatureCache;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]	
        public static string getStationPasswordPolicy() {
            return AppInfo.getStationPasswordPolicy(CurrentStationRemark);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDictionary getSystemFeatureDictionary() {
            DataTable dt = CurrentDBEngine.retrieveTable("SystemFeature.Get", null);
            return getSystemFeatureDictionary(dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IDictionary getSystemFeatureDictionary(DataTable a_table) {
            // Later rows with the same feature_key overwrite earlier ones, so the last row wins.
            IDictionary featureDict = new Hashtable();
            foreach (DataRow drv in a_table.Rows) {
                featureDict[drv["feature_key"].ToString()] = drv["feature_value"].ToString();
            }
            return featureDict;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void initClientSetting(DataSet a_dataset) {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void initStationPreloadCache(IDictionary a_result) {
            {
                DataTable tmp_table = (DataTable) a_result["system_setting"];
                if( tmp_table != null ) {
                    // Only the first row is kept, so a supplied system_setting table must have at
                    // least one row.
                    systemSettingCache = tmp_table.Rows[0];
                }

                tmp_table = (DataTable)a_result["system_feature"];
                if (tmp_table != null) {
                    systemFeatureCache = new SystemFeature(getSystemFeatureDictionary(tmp_table));
                }
                tmp_table = (DataTable) a_result["base_ccy"];
                if (tmp_table != null) {
                    _baseCcy = tmp_table.Rows.Count > 0 ? tmp_table.Rows[0]["ccy"].ToString() : string.Empty;
                }
                tmp_table = (DataTable)a_result["user_group"];
                if (tmp_table != null) {
                    _currentLogonUserGroups = getLogonUserGroups(tmp_table);
                }

                userRemarkCache = (IDictionary)a_result["user_remark"];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow systemSetting() {
            if( systemSettingCache == null ) {
                 systemSettingCache = CurrentDBEngine.retrieveTable("SystemSetting.Get", null).Rows[0];
            }
            return systemSettingCache;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void resetLoginUserCache()
        {
            _currentLogonUserGroups = null;
            userRemarkCache = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void resetSystemSetting()
        {
            systemSettingCache = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void resetSystemFeature()
        {
            systemFeatureCache = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void initSetting() {
            AppInfo.initSetting();
            ObjectRepository.initServiceHost();
            Library.logMessage( "ClientInfo",  "Current CLR Version = " + Environment.Version);
            Library.showInstalledCLR();
			Library.showAssemblyInfo("ClientInfo");
        }	
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static IDictionary initSetupSetting()
		{
			IDBEngine t_db_engine = (IDBEngine)ObjectRepository.getServerService( ServiceNames.DB_ENGINE);
			CurrentDBEngine = new DBEngineCache(t_db_engine);
			if (ClientSetupSetting != null) {
				return (IDictionary)ClientSetupSetting.initSetupSetting();
			} else {
				return null;
			}
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable syslookupTable( string a_sub_key) {
            return syslookupTable( CurrentLanguage, a_sub_key, true );
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable syslookupTable(string a_sub_key, bool a_process_lookup)
        {
           return syslookupTable( CurrentLanguage, a_sub_key, a_process_lookup);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable syslookupTable( string a_language, string a_sub_key) {
            return syslookupTable( a_language, a_sub_key, true );
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable syslookupTable( string a_language, string a_sub_key, bool a_process_lookup) {
            return lookupTable(a_language, "SYS_LOOKUP", null, Library.lookupCondSqlParameterRow(a_sub_key) , a_process_lookup);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setSyslookupStationCache( string a_sub_key, DataTable a_table) {
            setLookupStationCache("SYS_LOOKUP", null, Library.lookupCondSqlParameterRow(a_sub_key) , a_table);
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setLookupStationCache( string a_key, ParameterRow a_row, SqlParameterRow a_replace_row) {
            setLookupStationCache(a_key, a_row, a_replace_row, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setLookupStationCache( string a_key, ParameterRow a_row, SqlParameterRow a_replace_row, DataTable a_table) {
            // The caller's parameters are merged into a fresh row with sys_current_user added,
            // giving the same parameter set that lookupTable builds for the same key.
            ParameterRow tmp_prow = new ParameterRow();
            if( a_row != null) tmp_prow.addParameter( a_row);
            tmp_prow.addParameter( "sys_current_user", ClientInfo.CurrentLogonUser);
            CurrentDBEngine.setLookupTableStationCache(a_key, tmp_prow, a_replace_row, a_table);
            // With no table supplied, a lookup whose definition has cache set to Y also has its
            // cached copy removed. lookup is reached only when a_table is null, and then it throws
            // if a_key has no definition.
            if( a_table == null 
               && lookup(a_key)["cache"].ToString() == "Y" ) {
               CurrentDBEngine.removeLookupCache(a_key, tmp_prow, a_replace_row);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable lookupTable( string a_language, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row, bool a_process_lookup) {
            ParameterRow tmp_prow = new ParameterRow();
            if( a_row != null) tmp_prow.addParameter( a_row);
            tmp_prow.addParameter( "sys_current_user", ClientInfo.CurrentLogonUser);

            DataTable tmp_table = CurrentDBEngine.retrieveLookupTable(a_key, tmp_prow, a_replace_row);

			if ( a_process_lookup) {
				if (a_key == "SYS_LOOKUP") {
					Library.processSysLookupTable( a_language, tmp_table);
                } else if( a_key == "CODE_TABLE") {
                    foreach( DataRow row in tmp_table.Rows) {
                        // Prefixes each description with its code: key A with description Alpha
                        // becomes "A - Alpha", and an empty description leaves just "A".
                        row["description"] = row["code_table_key"] + (Library.isEmpty(row["description"])? "" : " - " + row["description"]);
                    }
                    // AcceptChanges marks the rewritten rows as unchanged, so the table reports no
                    // pending edits for them.
                    tmp_table.AcceptChanges();
                } else if( a_key == "USER_REMARK") {
                    foreach( DataRow row in tmp_table.Rows) {
                        // Replaces each name with the localized message for Lookup.USER_REMARK
                        // followed by the row's remark code.
                        row["name"] = ClientInfo.msg("Lookup.USER_REMARK." + row["remark_code"]);
                    }
                    tmp_table.AcceptChanges();
				}
                if( ClientInfo.LookupProcesser != null) {
                    ClientInfo.LookupProcesser.processLookupTable( a_key, tmp_table);
                }
                // This final AcceptChanges also covers whatever the LookupProcesser hook changed.
                tmp_table.AcceptChanges();
            }
            return tmp_table;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable lookupTable( string a_key, ParameterRow a_row, SqlParameterRow a_replace_row) {
            return lookupTable( CurrentLanguage, a_key, a_row, a_replace_row, true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable lookupTableSchema( string a_key) {
            return CurrentDBEngine.retrieveLookupTableSchema(a_key, new SqlParameterRow());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable lookupTableSchema( string a_key, SqlParameterRow a_sql_param) {
            return CurrentDBEngine.retrieveLookupTableSchema(a_key, a_sql_param);
        }

        private static IDictionary lookupCache = null;
        private static IDictionary lookupParamCache = null;
        private static IDictionary controlMasterCache = new Hashtable();
        private static IDictionary controlValidatorCache = new Hashtable();
        private static IDictionary reportCriteriaCache = new Hashtable();
        private static IDictionary codeTableCache = new Hashtable();
        private static IDictionary userRemarkCache = null;
        private static SystemFeature systemFeatureCache = null;
        private static DataRow systemSettingCache = null;
        private static string _baseCcy = null;

        private static string[] _currentLogonUserGroups = null;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow controlMasterTableInfo( string a_key) {
            // The first row is read without a check, so the engine must return at least one row; a
            // found row is cached per key and no method clears it.
            DataRow tmp_row = controlMasterCache[a_key] as DataRow;
            if( tmp_row == null) {
                DataTable tmp_table = CurrentDBEngine.retrieveControlMasterInfo( a_key);
                tmp_row = tmp_table.Rows[0];
                controlMasterCache[a_key] = tmp_row;
            }
            return tmp_row;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow lookup( string a_key) {
            if( lookupCache == null) {
                // Built once from the LookupProcesser definition table, keyed by type_id, so
                // LookupProcesser must be set before the first call.
                lookupCache = Library.getFileSetting( ClientInfo.LookupProcesser.getLookupDataTable(), "type_id");
            }
            DataRow tmp_row = lookupCache[a_key] as DataRow;
            if (tmp_row == null) {
                throw new Exception("Lookup Key Cannot Be Found : " + a_key);
            }
            return tmp_row;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList lookupParam( string a_key) {
            if( lookupParamCache == null) {
                DataTable tmp_table = ClientInfo.LookupProcesser.getLookupParamDataTable();
                lookupParamCache = Library.getFileSettingList( tmp_table, "type_id");
            }
            // An unknown key gives null here, whereas lookup throws.
            return lookupParamCache[a_key] as IList;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string msg(string a_key, params string[] a_param) {
            return Library.msg(CurrentLanguage, a_key, a_param);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDataTableValidator controlValidator(string a_key) {
            IDataTableValidator ret = null;

            // Contains is used instead of a null test, so a key with no rule caches null and the
            // DB is not asked again.
            if (controlValidatorCache.Contains(a_key)) {
                ret = controlValidatorCache[a_key] as IDataTableValidator;
            } else {
                string tmp_source_code = CurrentDBEngine.getControlValidationRule(a_key);
                if (!Library.isEmpty(tmp_source_code)) {
                    string[] tmp_reference_list =
                    new string[] {"System.Data.dll", 
														"lib.common.dll",
														"lib.client.dll",
														};
                    // The rule text is compiled at run time against the listed assemblies, and the
                    // class named control.validator.ControlValidator_ plus the key is
                    // instantiated; the source must define that type and implement
                    // IDataTableValidator.
                    ret = (IDataTableValidator)ScriptCompiler.createInstance("control.validator.ControlValidator_" + a_key, tmp_source_code, tmp_reference_list);

                }
                controlValidatorCache[a_key] = ret;
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Collections.IEnumerable reportParam( string a_key) {
            ReportCriteria tmp_criteria = reportCriteria(a_key);
            if (tmp_criteria.reportParam != null) {
                return tmp_criteria.reportParam.Rows;
            }
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Collections.IEnumerable reportSort(string a_key) {
            ReportCriteria tmp_criteria = reportCriteria(a_key);
            if (tmp_criteria.reportSort != null) {
                return tmp_criteria.reportSort.Rows;
            }
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReportCriteria reportCriteria(string a_key) {
            // Only non-null criteria are cached, so a key with no criteria is queried again on
            // every call.
            ReportCriteria ret = reportCriteriaCache[a_key] as ReportCriteria;
            if (ret == null) {
                ret = CurrentDBEngine.retrieveReportCriteria(a_key, CurrentLanguage);
                if (ret != null) {
                    reportCriteriaCache[a_key] = ret;
                }
            }
            return ret;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point getCenterFormLocation(Form a_control, Form a_parent) {
            int locationX, locationY, controlWidth, controlHeight;
            locationX = a_parent.Location.X + a_parent.Size.Width / 2;
            locationY = a_parent.Location.Y + a_parent.Size.Height / 2;

            controlWidth = locationX - a_control.Size.Width / 2;
            controlHeight = locationY - a_control.Size.Height / 2;

            if (controlWidth < 0) {
                controlWidth = 0;
            }
            if (controlHeight < 0) {
                controlHeight = 0;
            }

            return new Point(controlWidth, controlHeight);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable getCodeTable(string a_codetable_type) {
            DataTable ret = codeTableCache[a_codetable_type] as DataTable;
            if (ret == null) {
                ParameterRow t_row = new ParameterRow();
                t_row.addParameter( "code_table_type", a_codetable_type);
                ret = CurrentDBEngine.retrieveTable("ClientInfo.GetCodeTable", t_row);
                codeTableCache[a_codetable_type] = ret;
            }
            return ret;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HostInfo getConnectHost( string a_host_key) {
            // Returns an empty HostInfo when no connect mode is set, when no CONNECT row matches,
            // or when the matching entry lacks a_host_key.
            HostInfo ret = new HostInfo();
            if (!Library.isEmpty( CurrentConnectMode)) {
                DataTable t_table = getCodeTable( "CONNECT");
                foreach( DataRow row in t_table.Rows) {
                    // Rows of the CONNECT code table are matched by code_table_key against
                    // CurrentConnectMode; value_1 holds name-value pairs whose a_host_key entry
                    // has the form host:port.
                    if( row["code_table_key"].ToString() == CurrentConnectMode) {
                        Library.debugOut( "ClientInfo", "Connect Host For " + a_host_key + "/" + CurrentConnectMode + " = " + row["value_1"]);
                        NameValuePairs tmp_parameters = new NameValuePairs( row["value_1"].ToString());
                        string tmp_value = tmp_parameters[a_host_key];
                        if( !Library.isEmpty( tmp_value)) {
                            // A value of srv:9000 sets serverName to srv and servicePort to 9000;
                            // a value without a colon sets only serverName.
                            string[] tmp_pair = tmp_value.Split( ':');
                            if( tmp_pair.Length >= 1) ret.serverName = tmp_pair[0];
                            if( tmp_pair.Length >= 2) ret.servicePort = Library.toInt(tmp_pair[1]);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// One SecurityService.GetUser query fills both flags together, and a user with no row gets
        /// N for both.
        /// </summary>
        public static string _disableReportPrint = null;
        public static string _disableReportSave = null;
        public static string DisableReportPrint {
            [MethodImpl(MethodImplOptions.NoInlining)]	
            get {
                if (_disableReportPrint == null) {
                    ParameterRow t_row = new ParameterRow();
                    t_row.addParameter( "a_user_code", CurrentLogonUser);
                    DataTable t_table = ClientInfo.CurrentDBEngine.retrieveTable( "SecurityService.GetUser", t_row);
                    if (t_table.Rows.Count > 0) {
                        _disableReportPrint = t_table.Rows[0]["disable_report_print"].ToString();
                        _disableReportSave = t_table.Rows[0]["disable_report_save"].ToString();
                    } else {
                        _disableReportPrint = "N";
                        _disableReportSave = "N";
                    }
                }
                return _disableReportPrint;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _disableReportPrint = value;
            }
        }
        public static string DisableReportSave {
            [MethodImpl(MethodImplOptions.NoInlining)]	
            get {
                // Loading is keyed on _disableReportPrint being null, as in DisableReportPrint, so
                // whichever getter runs first fills both flags.
                if (_disableReportPrint == null) {
                    ParameterRow t_row = new ParameterRow();
                    t_row.addParameter("a_user_code", CurrentLogonUser);
                    DataTable t_table = ClientInfo.CurrentDBEngine.retrieveTable( "SecurityService.GetUser", t_row);
                    if (t_table.Rows.Count > 0) {
                        _disableReportPrint = t_table.Rows[0]["disable_report_print"].ToString();
                        _disableReportSave = t_table.Rows[0]["disable_report_save"].ToString();
                    } else {
                        _disableReportPrint = "N";
                        _disableReportSave = "N";
                    }
                }
                return _disableReportSave;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _disableReportSave = value;
            }
        }
    }
}
