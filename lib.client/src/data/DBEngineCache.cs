using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using lib.info;
using lib.service;
using lib.util;

namespace lib.data
{
    /// <summary>
    /// When calling the DBEngine directly for retrieving control info from sys_control
    /// This class is caching data for speeding up refresh the GUI.
    /// </summary>
    public class DBEngineCache : IDBEngine
    {
        private IDBEngine dbEngine;
        private WaitCallback funcExecuteTransactionAsync;

        private IDictionary sqlSchemaCache = new Hashtable();
        private IDictionary sqlDataCache = new Hashtable();
        private IDictionary lookupSchemaCache = new Hashtable();
        private IDictionary lookupDataCache = new Hashtable();
        private AuditTrailLogger auditLogger;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_db_engine"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DBEngineCache(IDBEngine a_db_engine)
        {
            dbEngine = a_db_engine;
            funcExecuteTransactionAsync = new WaitCallback(executeTransactionAsyncFunc);
        }

        /// <summary>
        /// get sql cache key
        /// </summary>
        /// <param name="a_sql_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_row"></param>
        /// <param name="a_max_record"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getSqlDataCacheKey(string a_sql_key, ParameterRow a_row, SqlParameterRow a_sql_row, int a_max_record)
        {
            return "<key>" + a_sql_key + "</key><param>" + (a_row == null ? "null" : a_row.toDataString()) + "</param><sqlparam>" + (a_sql_row == null ? "null" : a_sql_row.toDataString()) + "</sqlparam><max_record>" + a_max_record + "</max_record>";
        }

        /// <summary>
        /// get sql schema cache key
        /// </summary>
        /// <param name="a_sql_key"></param>
        /// <param name="a_sql_row"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getSqlSchemaCacheKey(string a_sql_key, SqlParameterRow a_sql_row)
        {
            return "<key>" + a_sql_key + "</key><sqlparam>" + (a_sql_row == null ? "null" : a_sql_row.toDataString()) + "</sqlparam>";
        }

        /// <summary>
        /// get lookup data cache key
        /// </summary>
        /// <param name="a_lookup_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_row"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getLookupDataCacheKey(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_row)
        {
            return "<key>" + a_lookup_key + "</key><param>" + (a_row == null ? "null" : a_row.toDataString()) + "</param><sqlparam>" + (a_sql_row == null ? "null" : a_sql_row.toDataString()) + "</sqlparam>";
        }

        /// <summary>
        /// get lookup schema cache key
        /// </summary>
        /// <param name="a_lookup_key"></param>
        /// <param name="a_sql_row"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getLookupSchemaCacheKey(string a_lookup_key, SqlParameterRow a_sql_row)
        {
            return "<key>" + a_lookup_key + "</key><sqlparam>" + (a_sql_row == null ? "null" : a_sql_row.toDataString()) + "</sqlparam>";
        }


        /// <summary>
        /// execute table transaction in DB without cache
        /// </summary>
        /// <param name="a_remote_site"></param>
        /// <param name="a_tran"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public int executeRemoteTransaction(string a_remote_site, Transaction a_tran)
        {
            return dbEngine.executeRemoteTransaction(a_remote_site , a_tran);
        }

        /// <summary>
        /// retrieve datatable from DB without cache
        /// </summary>
        /// <param name="a_remote_site"></param>
        /// <param name="a_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_replace_row"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveRemoteTable(string a_remote_site, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row)
        {
            return dbEngine.retrieveRemoteTable(a_remote_site, a_key, a_row, a_replace_row);
        }

        /// <summary>
        /// execute transaction
        /// </summary>
        /// <param name="a_tran"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int executeTransaction(Transaction a_tran)
        {
            return dbEngine.executeTransaction(a_tran);
        }

        /// <summary>
        /// execute transaction in another thread
        /// </summary>
        /// <param name="a_tran"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void executeTransactionAsync(Transaction a_tran)
        {
            ThreadPool.QueueUserWorkItem(funcExecuteTransactionAsync , a_tran);
        }

        /// <summary>
        /// execute transaction in another thread, catch exception 
        /// </summary>
        /// <param name="a_tran"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void executeTransactionAsyncFunc(object a_tran)
        {
            try
            {
                executeTransaction((Transaction)a_tran);
            }
            catch (Exception e)
            {
                Library.errHandle(this, e);
            }
        }

        /// <summary>
        /// retrieve tables
        /// </summary>
        /// <param name="a_list"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDictionary retrieveTables(IDictionary a_list)
        {
            return dbEngine.retrieveTables(a_list);
        }

