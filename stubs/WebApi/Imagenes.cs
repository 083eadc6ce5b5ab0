// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
namespace WebApiStub
{
    /// <summary>The files of a row (images, photos, badges, receipts): one row per file (Ruta_Archivo and Nom_Archivo hold the saved name).</summary>
    public static class Imagenes
    {
        /// <summary>Replaces the images of a row by the files of Archivos_IMG ("|name|name").</summary>
        public static void Guardar(string tabla, string llave, int id, string archivos)
        {
            Db.Tabla(tabla).RemoveAll(f => f.Int(llave) == id);
            foreach (string nombre in archivos.Split('|', StringSplitOptions.RemoveEmptyEntries))
                Db.Insertar(tabla, "Id_Archivo", new Fila { [llave] = id, ["Ruta_Archivo"] = nombre, ["Nom_Archivo"] = nombre });
        }

        public static IEnumerable<Fila> De(string tabla, string llave, IEnumerable<Fila> filas)
        {
            var ids = filas.Select(f => f.Int(llave)).ToHashSet();
            return Db.Tabla(tabla).Where(f => ids.Contains(f.Int(llave))).ToList();
        }

        /// <summary>True when today falls between the row's start (FEV) and end (FSV) of validity.</summary>
        public static bool Vigente(Fila f, string fev, string fsv) =>
            DateTime.Parse(f.Str(fev), System.Globalization.CultureInfo.InvariantCulture).Date <= DateTime.Today && DateTime.Today <= DateTime.Parse(f.Str(fsv), System.Globalization.CultureInfo.InvariantCulture).Date;

        /// <summary>The full name of a user, as the reports show who published.</summary>
        public static string Nombre(int idUsuario)
        {
            Fila u = Db.Buscar("Usuario", "Id_Usuario", idUsuario);
            return u == null ? "" : (u.Str("Nombre") + " " + u.Str("Ap_Paterno") + " " + u.Str("Ap_Materno")).Trim();
        }

        /// <summary>The rows a user manages: all for the general administrator, the colony's for its administrator, his own otherwise.</summary>
        public static IEnumerable<Fila> DelUsuario(IEnumerable<Fila> filas, Fila u) =>
            u == null ? Enumerable.Empty<Fila>()
            : u.Bool("Bit_Admin_Gral") ? filas
            : u.Bool("Bit_Admin_Col") ? filas.Where(f => f.Int("Id_Colonia") == u.Int("Id_Colonia"))
            : filas.Where(f => f.Int("Id_Usuario") == u.Int("Id_Usuario"));
    }
}
