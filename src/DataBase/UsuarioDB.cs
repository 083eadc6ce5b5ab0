/*
 * Manages user accounts through a single stored procedure, Usuarios_pUP, choosing the operation
 * with a code in the first parameter position. Each method builds a new SqlConnection from the
 * strCnxApp AppSettings value and wraps it in a clsStoredProcedure. It resets that wrapper, adds
 * positional parameters and calls exec. Read methods map each row of the first table to a Usuarios
 * object. The Existe methods read a single flag from the first cell and treat only 1 as true.
 * Write methods return true once exec returns without throwing. Any failure is rethrown as a plain
 * Exception that keeps only the message.
 */
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;


namespace zallaza.DataBase
{
    /// <summary>
    /// Parameter positions used here: 1 operation code, 2 CorreoElectronico, 3 Password, 4
    /// Telefono, 5 Nombres, 6 Rol_Id, 7 Token, 8 Id. Calls that need a later position fill the
    /// earlier ones with empty add() calls.
    /// </summary>
    public class UsuarioDB
    {
        /// <summary>
        /// Sends only "LT" and maps every returned row, including the Password and Token columns.
        /// </summary>
        public List<Usuarios> Listar()
        {

            List<Usuarios> listausuario = new List<Usuarios>();

            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LT");
                DataSet dsUsuario = eje.exec("Usuarios_pUP");

                //-- Conversion DataSet -> List<Usuarios>
                foreach (DataRow fila in dsUsuario.Tables[0].Rows)
                {
                    // The same mapping appears in all four read methods, so a column change must
                    // be made in each. DBNull in Id, Rol_Id or Fecha makes the Convert call throw,
                    // while DBNull in a string column becomes an empty string.
                    Usuarios usuario = new Usuarios()
                    {
                        Id = Convert.ToInt32(fila["Id"]),
                        CorreoElectronico = fila["CorreoElectronico"].ToString(),
                        Password = fila["Password"].ToString(),
                        Telefono = fila["Telefono"].ToString(),
                        Nombres = fila["Nombres"].ToString(),
                        Fecha = Convert.ToDateTime(fila["Fecha"]),
                        Rol_Id = Convert.ToInt32(fila["Rol_Id"]),
                        Token = fila["Token"].ToString(),
                        
                    };
                    listausuario.Add(usuario);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                // Only the message survives, so callers see a plain Exception whatever failed: a
                // configuration error, SQL error, missing column or bad conversion.
                throw new Exception(ex.Message);
            }

            return listausuario;
        }