        /// <summary>
        /// retrieve table from DB without cache
        /// </summary>
        /// <param name="a_token"></param>
        /// <param name="a_site"></param>
        /// <param name="a_sql_key"></param>
        /// <param name="a_row"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveTableByToken(string a_token, string a_site, string a_sql_key, ParameterRow a_row)
        {
            return dbEngine.retrieveTableByToken(a_token, a_site, a_sql_key, a_row);
        }

        /// <summary>
        /// retrieve table from DB
        /// </summary>
        /// <param name="a_key"></param>
        /// <param name="a_row"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveTable(string a_key, ParameterRow a_row)
        {
            return retrieveTable(a_key, a_row, null);
        }

        /// <summary>
        /// retrieve table from DB
        /// </summary>
        /// <param name="a_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param)
        {
            return retrieveTable(a_key, a_row, a_sql_param, 0);
        }

        /// <summary>
        /// retrieve table from DB without cache
        /// </summary>
        /// <param name="a_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_param"></param>
        /// <param name="a_max_record"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record)
        {
            return dbEngine.retrieveTable(a_key, a_row, a_sql_param, a_max_record);
        }

        /// <summary>
        /// retrieve table schema from DB with cache
        /// </summary>
        /// <param name="a_key"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveTableSchema(string a_key)
        {
            return retrieveTableSchema(a_key, null);
        }

        /// <summary>
        /// retrieve table schema from DB with cache
        /// </summary>
        /// <param name="a_key"></param>
        /// <param name="a_sql_param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveTableSchema(string a_key , SqlParameterRow a_sql_param)
        {
            string sql_schema_cache_key = getSqlSchemaCacheKey(a_key, a_sql_param);
            DataTable dt_cached_schema = sqlSchemaCache[sql_schema_cache_key] as DataTable;
            if (dt_cached_schema == null)
            {
                dt_cached_schema = dbEngine.retrieveTableSchema(a_key , a_sql_param);
                sqlSchemaCache[sql_schema_cache_key] = dt_cached_schema;
                return dt_cached_schema.Copy();
            }
            else
            {
                return dt_cached_schema.Copy();
            }
        }

        /// <summary>
        /// get current database date
        /// </summary>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime getSysDate()
        {
            return dbEngine.getSysDate();
        }

        /// <summary>
        /// get current database datetime
        /// </summary>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime getSysDateTime()
        {
            return dbEngine.getSysDateTime();
        }

        /// <summary>
        /// generate next sequence guid, please refer to target DB sequence generator
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string newSeqGuid()
        {
            return dbEngine.newSeqGuid();
        }

        /// <summary>
        /// init control data set, entire table schema without any data
        /// </summary>
        /// <param name="a_control_key"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DataSet initControlDataSet(string a_control_key)
        {
            return dbEngine.initControlDataSet(a_control_key);
        }

        /// <summary>
        /// retrieve control data set
        /// </summary>
        /// <param name="a_control_key"></param>
        /// <param name="a_row"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row)
        {
            return dbEngine.retrieveControlDataSet(a_control_key, a_row);
        }

        /// <summary>
        /// get customized obj validation rule string
        /// </summary>
        /// <param name="a_control_key"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public String getControlValidationRule(String a_control_key)
        {
            return dbEngine.getControlValidationRule(a_control_key);
        }

        /// <summary>
        /// print debug string
        /// </summary>
        /// <param name="a_msg"></param>
        /// <param name="a_param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// retrieve lookup tables from DB and preload the results into the lookup cache
        /// </summary>
        /// <param name="a_list"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDictionary retrieveLookupTables(IDictionary a_list)
        {
            IDictionary dic_db_result = dbEngine.retrieveLookupTables(a_list);
            preloadLookupTables(a_list, dic_db_result);
            
            return dic_db_result;
        }

        /// <summary>
        /// preload the lookup result table into the cache for the future use
        /// </summary>
        /// <param name="a_list"></param>
        /// <param name="a_result"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void preloadLookupTables(IDictionary a_list , IDictionary a_result)
        {
            foreach (DataTable table in a_result.Values)
            {
                SqlStatementTransactionObject so =
                    (SqlStatementTransactionObject)a_list[table.TableName];
                ParameterRow row =
                    (so.paramRows.Count > 0) ? 
                    (ParameterRow)so.paramRows[0] : null;

                setLookupTableStationCache(
                    so.sqlKey ,
                    row , 
                    so.sqlParam , 
                    table);
            }
        }

