/*
 * Setup setting of the client: after login preloads the system setting, features, base currency,
 * the user's groups and remarks into the ClientInfo caches in one round trip each.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.data;
using lib.info;
using lib.service;

namespace obmeno.ui
{
    public class GTSLiteClientSetupSetting : IClientSetupSetting
    {
        /// <summary>
        /// called after login once ClientInfo.CurrentDBEngine is set; returns the preload cache
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object initSetupSetting()
        {
            IDictionary sql_list = new Hashtable();
            sql_list["system_setting"] = new SqlStatementTransactionObject("SystemSetting.Get");
            sql_list["system_feature"] = new SqlStatementTransactionObject("SystemFeature.Get");
            sql_list["base_ccy"] = new SqlStatementTransactionObject("ClientInfo.GetBaseCcy");
            SqlStatementTransactionObject user_group = new SqlStatementTransactionObject("ClientInfo.GetUserGroups");
            ParameterRow user_row = new ParameterRow();
            user_row.addParameter("user_code", ClientInfo.CurrentLogonUser);
            user_group.addParameter(user_row);
            sql_list["user_group"] = user_group;

            IDictionary result = ClientInfo.CurrentDBEngine.retrieveTables(sql_list);
            ISecurityService security = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
            result["user_remark"] = security.getUserRemarks();
            ClientInfo.initStationPreloadCache(result);
            return result;
        }

        /// <summary>
        /// the function views handle their own keys (exit, save, clear, delete, open); nothing is added here
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void handleUIFunctionFormViewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
