// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>api/Combo/Combo_pUP: IdCombo and DescCombo of the list that Nom_Tabla names, from the stored rows.</summary>
    public static class Combo
    {
        /// <summary>Nom_Tabla to the rows of its list; each part of the stub adds the lists of its tables.</summary>
        public static readonly Dictionary<string, Func<JsonObject, IEnumerable<Fila>>> Listas = new();

        public static void Registrar()
        {
            Api.Handlers["Combo/Combo_pUP"] = req =>
                Listas.TryGetValue(req.Str("Nom_Tabla"), out var lista) ? Api.DataSet(lista(req)) : Api.Error("no hay lista " + req.Str("Nom_Tabla"));
        }

        /// <summary>The rows of a table as IdCombo / DescCombo.</summary>
        public static IEnumerable<Fila> De(IEnumerable<Fila> filas, string id, string desc) =>
            filas.Select(f => new Fila { ["IdCombo"] = f.Str(id), ["DescCombo"] = f.Str(desc) });
    }
}
