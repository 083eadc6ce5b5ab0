/*
 * Copies objects into a DataTable by reflection, adding any missing column for each public
 * instance field and property and loading one row per object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace zallaza.Controllers
{
    /// <summary>
    /// Pasa una lista de objetos a un DataTable: una columna por cada campo y propiedad publica
    /// </summary>
    public class ObjectShredder<T>
    {
        /// <summary>
        /// A null table is replaced by a new one named after T; a given table keeps its columns and
        /// rows, and only missing names are added.
        /// </summary>
        public DataTable Shred(IEnumerable<T> source, DataTable table, LoadOption? options)
        {
            if (table == null)
                table = new DataTable(typeof(T).Name);

            // Nullable types are unwrapped because DataColumn cannot hold Nullable<T>; e.g. int?
            // Edad gives an Int32 column, and a null value is stored as DBNull.
            FieldInfo[] campos = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (FieldInfo f in campos)
            {
                if (!table.Columns.Contains(f.Name))
                    table.Columns.Add(f.Name, Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType);
            }
            PropertyInfo[] propiedades = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in propiedades)
            {
                if (!table.Columns.Contains(p.Name))
                    table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }

            table.BeginLoadData();
            foreach (T item in source)
            {
                // The array spans every column, so columns the table already had beyond T's
                // members stay null in it.
                object[] valores = new object[table.Columns.Count];
                foreach (FieldInfo f in campos)
                    valores[table.Columns[f.Name].Ordinal] = f.GetValue(item) ?? DBNull.Value;
                foreach (PropertyInfo p in propiedades)
                    valores[table.Columns[p.Name].Ordinal] = p.GetValue(item, null) ?? DBNull.Value;
                // Without options each row is loaded and accepted; with options LoadDataRow
                // applies them, matching existing rows by primary key.
                if (options != null)
                    table.LoadDataRow(valores, options.Value);
                else
                    table.LoadDataRow(valores, true);
            }
            table.EndLoadData();
            return table;
        }
    }
}
