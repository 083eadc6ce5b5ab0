/*
 * Builds the text "exec Name v1, v2, ..." from the values added to parametros, turning each into a
 * T-SQL literal. It runs that text on the given connection through a SqlDataAdapter and returns
 * every result set in a DataSet. Values accumulate across calls, so reset must come between
 * executions; sql keeps the last text sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace zallaza
{
    /// <summary>
    /// Ejecuta un procedimiento almacenado con los parametros agregados, en su orden,
    /// por la conexion que recibe: exec Procedimiento p0, p1, ...
    /// </summary>
    public class clsStoredProcedure
    {
        private readonly SqlConnection conexion;

        public Parametros parametros = new Parametros();

        /// <summary>
        /// Texto del ultimo comando ejecutado
        /// </summary>
        public string sql = string.Empty;

        public clsStoredProcedure(SqlConnection cnn)
        {
            conexion = cnn;
        }

        public void reset()
        {
            parametros = new Parametros();
            sql = string.Empty;
        }

        public DataSet exec(string procedimiento)
        {
            sql = "exec " + procedimiento;
            if (parametros.valores.Count > 0)
                sql += " " + string.Join(", ", parametros.valores.ConvertAll(Literal));

            DataSet ds = new DataSet();
            using (SqlDataAdapter adaptador = new SqlDataAdapter(sql, conexion))
                adaptador.Fill(ds);
            return ds;
        }

        private static string Literal(object valor)
        {
            if (valor == null || valor is DBNull)
                return "NULL";
            if (valor is bool)
                return (bool)valor ? "1" : "0";
            if (valor is DateTime)
                return "'" + ((DateTime)valor).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            // Strings become N'...' with each quote doubled, so O'Hara is written N'O''Hara'.
            // Bools become 1 or 0, dates a quoted yyyy-MM-dd HH:mm:ss text, and any other value
            // its invariant-culture string, so 1.5m is written 1.5.
            if (valor is string)
                return "N'" + ((string)valor).Replace("'", "''") + "'";
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        public class Parametros
        {
            public List<object> valores = new List<object>();

            public void add(object valor = null)
            {
                valores.Add(valor);
            }
        }
    }
}
