// Stand-in for Excel.ExcelReaderFactory (old ExcelDataReader API); hands on to the NuGet package ExcelDataReader 3.6.0.
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Excel
{
    public static class ExcelReaderFactory
    {
        /// <summary>Reads an .xls (BIFF) workbook; its code pages need CodePagesEncodingProvider.</summary>
        public static IExcelDataReader CreateBinaryReader(Stream stream)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return new Reader(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(stream));
        }

        /// <summary>
        /// Offers only AsDataSet. The old library's reader also had members such as
        /// IsFirstRowAsColumnNames, Read and Close, which are not defined here.
        /// </summary>
        private class Reader : IExcelDataReader
        {
            private readonly ExcelDataReader.IExcelDataReader reader;

            public Reader(ExcelDataReader.IExcelDataReader reader)
            {
                this.reader = reader;
            }

            public DataSet AsDataSet()
            {
                DataSet set = new DataSet();
                do
                {
                    DataTable table = set.Tables.Add(reader.Name);
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(null, typeof(object));
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i) ?? DBNull.Value;
                        table.Rows.Add(row);
                    }
                } while (reader.NextResult());
                return set;
            }
        }
    }
}
