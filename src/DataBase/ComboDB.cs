/*
 * Loads drop-down option lists from the Web API whose base address is the Direccion_wa setting.
 * Each public Listar_ method only names a table. The private Listar posts a ComboRequest with that
 * name, the user's id, login, password and session to api/Combo/Combo_pUP, then maps the first
 * table of the returned DataSet to Combo items. A result of 0, a payload containing ERROR or any
 * other failure reaches the caller as a plain Exception carrying the message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Newtonsoft.Json;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;

namespace zallaza.DataBase
{
    /// <summary>
    /// Listas para los combos: la Web API responde IdCombo y DescCombo de la tabla pedida
    /// </summary>
    public class ComboDB
    {
        private List<Combo> Listar(Acceso entrada, string tabla)
        {
            List<Combo> lCombo = new List<Combo>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            ComboRequest request = new ComboRequest();

            try
            {
                // The base is joined to "api/Combo/Combo_pUP" with no separator, so the setting
                // must end with a slash.
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla names the caller as ComboDB.Listar_ plus the table, e.g.
                // ComboDB.Listar_Mes for Listar_Mes.
                req_entrada.Pantalla = "ComboDB.Listar_" + tabla;

                request.oEntrada = req_entrada;
                request.Id_Usuario = entrada.Id_Usuario;
                request.Nom_Tabla = tabla;

                result = wa.Send<ComboRequest>(url + "api/Combo/Combo_pUP", request, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                // Contains matches ERROR anywhere in the text, so a payload whose rows include
                // that word is also thrown, with the whole payload as the message.
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // Json.NET reads a DataSet from an object whose properties are named tables of row
                // arrays; only Tables[0] is read, and a payload with no table throws.
                DataSet ds_consulta = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow row in ds_consulta.Tables[0].Rows)
                {
                    // A missing IdCombo or DescCombo column throws; a database null becomes an
                    // empty string through DBNull.ToString.
                    lCombo.Add(new Combo()
                    {
                        IdCombo = row["IdCombo"].ToString(),
                        DescCombo = row["DescCombo"].ToString()
                    });
                }
                return lCombo;
            }
            catch (System.Exception ex)
            {
                // Rewrapping keeps only the message, so callers lose the original exception type
                // and stack trace.
                throw new Exception(ex.Message);
            }
        }

        public List<Combo> Listar_Tipo_Colonia(Acceso entrada) { return Listar(entrada, "Tipo_Colonia"); }
        public List<Combo> Listar_Puesto(Acceso entrada) { return Listar(entrada, "Puesto"); }
        public List<Combo> Listar_Colonia(Acceso entrada) { return Listar(entrada, "Colonia"); }
        public List<Combo> Listar_Residencia(Acceso entrada) { return Listar(entrada, "Residencia"); }
        public List<Combo> Listar_Categoria(Acceso entrada) { return Listar(entrada, "Categoria"); }
        public List<Combo> Listar_mp_Categoria(Acceso entrada) { return Listar(entrada, "mp_Categoria"); }
        public List<Combo> Listar_Año(Acceso entrada) { return Listar(entrada, "Año"); }
        public List<Combo> Listar_Mes(Acceso entrada) { return Listar(entrada, "Mes"); }
        public List<Combo> Listar_Tipo_Cita(Acceso entrada) { return Listar(entrada, "Tipo_Cita"); }
        public List<Combo> Listar_Tipo_Cargo(Acceso entrada) { return Listar(entrada, "Tipo_Cargo"); }
        public List<Combo> Listar_Tipo_CargoNoAut(Acceso entrada) { return Listar(entrada, "Tipo_CargoNoAut"); }
        public List<Combo> Listar_Tipo_Pago(Acceso entrada) { return Listar(entrada, "Tipo_Pago"); }
        public List<Combo> Listar_Periodo(Acceso entrada) { return Listar(entrada, "Periodo"); }
        public List<Combo> Listar_Calendario(Acceso entrada) { return Listar(entrada, "Calendario"); }
        public List<Combo> Listar_Puesto_Directivo(Acceso entrada) { return Listar(entrada, "Puesto_Directivo"); }
    }
}
