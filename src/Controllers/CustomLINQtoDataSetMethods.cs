/*
 * Adds CopyToDataTable extensions on IEnumerable<T> that hand all conversion work to a new
 * ObjectShredder<T>.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;

namespace zallaza.Controllers
{
	public static class CustomLINQtoDataSetMethods
	{
		public static DataTable CopyToDataTable<T>(this IEnumerable<T> source)
		{
			DataTable tbl = new ObjectShredder<T>().Shred(source, null, null);
			return tbl;
		}

		/// <summary>
		/// Passes a caller-supplied target table and load option through to Shred, while the
		/// one-argument overload passes null for both.
		/// </summary>
		public static DataTable CopyToDataTable<T>(this IEnumerable<T> source, DataTable table, LoadOption? options)
		{
			DataTable tbl = new ObjectShredder<T>().Shred(source, table, options);
			return tbl;
		}

	}
}
