/*
 * Typed view of the system features (feature_key -> feature_value, from SystemFeature.Get).
 * Each property reads the feature of the same name: Y/N (or true/false) flags, numbers, texts.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using lib.util;

namespace lib.info
{
    public class SystemFeature
    {
        private IDictionary features;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SystemFeature(IDictionary a_features)
        {
            features = a_features == null ? new Hashtable() : a_features;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getString(string a_key)
        {
            return features.Contains(a_key) ? Library.toString(features[a_key]) : "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool getBool(string a_key)
        {
            string l_value = getString(a_key).Trim().ToUpper();
            return l_value == "Y" || l_value == "YES" || l_value == "TRUE" || l_value == "1";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int getInt(string a_key, int a_default)
        {
            string l_value = getString(a_key);
            return Library.isEmpty(l_value.Trim()) ? a_default : Library.toInt(l_value);
        }

        public bool AskSaveDesktopWhenQuit { get { return getBool("AskSaveDesktopWhenQuit"); } }
        public bool BlockPrintScreen { get { return getBool("BlockPrintScreen"); } }
        public bool CheckPasswordAlphanumeric { get { return getBool("CheckPasswordAlphanumeric"); } }
        public bool DisableUICutCopyPaste { get { return getBool("DisableUICutCopyPaste"); } }
        public bool PdfReporting { get { return getBool("PdfReporting"); } }
        public bool SaveMainFormSetting { get { return getBool("SaveMainFormSetting"); } }
        public bool UseInternetPwdPolicyForWebUser { get { return getBool("UseInternetPwdPolicyForWebUser"); } }

        /// <summary>
        /// type name of the AuditTrailLogger to use; empty: no audit trail
        /// </summary>
        public string AuditTrailLogger { get { return getString("AuditTrailLogger"); } }
        public string FormatReportDateTime { get { return getString("FormatReportDateTime"); } }
        /// <summary>
        /// "host" or "host:port"
        /// </summary>
        public string SMTP { get { return getString("SMTP"); } }
        /// <summary>
        /// SSL or TLS: encrypted connection
        /// </summary>
        public string SMTPSecurityMode { get { return getString("SMTPSecurityMode"); } }
        /// <summary>
        /// "user/password"
        /// </summary>
        public string SMTPUserAndPassword { get { return getString("SMTPUserAndPassword"); } }

        /// <summary>
        /// most rows a lookup shows; 0: no limit
        /// </summary>
        public int MaxLookupRecords { get { return getInt("MaxLookupRecords", 0); } }
        /// <summary>
        /// 0 low, 1 medium, 2 high
        /// </summary>
        public int PdfImageQuality { get { return getInt("PdfImageQuality", 1); } }
        /// <summary>
        /// seconds between printed report jobs
        /// </summary>
        public int PrintJobDelay { get { return getInt("PrintJobDelay", 0); } }
        /// <summary>
        /// minutes between server clock calibrations; 0: never
        /// </summary>
        public int ServerClockSyncInterval { get { return getInt("ServerClockSyncInterval", 0); } }
    }
}
