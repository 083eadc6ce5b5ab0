/*
 * Reads the first worksheet of an Excel file with ClosedXML into a one-table DataSet. Column names
 * come from the first used row, and every cell value is kept as a string.
 */
using System.Data;
using ClosedXML.Excel;

namespace zallaza.Helpers
{
    public class ExcelHelper
    {
        /// <summary>
        /// Lee la primera hoja del archivo: el primer renglon da los nombres de las columnas
        /// </summary>
        public DataSet Contenido_Archivo(string ruta)
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add();
            using (XLWorkbook wb = new XLWorkbook(ruta))
            {
                IXLWorksheet hoja = wb.Worksheet(1);
                bool encabezado = true;
                foreach (IXLRow renglon in hoja.RowsUsed())
                {
                    if (encabezado)
                    {
                        // Only non-empty header cells become columns, but data is read by position
                        // from column A. With headers in A and C and B blank, the two columns are
                        // filled from cells A and B, so C's values are dropped. A repeated header
                        // text makes Columns.Add throw DuplicateNameException.
                        foreach (IXLCell celda in renglon.CellsUsed())
                            dt.Columns.Add(celda.GetString());
                        encabezado = false;
                        continue;
                    }
                    DataRow fila = dt.NewRow();
                    for (int i = 0; i < dt.Columns.Count; i++)
                        fila[i] = renglon.Cell(i + 1).GetString();
                    dt.Rows.Add(fila);
                }
            }
            return ds;
        }
    }
}
