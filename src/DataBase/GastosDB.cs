/*
 * Reads and writes expense records, fills lookup lists, and runs a batch-load flow for match
 * files. It does all of this by sending positional parameter lists to three database routines:
 * Gasto_pUP, CargaCombos_pUP and CargaArchivos_pUP. Every method builds its own SqlConnection from
 * the strCnxApp app setting, wraps it in a clsStoredProcedure, and calls reset. It then adds an
 * operation code first, followed by values whose meaning comes only from their position, calls
 * exec and maps the rows of Tables[0] to model objects. No state is kept between calls. The load
 * methods share only the folio number that callers pass from one call to the next.
 */
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace zallaza.DataBase
{
    /// <summary>
    /// The class has no fields, so each method stands alone. Any order between calls, such as
    /// getting a folio before inserting under it, is up to the caller.
    /// </summary>
    public class GastosDB
    {
        /// <summary>
        /// Returns one Gasto per row that code LT yields, in table order. An empty result gives an
        /// empty list, never null.
        /// </summary>
        public List<Gasto> Listar()
        {
            List<Gasto> gastos = new List<Gasto>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                // If the strCnxApp key is absent, the indexer returns null and ToString throws
                // NullReferenceException. The catch below turns that into a plain Exception.
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                // cnx is handed over without being opened, and this method never calls Open on it
                // itself.
                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                // Every Gasto method uses the same routine name, so this first parameter is the
                // only thing that tells listing, search, lookup by id, insert, update and delete
                // apart.
                datos.parametros.add("LT");

                DataSet retorno = datos.exec("Gasto_pUP");

                // Only the first result table is read. If exec returned no tables, Tables[0] would
                // throw before any row is mapped.
                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Gasto gasto = new Gasto();
                    gasto.IdGasto = Convert.ToInt32(row["IdGasto"]);
                    gasto.Nom_Cuenta = row["Nom_Cuenta"].ToString();
                    // Año, Mes and Día are narrowed to Int16. A DBNull in any column passed to
                    // Convert throws InvalidCastException and fails the whole call, while a DBNull
                    // in a text column such as Nota becomes an empty string through ToString.
                    gasto.Año = Convert.ToInt16(row["Año"]);
                    gasto.Mes = Convert.ToInt16(row["Mes"]);
                    gasto.Día = Convert.ToInt16(row["Día"]);
                    gasto.Concepto = row["Concepto"].ToString();
                    gasto.Importe = Convert.ToDecimal(row["Importe"]);
                    gasto.Nota = row["Nota"].ToString();
                    gasto.IdSubTransaccion = Convert.ToInt32(row["IdSubTransaccion"]);

                    gastos.Add(gasto);
                }

                // Close may be called on a connection that is not open, so this line works
                // whatever state exec left the connection in.
                cnx.Close();
            }
            catch (Exception ex)
            {
                // Callers receive a base Exception that keeps the original message but not its
                // type. A catch for SqlException above this layer will therefore not match.
                throw new Exception(ex.Message);
            }
            return gastos;
        }

        /// <summary>
        /// Differs from Listar only in sending code LS with the search text in the second slot. The
        /// text goes out as given, with no trimming or null check here.
        /// </summary>
        public List<Gasto> Buscar(string Busqueda)
        {
            List<Gasto> gastos = new List<Gasto>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("LS");
                datos.parametros.add(Busqueda);

                DataSet retorno = datos.exec("Gasto_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Gasto gasto = new Gasto();
                    gasto.IdGasto = Convert.ToInt32(row["IdGasto"]);
                    gasto.Nom_Cuenta = row["Nom_Cuenta"].ToString();
                    gasto.Año = Convert.ToInt16(row["Año"]);
                    gasto.Mes = Convert.ToInt16(row["Mes"]);
                    gasto.Día = Convert.ToInt16(row["Día"]);
                    gasto.Concepto = row["Concepto"].ToString();
                    gasto.Importe = Convert.ToDecimal(row["Importe"]);
                    gasto.Nota = row["Nota"].ToString();
                    gasto.IdSubTransaccion = Convert.ToInt32(row["IdSubTransaccion"]);

                    gastos.Add(gasto);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return gastos;
        }

        /// <summary>
        /// Looks up one expense by id but returns a list: empty when the id matches nothing, and
        /// holding every row if the routine returns several.
        /// </summary>
        public List<Gasto> DatosGasto(int IdGasto)
        {
            List<Gasto> gastos = new List<Gasto>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("LG");
                // These eight empty adds are positional fillers that push IdGasto into the tenth
                // slot (1 code + 8 blanks + 1 id = 10). That is the same slot Actualizar uses for
                // the id after its nine values. Adding or removing one filler would shift the id
                // into another field.
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add(IdGasto);

                DataSet retorno = datos.exec("Gasto_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Gasto gasto = new Gasto();
                    gasto.IdGasto = Convert.ToInt32(row["IdGasto"]);
                    gasto.Nom_Cuenta = row["Nom_Cuenta"].ToString();
                    gasto.Año = Convert.ToInt16(row["Año"]);
                    gasto.Mes = Convert.ToInt16(row["Mes"]);
                    gasto.Día = Convert.ToInt16(row["Día"]);
                    gasto.Concepto = row["Concepto"].ToString();
                    gasto.Importe = Convert.ToDecimal(row["Importe"]);
                    gasto.Nota = row["Nota"].ToString();
                    gasto.IdSubTransaccion = Convert.ToInt32(row["IdSubTransaccion"]);

                    gastos.Add(gasto);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return gastos;
        }

        /// <summary>
        /// Returns true as soon as exec completes without throwing. A failure surfaces only as the
        /// rethrown exception, so false is never returned.
        /// </summary>
        public bool Registrar(Gasto gasto)
        {
            bool inserta = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("I");
                // The second slot stays empty on insert, which is where Buscar puts its search
                // text. No id is sent, and the returned DataSet is never read, so nothing from the
                // insert result reaches the caller.
                datos.parametros.add();
                datos.parametros.add(gasto.Año);
                datos.parametros.add(gasto.Mes);
                datos.parametros.add(gasto.Día);
                datos.parametros.add(gasto.Nom_Cuenta);
                datos.parametros.add(gasto.Concepto);
                datos.parametros.add(gasto.Importe);
                datos.parametros.add(gasto.Nota);

                DataSet retorno = datos.exec("Gasto_pUP");

                inserta = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return inserta;
        }

        /// <summary>
        /// Sends the same nine values as Registrar plus IdGasto in the tenth slot. Every field is
        /// sent, so the caller must fill all of gasto, not only the changed properties.
        /// </summary>
        public bool Actualizar(Gasto gasto)
        {
            bool actualiza = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("U");
                datos.parametros.add();
                datos.parametros.add(gasto.Año);
                datos.parametros.add(gasto.Mes);
                datos.parametros.add(gasto.Día);
                datos.parametros.add(gasto.Nom_Cuenta);
                datos.parametros.add(gasto.Concepto);
                datos.parametros.add(gasto.Importe);
                datos.parametros.add(gasto.Nota);
                datos.parametros.add(gasto.IdGasto);

                DataSet retorno = datos.exec("Gasto_pUP");

                actualiza = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return actualiza;
        }

        /// <summary>
        /// Reads only gasto.IdGasto; the other properties may be left unset. This D goes to
        /// Gasto_pUP, a different routine from the one that receives the D sent by ListarDia.
        /// </summary>
        public bool Eliminar(Gasto gasto)
        {
            bool elimina = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("D");
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add(gasto.IdGasto);

                DataSet retorno = datos.exec("Gasto_pUP");

                elimina = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return elimina;
        }

        /// <summary>
        /// The combo lists all follow one pattern: a short code goes to CargaCombos_pUP, then each
        /// row's key column and display column are copied as strings into IdCombo and DescCombo.
        /// Code A maps columns Id and Año.
        /// </summary>
        public List<Combo> ListarAño()
        {
            List<Combo> combos = new List<Combo>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("A");

                DataSet retorno = datos.exec("CargaCombos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Combo combo = new Combo();                    
                    // ToString is used rather than Convert, so a DBNull key or label becomes an
                    // empty string instead of throwing.
                    combo.IdCombo = row["Id"].ToString();
                    combo.DescCombo = row["Año"].ToString();

                    combos.Add(combo);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return combos;
        }

        /// <summary>
        /// Code M maps columns IdMes and Mes into the key and text of each item.
        /// </summary>
        public List<Combo> ListarMes()
        {
            List<Combo> combos = new List<Combo>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("M");

                DataSet retorno = datos.exec("CargaCombos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Combo combo = new Combo();                    
                    combo.IdCombo = row["IdMes"].ToString();
                    combo.DescCombo = row["Mes"].ToString();

                    combos.Add(combo);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return combos;
        }

        /// <summary>
        /// Takes a Spanish month name rather than a number and turns it into 1 to 12. It then sends
        /// code D with that number to CargaCombos_pUP and maps columns IdDia and Dia.
        /// </summary>
        public List<Combo> ListarDia(string IdMes)
        {
            List<Combo> combos = new List<Combo>();
            short numeroMes = 0;
            try
            {
                // Matching is exact and case-sensitive: "Marzo" gives 3. "marzo", " Marzo", "3" or
                // null match no case, leave numeroMes at 0, and 0 is still sent.
                switch (IdMes)
                {
                    case "Enero":
                        numeroMes = 1;
                        break;
                    case "Febrero":
                        numeroMes = 2;
                        break;
                    case "Marzo":
                        numeroMes = 3;
                        break;
                    case "Abril":
                        numeroMes = 4;
                        break;
                    case "Mayo":
                        numeroMes = 5;
                        break;
                    case "Junio":
                        numeroMes = 6;
                        break;
                    case "Julio":
                        numeroMes = 7;
                        break;
                    case "Agosto":
                        numeroMes = 8;
                        break;
                    case "Septiembre":
                        numeroMes = 9;
                        break;
                    case "Octubre":
                        numeroMes = 10;
                        break;
                    case "Noviembre":
                        numeroMes = 11;
                        break;
                    case "Diciembre":
                        numeroMes = 12;
                        break;
                }

                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("D");
                datos.parametros.add(numeroMes);

                DataSet retorno = datos.exec("CargaCombos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Combo combo = new Combo();                    
                    combo.IdCombo = row["IdDia"].ToString();
                    combo.DescCombo = row["Dia"].ToString();

                    combos.Add(combo);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return combos;
        }

        /// <summary>
        /// Code TG maps Id as the key and Concepto as the display text.
        /// </summary>
        public List<Combo> ListarTipoGasto()
        {
            List<Combo> combos = new List<Combo>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("TG");

                DataSet retorno = datos.exec("CargaCombos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Combo combo = new Combo();                    
                    combo.IdCombo = row["Id"].ToString();
                    combo.DescCombo = row["Concepto"].ToString();

                    combos.Add(combo);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return combos;
        }

        /// <summary>
        /// Code TC maps Id as the key and Nom_Cuenta as the display text.
        /// </summary>
        public List<Combo> ListarCuentas()
        {
            List<Combo> combos = new List<Combo>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("TC");

                DataSet retorno = datos.exec("CargaCombos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Combo combo = new Combo();                    
                    combo.IdCombo = row["Id"].ToString();
                    combo.DescCombo = row["Nom_Cuenta"].ToString();

                    combos.Add(combo);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return combos;
        }

        /// <summary>
        /// Returns the Folio column of the first row that code F yields from CargaArchivos_pUP. An
        /// empty table makes Rows[0] throw. A DBNull Folio becomes an empty string that
        /// Convert.ToInt32 cannot parse. Either way the caller gets the rethrown Exception, never a
        /// 0.
        /// </summary>
        public int FolioCarga()
        {
            int fol = 0;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("F");

                DataSet retorno = datos.exec("CargaArchivos_pUP");

                fol = Convert.ToInt32(retorno.Tables[0].Rows[0]["Folio"].ToString());

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return fol;
        }

        /// <summary>
        /// Writes a load header under code IE, with the folio in the second slot and the file path
        /// in the third. Returns true or throws, like the other write methods.
        /// </summary>
        public bool InsertaEncabezado(int foliocarga, string ruta)
        {
            bool inserta = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("IE");
                datos.parametros.add(foliocarga);
                datos.parametros.add(ruta);

                DataSet retorno = datos.exec("CargaArchivos_pUP");

                inserta = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return inserta;
        }

        /// <summary>
        /// Runs one exec per row of the first table in archivo, all under the same folio, and
        /// reuses a single clsStoredProcedure. With zero rows no call is made and true is still
        /// returned. The loop stops at the first row that throws, and rows sent before it are not
        /// revisited here.
        /// </summary>
        public bool InsertaDetalle(int foliocarga, DataSet archivo)
        {
            bool inserta = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);

                foreach (DataRow row in archivo.Tables[0].Rows)
                {
                    // reset comes first for every row, as each single-call method does before its
                    // first add, so each row starts its parameter list from the operation code.
                    datos.reset();
                    datos.parametros.add("ID");
                    datos.parametros.add(foliocarga);
                    // The third slot stays empty. Every cell below is sent as text through
                    // ToString, so a DBNull cell goes out as an empty string. A column missing
                    // from the table makes the row indexer throw ArgumentException.
                    datos.parametros.add();
                    datos.parametros.add(row["NumeroJornada"].ToString());
                    datos.parametros.add(row["NombreParticipante"].ToString());
                    datos.parametros.add(row["Cnsc"].ToString());
                    datos.parametros.add(row["Dia"].ToString());
                    datos.parametros.add(row["Horario"].ToString());
                    datos.parametros.add(row["Local"].ToString());
                    datos.parametros.add(row["Marcador_Local"].ToString());
                    datos.parametros.add(row["Marcador_Visitante"].ToString());
                    datos.parametros.add(row["Visitante"].ToString());
                    datos.parametros.add(row["Estadio"].ToString());
                    datos.parametros.add(row["Cadena"].ToString());

                    DataSet retorno = datos.exec("CargaArchivos_pUP");
                }

                inserta = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return inserta;
        }

        /// <summary>
        /// Code FC builds folio items whose key comes from the Id column and whose visible text
        /// comes from the separate Folio column.
        /// </summary>
        public List<Combo> ListarFolioCarga()
        {
            List<Combo> combos = new List<Combo>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("FC");

                DataSet retorno = datos.exec("CargaCombos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Combo combo = new Combo();                    
                    combo.IdCombo = row["Id"].ToString();
                    combo.DescCombo = row["Folio"].ToString();

                    combos.Add(combo);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return combos;
        }

        /// <summary>
        /// Reads back the detail rows for one folio with code DC. Cnsc and both scores are
        /// converted to Int32 here, although InsertaDetalle sends those values as strings. A DBNull
        /// or non-integer value in any of them throws and aborts the whole list.
        /// </summary>
        public List<Quinela> ListaQuinela(int FolioCarga)
        {
            List<Quinela> lista = new List<Quinela>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("DC");
                datos.parametros.add(FolioCarga);

                DataSet retorno = datos.exec("CargaArchivos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Quinela quin = new Quinela();
                    // Id_Fol_Carga is read per row, so each Quinela carries the folio it was
                    // loaded under.
                    quin.Id_Cnsc_CargaDet = Convert.ToInt32(row["Id_Cnsc_CargaDet"]);
                    quin.Id_Fol_Carga = Convert.ToInt32(row["Id_Fol_Carga"]);
                    quin.NumeroJornada = row["NumeroJornada"].ToString();
                    quin.NombreParticipante = row["NombreParticipante"].ToString();
                    quin.Cnsc = Convert.ToInt32(row["Cnsc"]);
                    quin.Dia = row["Dia"].ToString();
                    quin.Horario = row["Horario"].ToString();
                    quin.Equipo_Local = row["Equipo_Local"].ToString();
                    quin.Marcador_Local = Convert.ToInt32(row["Marcador_Local"]);
                    quin.Marcador_Visitante = Convert.ToInt32(row["Marcador_Visitante"]);
                    quin.Equipo_Visitante = row["Equipo_Visitante"].ToString();
                    quin.Estadio = row["Estadio"].ToString();
                    quin.Cadena = row["Cadena"].ToString();

                    lista.Add(quin);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return lista;
        }

        /// <summary>
        /// Lists loads with code LC and no folio. Each ListaCarga keeps the Id_Fol_Carga that
        /// ProcesarCarga later reads.
        /// </summary>
        public List<ListaCarga> ListaCargaQuinela()
        {
            List<ListaCarga> lista = new List<ListaCarga>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("LC");

                DataSet retorno = datos.exec("CargaArchivos_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    ListaCarga carga = new ListaCarga();

                    // A DBNull Id_Fol_Carga makes Convert throw. The three text columns fall back
                    // to an empty string instead.
                    carga.Id_Fol_Carga = Convert.ToInt32(row["Id_Fol_Carga"]);
                    carga.Ruta_Archivo = row["Ruta_Archivo"].ToString();
                    carga.NumeroJornada = row["NumeroJornada"].ToString();
                    carga.NombreParticipante = row["NombreParticipante"].ToString();

                    lista.Add(carga);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return lista;
        }

        /// <summary>
        /// Sends only carga.Id_Fol_Carga after code PC and ignores the other ListaCarga properties.
        /// Returns true once exec completes, otherwise throws.
        /// </summary>
        public bool ProcesarCarga(ListaCarga carga)
        {
            bool procesa = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("PC");
                datos.parametros.add(carga.Id_Fol_Carga);

                DataSet retorno = datos.exec("CargaArchivos_pUP");

                procesa = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return procesa;
        }
    }
}
