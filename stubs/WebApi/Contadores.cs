// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
namespace WebApiStub
{
    /// <summary>api/Consulta/ContadoresPortal_pUP: what the user has not yet seen (notices, ads) and the residents waiting for authorisation.</summary>
    public static class Contadores
    {
        public static void Registrar()
        {
            Api.Handlers["Consulta/ContadoresPortal_pUP"] = req =>
            {
                Fila u = req.Usuario() ?? throw new Exception("El usuario no existe");
                int id = u.Int("Id_Usuario");
                bool AvisoVisto(Fila f) => Db.Tabla("Aviso_Visto").Any(v => v.Int("Id_Aviso") == f.Int("Id_Aviso") && v.Int("Id_Usuario") == id);
                return Api.DataSet(new[] { new Fila
                {
                    ["Cant_Aviso_Colonia"] = Avisos.Vigentes(u, true).Count(f => !AvisoVisto(f)),
                    ["Cant_Aviso_Residente"] = Avisos.Vigentes(u, false).Count(f => !AvisoVisto(f)),
                    ["Cant_Anuncio"] = Anuncios.Vigentes(u).Count(f => !Db.Tabla("Anuncio_Visto").Any(v => v.Int("Id_Anuncio") == f.Int("Id_Anuncio") && v.Int("Id_Usuario") == id)),
                    ["Cant_Usuarios_Pendietes"] = Db.Tabla("Usuario").Count(x => x.Int("Id_Colonia") == u.Int("Id_Colonia") && x.Bool("Bit_Residente")
                        && !x.Bool("Bit_Autorizado") && !x.Bool("Bit_Rechazado"))
                } });
            };
        }
    }
}
