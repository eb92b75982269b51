using System;
using System.Runtime.CompilerServices;

namespace lib.data
{
    /// <summary>
    /// decides which actions go to the site audit trail; this base logs every action,
    /// subclasses named by the AuditTrailLogger feature may log fewer
    /// </summary>
    public class AuditTrailLogger
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AuditTrailLogger() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool isLoggingRequired(AuditLogParameter a_param)
        {
            return true;
        }
    }
}
