/*
 * Lookup processer of the client: its namespace places lookup_client.xml and lookup_param.xml
 * (embedded beside it) where LookupTableProcesser reads them.
 */
using lib.info;

namespace obmeno.ui
{
    public class GTSLiteLookupTableProcesser : LookupTableProcesser
    {
    }
}
