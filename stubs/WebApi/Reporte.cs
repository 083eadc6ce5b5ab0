// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Reporte/Consultas_pUP: one endpoint for many reports, chosen by the request's Cve_Operacion.
    /// Each part of the stub adds its codes to <see cref="Codigos"/>.
    /// </summary>
    public static class Reporte
    {
        public static readonly Dictionary<string, Func<JsonObject, string>> Codigos = new();

        public static void Registrar()
        {
            Api.Handlers["Reporte/Consultas_pUP"] = req =>
                Codigos.TryGetValue(req.Cve(), out var codigo) ? codigo(req) : Api.Error("operacion desconocida " + req.Cve());
        }
    }
}