        /// <summary>
        /// set lookup table cache
        /// </summary>
        /// <param name="a_lookup_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_param"></param>
        /// <param name="a_table"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setLookupTableStationCache(string a_lookup_key , ParameterRow a_row , SqlParameterRow a_sql_param , DataTable a_table)
        {
            bool cache = lib.info.ClientInfo.lookup(a_lookup_key)["cache"].ToString() == "Y";
            if (cache)
            {
                String key = getLookupDataCacheKey(a_lookup_key , a_row, a_sql_param);
                if (a_table != null)
                {
                    debugOut("reset lookup table cache " + key);
                }
                lookupDataCache[key] = a_table;
            }
        }

        /// <summary>
        /// retrieve lookup table
        /// </summary>
        /// <param name="a_lookup_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_param"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param)
        {
            bool cache = lib.info.ClientInfo.lookup(a_lookup_key)["cache"].ToString() == "Y";
            if (cache)
            {
                string lookup_data_cache_key = getLookupDataCacheKey(a_lookup_key, a_row, a_sql_param);
                DataTable dt_cached_data = lookupDataCache[lookup_data_cache_key] as DataTable;
                if (dt_cached_data == null)
                {
                    dt_cached_data = dbEngine.retrieveLookupTable(a_lookup_key, a_row, a_sql_param);
                    lookupDataCache[lookup_data_cache_key] = dt_cached_data;
                }
                return dt_cached_data.Copy();            
            }
            else
            {
                return dbEngine.retrieveLookupTable(a_lookup_key, a_row, a_sql_param);
            }
        }

        /// <summary>
        /// get lookup selected table schema from cache
        /// </summary>
        /// <param name="a_lookup_key"></param>
        /// <param name="a_sql_param"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveLookupTableSchema(string a_lookup_key , SqlParameterRow a_sql_param)
        {
            string lookup_schema_cache_key = getLookupSchemaCacheKey(a_lookup_key , a_sql_param);
            DataTable dt_cached_schema = lookupSchemaCache[lookup_schema_cache_key] as DataTable;
            if (dt_cached_schema == null)
            {
                dt_cached_schema = dbEngine.retrieveLookupTableSchema(a_lookup_key , a_sql_param);
                lookupSchemaCache[lookup_schema_cache_key] = dt_cached_schema;
                return dt_cached_schema.Copy();
            }
            else
            {
                return dt_cached_schema.Copy();
            }
        }

        /// <summary>
        /// remove lookup cache
        /// </summary>
        /// <param name="a_sql_key"></param>
        /// <param name="a_row"></param>
        /// <param name="a_sql_row"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void removeLookupCache(string a_sql_key, ParameterRow a_row, SqlParameterRow a_sql_row)
        {
            dbEngine.removeLookupCache(a_sql_key, a_row, a_sql_row);
        }

        /// <summary>
        /// remove table cache
        /// </summary>
        /// <param name="a_sql_key"></param>
        /// <param name="a_row"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void removeTableCache(string a_sql_key, ParameterRow a_row)
        {
            dbEngine.removeTableCache(a_sql_key,a_row);
        }

        /// <summary>
        /// retrieve report criteria
        /// </summary>
        /// <param name="a_report_key"></param>
        /// <param name="a_lang"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public lib.info.ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang)
        {
            return dbEngine.retrieveReportCriteria(a_report_key, a_lang);
        }

        /// <summary>
        /// get the records in sys_control table
        /// </summary>
        /// <param name="a_control_key"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable retrieveControlMasterInfo(string a_control_key)
        {
            return dbEngine.retrieveControlMasterInfo(a_control_key);
        }

        /// <summary>
        /// backup current database
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void backupDb()
        {
            dbEngine.backupDb();
        }

        /// <summary>
        /// log site audit trail
        /// </summary>
        /// <param name="a_exception"></param>
        /// <param name="a_param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void logSiteAuditTrail(Exception a_exception, AuditLogParameter a_param)
        {
            if (!Library.isEmpty(ClientInfo.CurrentFeature.AuditTrailLogger) &&
                getAuditTrailLogger().isLoggingRequired(a_param))
            {
                dbEngine.logSiteAuditTrail(a_exception, a_param);
            }
        }

        /// <summary>
        /// get audit trail logger
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AuditTrailLogger getAuditTrailLogger()
        {
            if (auditLogger == null)
            {
                string type_name = ClientInfo.CurrentFeature.AuditTrailLogger;
                if (!Library.isEmpty(type_name))
                {
                    auditLogger = (AuditTrailLogger)Activator.CreateInstance(Library.findType(type_name));
                }
            }
            return auditLogger;
        }
    }
}
