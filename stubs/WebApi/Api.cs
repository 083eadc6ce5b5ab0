// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>The handlers by "Controller/Proc", and what they share to read requests and answer.</summary>
    public static class Api
    {
        public static readonly Dictionary<string, Func<JsonObject, string>> Handlers = new();
        private static readonly object candado = new();

        public static string Atender(string ruta, JsonObject req)
        {
            if (!Handlers.TryGetValue(ruta, out var handler))
                return Error("no existe " + ruta);
            lock (candado)
            {
                try { return handler(req); }
                catch (Exception ex) { return Error(ex.Message); }
            }
        }

        public static string Error(string mensaje) => "ERROR: " + mensaje;

        public static string Ok() => "OK";

        public static string Cve(this JsonObject req) => Str(req, "Cve_Operacion");

        public static string Str(this JsonObject req, string campo) =>
            req[campo] is JsonValue v ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()) : "";

        public static int Int(this JsonObject req, string campo)
        {
            string s = Str(req, campo);
            return int.TryParse(s, out int n) ? n : (decimal.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal d) ? (int)d : 0);
        }

        public static decimal Dec(this JsonObject req, string campo) =>
            decimal.TryParse(Str(req, campo), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal d) ? d : 0;

        public static bool Bool(this JsonObject req, string campo)
        {
            string s = Str(req, campo);
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static JsonObject Entrada(this JsonObject req) => req["oEntrada"] as JsonObject ?? new JsonObject();

        /// <summary>The user who sends the request, found by the Id_Usuario it carries.</summary>
        public static Fila Usuario(this JsonObject req) => Db.Buscar("Usuario", "Id_Usuario", req.Int("Id_Usuario"));

        /// <summary>The colony of the user who sends the request (0 for the general administrator).</summary>
        public static int Colonia(this JsonObject req) => Usuario(req)?.Int("Id_Colonia") ?? 0;

        /// <summary>A DataSet as JSON: {"Table":[...],"Table1":[...]}, as JsonConvert reads it.</summary>
        public static string DataSet(params IEnumerable<Fila>[] tablas)
        {
            var ds = new JsonObject();
            for (int i = 0; i < tablas.Length; i++)
            {
                var arr = new JsonArray();
                foreach (Fila f in tablas[i])
                {
                    var o = new JsonObject();
                    foreach (var kv in f)
                        o[kv.Key] = kv.Value == null ? null : JsonValue.Create(kv.Value is DateTime dt ? dt.ToString("yyyy-MM-ddTHH:mm:ss") : kv.Value);
                    arr.Add(o);
                }
                ds[i == 0 ? "Table" : "Table" + i] = arr;
            }
            return ds.ToJsonString(new JsonSerializerOptions(JsonSerializerOptions.Default) { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }); // the app removes every backslash: no \u escapes
        }

        /// <summary>
        /// The plain catalog: L lists, LP reads one by key, I inserts, U updates, D deletes, the
        /// request's fields stored under the same names (renamed by <paramref name="nombres"/>).
        /// </summary>
        public static void Catalogo(string ruta, string tabla, string llave, string[] campos, Dictionary<string, string> nombres = null)
        {
            Handlers[ruta] = req =>
            {
                Fila Copiar(Fila f)
                {
                    foreach (string c in campos)
                        f[nombres != null && nombres.TryGetValue(c, out string n) ? n : c] = req[c] is JsonValue v ? v.GetValue<JsonElement>().ValorPlano() : null;
                    return f;
                }
                switch (req.Cve())
                {
                    case "L": return DataSet(Db.Tabla(tabla));
                    case "LP": return DataSet(Db.Tabla(tabla).Where(f => f.Int(llave) == req.Int(llave)));
                    case "I": Db.Insertar(tabla, llave, Copiar(new Fila())); return Ok();
                    case "U":
                        Fila fila = Db.Buscar(tabla, llave, req.Int(llave)) ?? throw new Exception("No existe el registro " + req.Int(llave));
                        Copiar(fila); return Ok();
                    case "D":
                        if (Db.Tabla(tabla).RemoveAll(f => f.Int(llave) == req.Int(llave)) == 0) throw new Exception("No existe el registro " + req.Int(llave));
                        return Ok();
                }
                return Error("operacion desconocida " + req.Cve());
            };
        }

        public static object ValorPlano(this JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt32(out int i) ? i : e.GetDecimal(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}
