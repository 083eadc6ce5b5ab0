// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Globalization;

namespace WebApiStub
{
    /// <summary>One row: column name to value.</summary>
    public class Fila : Dictionary<string, object>
    {
        public Fila() : base(StringComparer.OrdinalIgnoreCase) { }

        public int Int(string c) => TryGetValue(c, out object v) && v != null ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0;
        public decimal Dec(string c) => TryGetValue(c, out object v) && v != null ? Convert.ToDecimal(v, CultureInfo.InvariantCulture) : 0;
        public string Str(string c) => TryGetValue(c, out object v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : "";
        public bool Bool(string c) => TryGetValue(c, out object v) && v != null && (v is bool b ? b : Str(c) == "1");

        /// <summary>A copy of this row with only the columns named, in that order.</summary>
        public Fila Con(params string[] columnas)
        {
            var f = new Fila();
            foreach (string c in columnas) f[c] = TryGetValue(c, out object v) ? v : null;
            return f;
        }
    }

    /// <summary>The tables kept in memory while the stub runs.</summary>
    public static class Db
    {
        private static readonly Dictionary<string, List<Fila>> tablas = new();
        private static readonly Dictionary<string, int> ultimos = new();

        public static List<Fila> Tabla(string nombre)
        {
            if (!tablas.TryGetValue(nombre, out var t)) tablas[nombre] = t = new List<Fila>();
            return t;
        }

        public static int Siguiente(string tabla)
        {
            ultimos.TryGetValue(tabla, out int n);
            return ultimos[tabla] = n + 1;
        }

        /// <summary>Adds the row with the next key of the table and returns that key.</summary>
        public static int Insertar(string tabla, string llave, Fila fila)
        {
            int id = Siguiente(tabla);
            fila[llave] = id;
            Tabla(tabla).Add(fila);
            return id;
        }

        public static Fila Buscar(string tabla, string llave, int id) => Tabla(tabla).FirstOrDefault(f => f.Int(llave) == id);
    }
}
