// Stand-in for ZallaZa's outside Web API (appSetting Direccion_wa). Each *DB class of the
// application POSTs one JSON request to api/<Controller>/<Proc>; the handlers registered by the
// Registrar() methods of this folder answer it from the rows kept in memory (Db.cs).
using System.Reflection;
using System.Text.Json.Nodes;
using WebApiStub;

foreach (Type t in typeof(Api).Assembly.GetTypes())
    t.GetMethod("Registrar", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke(null, null);

string puerto = Environment.GetEnvironmentVariable("ZZ_WA_PORT") ?? "8090";
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
WebApplication app = builder.Build();

app.MapPost("/api/{controlador}/{proc}", async (string controlador, string proc, HttpRequest http) =>
{
    string cuerpo = await new StreamReader(http.Body).ReadToEndAsync();
    JsonObject req = JsonNode.Parse(cuerpo) as JsonObject ?? new JsonObject();
    string respuesta = Api.Atender(controlador + "/" + proc, req);
    return respuesta == null ? Results.NotFound() : Results.Text(respuesta, "application/json"); // null: the call itself fails
});

app.Run("http://127.0.0.1:" + puerto);
