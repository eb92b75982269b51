using System;

namespace lib.data
{
    /// <summary>
    /// audit trail entry: function, control, action (Add, Update, Cancel, Enquiry) and the key values joined by ","
    /// </summary>
    [Serializable]
    public class AuditLogParameter
    {
        public string func_code;
        public string control_id;
        public string action;
        public string control_key_value;
    }
}
