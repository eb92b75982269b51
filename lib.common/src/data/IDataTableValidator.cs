using System.Data;

namespace lib.data
{
    /// <summary>
    /// checks a table before saving (row errors or an exception); implemented by compiled scripts
    /// </summary>
    public interface IDataTableValidator
    {
        void checkTable(DataTable a_table);
        void checkTableDelete(DataTable a_table);
    }
}
