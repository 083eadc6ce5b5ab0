// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Anuncio: the ads of a colony with their category and images (L, LP, I, U, D), the marks of the
    /// users who saw them (AnuncioVisto_pUP), and the marketplace report MKT (ads in force, by category).
    /// </summary>
    public static class Anuncios
    {
        private static readonly string[] campos = { "Titulo_Anuncio", "Desc_Anuncio", "PiePagina_Anuncio", "FEV_Anuncio", "FSV_Anuncio", "Telefono_Contacto", "eMail_Contacto" };

        public static void Registrar()
        {
            Api.Handlers["Anuncio/Anuncio_pUP"] = Anuncio;
            Api.Handlers["Anuncio/AnuncioVisto_pUP"] = req =>
            {
                if (Db.Buscar("Anuncio", "Id_Anuncio", req.Int("Id_Anuncio")) == null) throw new Exception("No existe el anuncio " + req.Int("Id_Anuncio"));
                if (!Db.Tabla("Anuncio_Visto").Any(f => f.Int("Id_Anuncio") == req.Int("Id_Anuncio") && f.Int("Id_Usuario") == req.Int("Id_Usuario")))
                    Db.Insertar("Anuncio_Visto", "Id_Visto", new Fila { ["Id_Anuncio"] = req.Int("Id_Anuncio"), ["Id_Usuario"] = req.Int("Id_Usuario"), ["Fec_Visto"] = DateTime.Now });
                return Api.Ok();
            };
            // Valor_Combo: the category chosen (0 = all)
            Reporte.Codigos["MKT"] = req =>
            {
                var filas = Vigentes(req.Usuario()).Where(f => req.Int("Valor_Combo") == 0 || f.Int("Id_Categoria") == req.Int("Valor_Combo"))
                    .Select(f =>
                    {
                        Fila r = f.Con("Id_Anuncio", "Titulo_Anuncio", "Desc_Anuncio", "FEV_Anuncio", "Id_Categoria");
                        r["Nombre"] = Nombre(f);
                        return r;
                    }).ToList();
                return Api.DataSet(filas, Imagenes.De("Anuncio_Archivo", "Id_Anuncio", filas));
            };
        }

        private static string Anuncio(JsonObject req)
        {
            switch (req.Cve())
            {
                case "L": return Lista(Imagenes.DelUsuario(Db.Tabla("Anuncio"), req.Usuario()));
                case "LP": return Lista(Db.Tabla("Anuncio").Where(f => f.Int("Id_Anuncio") == req.Int("Id_Anuncio")));
                case "I":
                    int id = Db.Insertar("Anuncio", "Id_Anuncio", Copiar(req, new Fila { ["Id_Usuario"] = req.Int("Id_Usuario") }));
                    Imagenes.Guardar("Anuncio_Archivo", "Id_Anuncio", id, req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "U":
                    Fila anuncio = Db.Buscar("Anuncio", "Id_Anuncio", req.Int("Id_Anuncio")) ?? throw new Exception("No existe el anuncio " + req.Int("Id_Anuncio"));
                    Copiar(req, anuncio);
                    Imagenes.Guardar("Anuncio_Archivo", "Id_Anuncio", anuncio.Int("Id_Anuncio"), req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "D":
                    if (Db.Tabla("Anuncio").RemoveAll(f => f.Int("Id_Anuncio") == req.Int("Id_Anuncio")) == 0) throw new Exception("No existe el anuncio " + req.Int("Id_Anuncio"));
                    Db.Tabla("Anuncio_Archivo").RemoveAll(f => f.Int("Id_Anuncio") == req.Int("Id_Anuncio"));
                    Db.Tabla("Anuncio_Visto").RemoveAll(f => f.Int("Id_Anuncio") == req.Int("Id_Anuncio"));
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        /// <summary>The request's fields into the row; colony and resident are the row's, or else the sender's, when the request names none.</summary>
        private static Fila Copiar(JsonObject req, Fila f)
        {
            foreach (string c in campos) f[c] = req.Str(c);
            f["Id_Categoria"] = req.Int("Id_Categoria");
            f["Id_Colonia"] = req.Int("Id_Colonia") != 0 ? req.Int("Id_Colonia") : f.ContainsKey("Id_Colonia") ? f.Int("Id_Colonia") : req.Colonia();
            f["Id_Residente"] = req.Int("Id_Residente") != 0 ? req.Int("Id_Residente") : f.ContainsKey("Id_Residente") ? f.Int("Id_Residente") : req.Usuario()?.Int("Id_Residente") ?? 0;
            return f;
        }

        private static string Lista(IEnumerable<Fila> anuncios)
        {
            var filas = anuncios.Select(f =>
            {
                Fila r = f.Con("Id_Anuncio", "Id_Colonia", "Id_Residente", "Id_Categoria", "Titulo_Anuncio", "Desc_Anuncio", "PiePagina_Anuncio",
                    "FEV_Anuncio", "FSV_Anuncio", "Telefono_Contacto", "eMail_Contacto");
                r["Desc_Categoria"] = Db.Buscar("Categoria", "Id_Categoria", f.Int("Id_Categoria"))?.Str("Desc_Categoria") ?? "";
                return r;
            }).ToList();
            return Api.DataSet(filas, Imagenes.De("Anuncio_Archivo", "Id_Anuncio", filas));
        }

        /// <summary>The ads in force of the user's colony.</summary>
        public static IEnumerable<Fila> Vigentes(Fila usuario) =>
            Db.Tabla("Anuncio").Where(f => f.Int("Id_Colonia") == (usuario?.Int("Id_Colonia") ?? -1) && Imagenes.Vigente(f, "FEV_Anuncio", "FSV_Anuncio"));

        /// <summary>Who offers the ad: the user of its resident, or else the user who published it.</summary>
        private static string Nombre(Fila f)
        {
            Fila u = f.Int("Id_Residente") == 0 ? null : Db.Tabla("Usuario").FirstOrDefault(x => x.Int("Id_Residente") == f.Int("Id_Residente"));
            return Imagenes.Nombre(u?.Int("Id_Usuario") ?? f.Int("Id_Usuario"));
        }
    }
}
