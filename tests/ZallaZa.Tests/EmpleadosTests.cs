/*
 * Tests the employee module as the default logged-in client: create, list, read, modify, delete,
 * the badge image, and entry and exit registration. `Nuevo` posts an employee with the fixed
 * surname Lopez and, if asked, all seven day checkboxes, then returns the new `Id`. Those day
 * checkboxes then decide whether `Entrada_Salida` lets the employee in today. The photo is
 * uploaded first and its saved name is passed in `foto_IMG_add`.
 */
using System.Net;
using System.Text.Json;

namespace ZallaZa.Tests
{
    public class EmpleadosTests
    {
        /// <summary>
        /// Unaccented day names used to build the `chkBit_&lt;day&gt;_add` field names.
        /// </summary>
        private static readonly string[] Dias = { "Lunes", "Martes", "Miercoles", "Jueves", "Viernes", "Sabado", "Domingo" };

        /// <summary>
        /// Fails the test with the whole response text when `IsSuccess` is false. An empty `foto`
        /// sends no photo name.
        /// </summary>
        private static int Nuevo(Cliente c, string nombre, bool todos_los_dias, string foto = "")
        {
            var campos = new List<(string, string)> { ("Nombre", nombre), ("Ap_Paterno", "Lopez"), ("eMail", nombre + "@mail.mx"), ("Desc_INE", "INE123"), ("foto_IMG_add", foto) };
            if (todos_los_dias) campos.AddRange(Dias.Select(d => ("chkBit_" + d + "_add", "1")));
            JsonElement r = c.Post("Empleado/Add", campos.ToArray());
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            return r.GetProperty("Id").GetInt32();
        }

        [Fact]
        public void Se_administran_empleados_con_foto_y_gafete()
        {
            using var c = Cliente.Entrar();
            string nombre = Cliente.Unico("Emp");
            string foto = c.Subir("Empleado/FileUpload", "foto.png", UsuariosSistemaTests.Foto).GetProperty("ArchivoGrabado").GetString();
            int id = Nuevo(c, nombre, true, foto);
            string lista = c.Html("Empleado/Lista_Empleado");
            Assert.Contains(nombre, lista);
            // The list holds the text `EMPLEADO|<id>|` for the new employee's row.
            Assert.Contains("EMPLEADO|" + id + "|", lista);
            JsonElement d = c.GetJson("Empleado/Datos_Empleado?ID=" + id)[0];
            Assert.True(d.GetProperty("Bit_Domingo_mod").GetBoolean());
            // `EndsWith` is used because `Foto` holds a path that ends with the saved file name.
            Assert.EndsWith(foto, d.GetProperty("Foto").GetString());

            // `Gafete` answers with a path in `Message`. That path is fetched with GET, must be a
            // PNG image, and afterwards appears in the list.
            string gafete = c.Post("Empleado/Gafete", ("ID", id.ToString())).GetProperty("Message").GetString();
            HttpResponseMessage img = c.Get(gafete);
            Assert.Equal(HttpStatusCode.OK, img.StatusCode);
            Assert.Equal("image/png", img.Content.Headers.ContentType.MediaType);
            Assert.Contains(gafete, c.Html("Empleado/Lista_Empleado"));

            // Only the Monday checkbox is sent. The reread shows Monday true and Tuesday false, so
            // days left out of a modify come back unset.
            JsonElement m = c.Post("Empleado/Modify", ("Id_Empleado_mod", id.ToString()), ("Nombre", nombre), ("Ap_Paterno", "Garcia"), ("chkBit_Lunes_mod", "1"));
            Assert.True(m.GetProperty("IsSuccess").GetBoolean(), m.ToString());
            d = c.GetJson("Empleado/Datos_Empleado?ID=" + id)[0];
            Assert.Equal("Garcia", d.GetProperty("Ap_Paterno").GetString());
            Assert.True(d.GetProperty("Bit_Lunes_mod").GetBoolean());
            Assert.False(d.GetProperty("Bit_Martes_mod").GetBoolean());

            Assert.True(c.Post("Empleado/Delete", ("ID", id.ToString())).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(nombre, c.Html("Empleado/Lista_Empleado"));
        }

        [Fact]
        public void Registra_la_entrada_y_la_salida_del_empleado()
        {
            using var c = Cliente.Entrar();
            string nombre = Cliente.Unico("Emp");
            int id = Nuevo(c, nombre, true);
            // Two calls in a row with the same id give first the entry, then the exit. Each
            // message is built from the name and the surname Lopez.
            Assert.Equal("Entrada de " + nombre + " Lopez registrada", c.Post("Empleado/Entrada_Salida", ("ID", id.ToString())).GetProperty("Message").GetString());
            Assert.Equal("Salida de " + nombre + " Lopez registrada", c.Post("Empleado/Entrada_Salida", ("ID", id.ToString())).GetProperty("Message").GetString());
        }

        [Fact]
        public void Sin_dias_o_sin_empleado_no_hay_entrada_ni_gafete()
        {
            using var c = Cliente.Entrar();
            int id = Nuevo(c, Cliente.Unico("Emp"), false);
            JsonElement r = c.Post("Empleado/Entrada_Salida", ("ID", id.ToString()));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Contains("El empleado no tiene acceso el día de hoy", r.GetProperty("Message").GetString());
            // Id 0 gives "No existe el empleado" from `Entrada_Salida` but a different message
            // from `Gafete`.
            Assert.Contains("No existe el empleado", c.Post("Empleado/Entrada_Salida", ("ID", "0")).GetProperty("Message").GetString());
            Assert.Equal("No existe la información del empleado", c.Post("Empleado/Gafete", ("ID", "0")).GetProperty("Message").GetString());
        }
    }
}
