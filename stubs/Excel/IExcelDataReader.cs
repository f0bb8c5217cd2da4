// Stand-in for Excel.IExcelDataReader (the old ExcelDataReader "Excel" namespace the game ships, not available here).
using System.Data;

namespace Excel
{
    public interface IExcelDataReader
    {
        /// <summary>Every sheet as a table (named after the sheet), every row as-is, no header row.</summary>
        DataSet AsDataSet();
    }
}