        //-- Existe Usuario
        public Boolean ExisteUsuarioId(int Id)
        {
            // Stays false unless the procedure's first cell converts to exactly 1.
            Boolean resultado = false;

            try
            {

                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;

                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("BI");
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                // Six empty adds fill positions 2 to 7, so the id lands in position 8, as in
                // Actualizar.
                eje.parametros.add(Id);
                DataSet dsUsuario = eje.exec("Usuarios_pUP");
                String valorRetorno = dsUsuario.Tables[0].Rows[0][0].ToString();
                // Reads row 0, column 0 of the first table. For example, "1" gives true, while "0"
                // or "2" give false. An empty result throws IndexOutOfRangeException, non-numeric
                // text throws FormatException, and a value above 32767 overflows Int16. All of
                // these surface as a rethrown Exception.
                if (Convert.ToInt16(valorRetorno) == 1) resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return resultado;

        }


        //-- Existe Usuario
        public Boolean ExisteUsuarioCorreo(string correoelectronico)
        {
            // Same flag check as ExisteUsuarioId, with the "BC" code.
            Boolean resultado = false;

            try
            {

                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;


                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("BC");
                // The email goes into position 2, its slot in the insert layout. No trimming or
                // case change is done here.
                eje.parametros.add(correoelectronico);

                DataSet dsUsuario = eje.exec("Usuarios_pUP");
                String valorRetorno = dsUsuario.Tables[0].Rows[0][0].ToString();
                // True only when the first cell is 1; an empty result throws instead of returning
                // false.
                if (Convert.ToInt16(valorRetorno) == 1) resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;
        }

        /// <summary>
        /// Passes the email and password to the "BP" operation and lets the procedure decide
        /// whether the pair matches. This method only reads back its 0 or 1 style flag.
        /// </summary>
        public Boolean ExisteUsuario(string correoelectronico, string password)
        {
            Boolean resultado = false;
            try
            {

                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;



                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("BP");
                eje.parametros.add(correoelectronico);
                // The password is sent exactly as received, in position 3. Whatever comparison is
                // done happens inside the procedure.
                eje.parametros.add(password);
                DataSet dsUsuario = eje.exec("Usuarios_pUP");
                String valorRetorno = dsUsuario.Tables[0].Rows[0][0].ToString();
                // Same rule as the other Existe methods: exactly 1 means true, and any other
                // number means false.
                if (Convert.ToInt16(valorRetorno) == 1) resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return resultado;

        }

        /// <summary>
        /// Looks up by Id through "LU" and returns a list. Callers get an empty list when nothing
        /// matches and should check the count before taking the first element.
        /// </summary>
        public List<Usuarios> DatosUsuario(int Id)
        {

            List<Usuarios> listadatosusuario = new List<Usuarios>();

            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LU");
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                // The id goes to position 8 after six empty slots.
                eje.parametros.add(Id);
                DataSet dsUsuario = eje.exec("Usuarios_pUP");

                //-- Conversion DataSet -> List<Usuarios>
                foreach (DataRow fila in dsUsuario.Tables[0].Rows)
                {
                    Usuarios usuario = new Usuarios()
                    {
                        Id = Convert.ToInt32(fila["Id"]),
                        CorreoElectronico = fila["CorreoElectronico"].ToString(),
                        Password = fila["Password"].ToString(),
                        Telefono = fila["Telefono"].ToString(),
                        Nombres = fila["Nombres"].ToString(),
                        Fecha = Convert.ToDateTime(fila["Fecha"]),
                        Rol_Id = Convert.ToInt32(fila["Rol_Id"]),
                        Token = fila["Token"].ToString(),

                    };
                    listadatosusuario.Add(usuario);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

            return listadatosusuario;
        }

        /// <summary>
        /// Overload that looks up by email through "LC". The email is sent in position 2, so no
        /// padding is needed.
        /// </summary>
        public List<Usuarios> DatosUsuario(string correoelectronico)
        {

            List<Usuarios> listadatosusuario = new List<Usuarios>();

            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LC");
                // Only the code and the email are added; positions after 2 are not sent at all.
                eje.parametros.add(correoelectronico);

                DataSet dsUsuario = eje.exec("Usuarios_pUP");

                //-- Conversion DataSet -> List<Usuarios>
                foreach (DataRow fila in dsUsuario.Tables[0].Rows)
                {
                    Usuarios usuario = new Usuarios()
                    {
                        Id = Convert.ToInt32(fila["Id"]),
                        CorreoElectronico = fila["CorreoElectronico"].ToString(),
                        Password = fila["Password"].ToString(),
                        Telefono = fila["Telefono"].ToString(),
                        Nombres = fila["Nombres"].ToString(),
                        Fecha = Convert.ToDateTime(fila["Fecha"]),
                        Rol_Id = Convert.ToInt32(fila["Rol_Id"]),
                        Token = fila["Token"].ToString(),
                       

                    };
                    listadatosusuario.Add(usuario);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

            return listadatosusuario;
        }

        /// <summary>
        /// Looks up by token through "LK". The token sits in position 7, after five empty adds for
        /// positions 2 to 6.
        /// </summary>
        public List<Usuarios> DatosUsuarioToken(string Token)
        {

            List<Usuarios> listadatosusuario = new List<Usuarios>();

            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LK");
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                // The token is passed as received; a null here is not replaced the way Registrar
                // replaces it.
                eje.parametros.add(Token);
                DataSet dsUsuario = eje.exec("Usuarios_pUP");

                //-- Conversion DataSet -> List<Usuarios>
                foreach (DataRow fila in dsUsuario.Tables[0].Rows)
                {
                    Usuarios usuario = new Usuarios()
                    {
                        Id = Convert.ToInt32(fila["Id"]),
                        CorreoElectronico = fila["CorreoElectronico"].ToString(),
                        Password = fila["Password"].ToString(),
                        Telefono = fila["Telefono"].ToString(),
                        Nombres = fila["Nombres"].ToString(),
                        Fecha = Convert.ToDateTime(fila["Fecha"]),
                        Rol_Id = Convert.ToInt32(fila["Rol_Id"]),
                        Token = fila["Token"].ToString(),
                  
                    };
                    listadatosusuario.Add(usuario);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

            return listadatosusuario;
        }



        /// <summary>
        /// Inserts through "I" with positions 1 to 7. Id and Fecha are not sent, so the procedure
        /// supplies them. The method returns true or throws; it has no path that returns false.
        /// </summary>
        public Boolean Registrar(Usuarios usuario)
        {
            Boolean resultado = false;
            string Token = string.Empty;
            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);

                // A null token is swapped for an empty string, so position 7 always receives a
                // non-null string on insert.
                if (usuario.Token == null)
                    Token = "";
                else
                    Token = usuario.Token;

                eje.reset();
                eje.parametros.add("I");
                // The order here defines the insert positions 2 to 7. Reordering these lines would
                // store values in the wrong columns.
                eje.parametros.add(usuario.CorreoElectronico);
                eje.parametros.add(usuario.Password);
                eje.parametros.add(usuario.Telefono);
                eje.parametros.add(usuario.Nombres);
                eje.parametros.add(usuario.Rol_Id);
                eje.parametros.add(Token);
                DataSet dsUsuario = eje.exec("Usuarios_pUP");
                // Set only after exec returns; the DataSet is not read.
                resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;

        }

        /// <summary>
        /// Sends every editable field plus Id in position 8, so each listed field is overwritten.
        /// Callers must pass a fully loaded user, including the current Password and Token.
        /// </summary>
        public Boolean Actualizar(Usuarios usuario)
        {
            Boolean resultado = false;
            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("U");
                eje.parametros.add(usuario.CorreoElectronico);
                eje.parametros.add(usuario.Password);
                eje.parametros.add(usuario.Telefono);
                eje.parametros.add(usuario.Nombres);
                eje.parametros.add(usuario.Rol_Id);
                // Unlike Registrar, the token goes in as it is, so a null token reaches the
                // procedure unchanged.
                eje.parametros.add(usuario.Token);
                // Id in position 8 selects the row; the six values before it are the new contents.
                eje.parametros.add(usuario.Id);

                DataSet dsUsuario = eje.exec("Usuarios_pUP");
                resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;

        }

        /// <summary>
        /// Deletes with "D" using only usuario.Id; the other properties are ignored.
        /// </summary>
        public Boolean Eliminar(Usuarios usuario)
        {
            Boolean resultado = false;
            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("D");
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                // Six empty adds place the id in position 8. True means only that exec returned,
                // even if no user had that id.
                eje.parametros.add(usuario.Id);
                DataSet dsUsuario = eje.exec("Usuarios_pUP");
                resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;

        }


    }
}
