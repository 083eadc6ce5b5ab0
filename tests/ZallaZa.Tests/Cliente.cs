using System.Net;
using System.Text.Json;

// One running application and one stand-in for all tests; the password test changes the administrator for a moment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZallaZa.Tests
{
    /// <summary>A browser of the running application: keeps its cookies, logs in, posts forms, reads JSON and HTML.</summary>
    public class Cliente : IDisposable
    {
        /// <summary>
        /// The trailing slash matters: relative routes such as "Acceso/Index" resolve under the
        /// base path, and without the slash its last segment would be replaced.
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("ZZ_URL") ?? "http://127.0.0.1:8080/";
        private readonly HttpClient http;

        public Cliente()
        {
            // Redirects are not followed, so tests can assert the 302 and its Location themselves.
            // Each instance has its own cookie container, so each Cliente is a separate session.
            http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            {
                BaseAddress = new Uri(Url),
                Timeout = TimeSpan.FromMinutes(3)
            };
        }

        /// <summary>A client already logged in; fails the test if the log-in is refused.</summary>
        public static Cliente Entrar(string usuario = "admin", string clave = "admin123")
        {
            var c = new Cliente();
            JsonElement r = c.Post("Acceso/Index", ("usuario", usuario), ("clave", clave));
            // The log-in answers JSON with Id 0 when it is accepted. Any other Id carries the
            // refusal text, which is printed with the whole response.
            Assert.True(r.GetProperty("Id").GetInt32() == 0, "log-in refused: " + r);
            return c;
        }

        public JsonElement Post(string ruta, params (string, string)[] campos) => Json(Enviar(ruta, campos));

        /// <summary>Posts a form and answers the response as it comes (a redirect, an error).</summary>
        public HttpResponseMessage Enviar(string ruta, params (string, string)[] campos) =>
            http.PostAsync(ruta, new FormUrlEncodedContent(campos.Select(c => new KeyValuePair<string, string>(c.Item1, c.Item2)))).Result;

        /// <summary>Posts a form with one file, as the FileUpload actions receive it.</summary>
        public JsonElement Subir(string ruta, string nombre, byte[] contenido, params (string, string)[] campos)
        {
            var form = new MultipartFormDataContent();
            foreach (var (k, v) in campos) form.Add(new StringContent(v), k);
            // The file part must be named "file", with the original file name attached.
            form.Add(new ByteArrayContent(contenido), "file", nombre);
            return Json(http.PostAsync(ruta, form).Result);
        }

        public JsonElement GetJson(string ruta) => Json(http.GetAsync(ruta).Result);

        public HttpResponseMessage Get(string ruta) => http.GetAsync(ruta).Result;

        /// <summary>The HTML of a page or partial list; fails the test unless it answers 200.</summary>
        public string Html(string ruta)
        {
            HttpResponseMessage r = Get(ruta);
            string cuerpo = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, ruta + " answered " + (int)r.StatusCode + ": " + cuerpo);
            return cuerpo;
        }

        private static JsonElement Json(HttpResponseMessage r)
        {
            string cuerpo = r.Content.ReadAsStringAsync().Result;
            // The status is checked before parsing, so an error page shows up as its status and
            // body rather than as a JSON parse error.
            Assert.True(r.StatusCode == HttpStatusCode.OK, (int)r.StatusCode + ": " + cuerpo);
            return JsonDocument.Parse(cuerpo).RootElement;
        }

        /// <summary>A name no other test run has used.</summary>
        public static string Unico(string prefijo) => prefijo + Guid.NewGuid().ToString("N").Substring(0, 8);

        public void Dispose() => http.Dispose();
    }
}
