/*
 * Builds and sends email over SMTP using the server, port, account and password read from
 * application configuration. The Correo_Parametro constructor looks up the recipient through
 * ResidenteBL, then picks a subject and a pipe-separated @@Key=value list by TipoCorreo. The
 * parameterless NetSendMail passes that list to CorreoBL for the body and sends it. The other two
 * overloads send caller-given text, and the four-argument one first fills a template file chosen
 * by correo_stipo and the routes from the three-argument constructor. Failures inside the SMTP
 * step come back as "ERROR: " plus the exception message, and success as "OK".
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web;

namespace zallaza.Clases
{
    public class Correo
    {
        //DATOS PARA EL ENVIO DE CORREO
        public string Lista;

        public string Asunto;
        public string Correo_Destino;

        /// <summary>
        /// Set only by the Correo_Parametro constructor. The parameterless NetSendMail reads its
        /// entrada and TipoCorreo, so it needs an object built that way.
        /// </summary>
        public Correo_Parametro lparam;

        /// <summary>
        /// Template selector for the four-argument NetSendMail: 0 uses the Bienvenida route and
        /// file, 1 the Error ones. The default -1, or any other value, sends the message without a
        /// template.
        /// </summary>
        public int correo_stipo = -1;

        /// <summary>
        /// These initializers run before every constructor body, so each configuration key must
        /// exist. A missing key yields null and ToString throws, which makes the construction of
        /// any Correo fail.
        /// </summary>
        public string servidor = ConfigurationManager.AppSettings["correo_Servidor"].ToString();
        public string puerto = ConfigurationManager.AppSettings["correo_Puerto"].ToString();
        public string cuenta = ConfigurationManager.AppSettings["correo_Cuenta"].ToString();
        public string clave = ConfigurationManager.AppSettings["correo_Clave"].ToString();

        /// <summary>
        /// Joined to Archivo_Bienvenida and Archivo_Error by plain concatenation, so a route must
        /// end with its own directory separator.
        /// </summary>
        public string Ruta_Bienvenida = string.Empty;
        public string Ruta_Error = string.Empty;

        public string Archivo_Bienvenida = ConfigurationManager.AppSettings["Archivo_Bienvenida"].ToString();
        public string Archivo_Error = ConfigurationManager.AppSettings["Archivo_Error"].ToString();

        public Correo(int lcorreo_stipo, string lRuta_Bienvenida, string lRuta_Error)
        {
            correo_stipo = lcorreo_stipo;
            Ruta_Bienvenida = lRuta_Bienvenida;
            Ruta_Error = lRuta_Error;
        }

        public Correo()
        {
            /*CONSTRUCTOR VACIO*/
        }

        /// <summary>
        /// Reads only the first row of the first table from Dato_Residente_Correo. An empty result
        /// throws IndexOutOfRangeException, and DBNull columns become empty strings through
        /// ToString.
        /// </summary>
        public Correo(Correo_Parametro param)
        {

            //CONSTRUYE OBJETO DE DATOS DEL CORREO A ENVIAR
            lparam = param;

            //********* EJECUTAR CONSULTA *********//

            var objResidente = new BussinesLogic.ResidenteBL();
            //ejecutar consulta
            System.Data.DataSet ds = objResidente.Dato_Residente_Correo(param.entrada, param.Id, param.Id_Residencia);

            //DATOS DEL CORREO DESTINATARIO
            this.Correo_Destino = ds.Tables[0].Rows[0]["eMail"].ToString();

            // Types 1, 2 and 4 build the same five placeholders and differ only in subject. For
            // example, a row with Nombre N and dir01 to dir03 D1, D2, D3 gives
            // "@@Nombre=N|@@Dir_01=D1|@@Dir_02=D2|@@Dir_03=D3|@@Fecha=" followed by the formatted
            // date. A TipoCorreo outside 1 to 5 leaves Asunto and Lista null.
            if (param.TipoCorreo == 1)
            {
                //ASUNTO DEL CORREO
                this.Asunto = "Bienvenido a ZallaZa";

                //EN LA LISTA DE DATOS
                this.Lista = "@@Nombre=" + ds.Tables[0].Rows[0]["Nombre"].ToString();
                this.Lista = Lista + "|@@Dir_01=" + ds.Tables[0].Rows[0]["dir01"].ToString();
                this.Lista = Lista + "|@@Dir_02=" + ds.Tables[0].Rows[0]["dir02"].ToString();
                this.Lista = Lista + "|@@Dir_03=" + ds.Tables[0].Rows[0]["dir03"].ToString();
                this.Lista = Lista + "|@@Fecha=" + param.Fecha.ToString("dd-MMM-yyyy HH:mm");
            }
            if (param.TipoCorreo == 2)
            {
                //ASUNTO DEL CORREO
                this.Asunto = "Rechazo de usuario para ZallaZa";

                //EN LA LISTA DE DATOS
                this.Lista = "@@Nombre=" + ds.Tables[0].Rows[0]["Nombre"].ToString();
                this.Lista = Lista + "|@@Dir_01=" + ds.Tables[0].Rows[0]["dir01"].ToString();
                this.Lista = Lista + "|@@Dir_02=" + ds.Tables[0].Rows[0]["dir02"].ToString();
                this.Lista = Lista + "|@@Dir_03=" + ds.Tables[0].Rows[0]["dir03"].ToString();
                this.Lista = Lista + "|@@Fecha=" + param.Fecha.ToString("dd-MMM-yyyy HH:mm");
            }

            // Types 3 and 5 add Dir_04, Colonia, Periodo and Importe, nine placeholders in all.
            // They are built the same way apart from the subject.
            if (param.TipoCorreo == 3)
            {
                //ASUNTO DEL CORREO
                this.Asunto = "Registro de pago en ZallaZa";    

                this.Lista = "@@Nombre=" + ds.Tables[0].Rows[0]["Nombre"].ToString();
                this.Lista = Lista + "|@@Dir_01=" + ds.Tables[0].Rows[0]["dir01"].ToString();
                this.Lista = Lista + "|@@Dir_02=" + ds.Tables[0].Rows[0]["dir02"].ToString();
                this.Lista = Lista + "|@@Dir_03=" + ds.Tables[0].Rows[0]["dir03"].ToString();
                this.Lista = Lista + "|@@Dir_04=" + ds.Tables[0].Rows[0]["dir04"].ToString();
                this.Lista = Lista + "|@@Colonia=" + ds.Tables[0].Rows[0]["Nom_Colonia"].ToString();
                this.Lista = Lista + "|@@Periodo=" + param.Periodo.ToString();
                // The "C" format uses the current culture's currency symbol and decimals; for
                // example, 1500 becomes "$1,500.00" under en-US.
                this.Lista = Lista + "|@@Importe=" + param.Importe.ToString("C");
                this.Lista = Lista + "|@@Fecha=" + param.Fecha.ToString("dd-MMM-yyyy HH:mm");

            }
            //rechazo de pagos
            if (param.TipoCorreo == 5)
            {
                Asunto = "RECHAZO de pago en ZallaZa";

                this.Lista = "@@Nombre=" + ds.Tables[0].Rows[0]["Nombre"].ToString();
                this.Lista = Lista + "|@@Dir_01=" + ds.Tables[0].Rows[0]["dir01"].ToString();
                this.Lista = Lista + "|@@Dir_02=" + ds.Tables[0].Rows[0]["dir02"].ToString();
                this.Lista = Lista + "|@@Dir_03=" + ds.Tables[0].Rows[0]["dir03"].ToString();
                this.Lista = Lista + "|@@Dir_04=" + ds.Tables[0].Rows[0]["dir04"].ToString();
                Lista = Lista + "|@@Colonia=" + ds.Tables[0].Rows[0]["Nom_Colonia"].ToString();
                Lista = Lista + "|@@Periodo=" + param.Periodo;
                Lista = Lista + "|@@Importe=" + param.Importe.ToString("C");
                Lista = Lista + "|@@Fecha=" + param.Fecha.ToString("dd-MMM-yyyy HH:mm");

            }
            if (param.TipoCorreo == 4)
            {
                //ASUNTO DEL CORREO
                this.Asunto = "Restablecer contraseña de usuario para ZallaZa";

                //EN LA LISTA DE DATOS
                this.Lista = "@@Nombre=" + ds.Tables[0].Rows[0]["Nombre"].ToString();
                this.Lista = Lista + "|@@Dir_01=" + ds.Tables[0].Rows[0]["dir01"].ToString();
                this.Lista = Lista + "|@@Dir_02=" + ds.Tables[0].Rows[0]["dir02"].ToString();
                this.Lista = Lista + "|@@Dir_03=" + ds.Tables[0].Rows[0]["dir03"].ToString();
                this.Lista = Lista + "|@@Fecha=" + param.Fecha.ToString("dd-MMM-yyyy HH:mm");
            }
        }

        /// <summary>
        /// Needs the Correo_Parametro constructor to have run, because lparam, Correo_Destino and
        /// Lista feed CorreoBL.Envia_Correo, whose returned text becomes the body. This step sits
        /// outside the try, so its exceptions reach the caller.
        /// </summary>
        public string NetSendMail()
        {
            //OBTNER MODELO DE CORREO
            var objCorreo = new BussinesLogic.CorreoBL();
            string texto = objCorreo.Envia_Correo(lparam.entrada, lparam.TipoCorreo, Correo_Destino, Lista);
            bool isHtml = false;

            // Any non-empty text is sent as HTML. An empty result still goes out, as an empty
            // plain-text body.
            if (texto.Length > 0)
            {
                isHtml = true;
            }

            //ENVIO CORREO
            try
            {
                using (MailMessage message = new MailMessage())
                using (SmtpClient smtpClient = new SmtpClient(servidor))
                {
                    if (isHtml)
                        message.IsBodyHtml = true;

                    message.From = new MailAddress(cuenta);
                    message.To.Add(Correo_Destino);
                    message.Subject = Asunto;
                    message.Body = texto;
                    // The port setting is parsed on every send inside the try, so a non-numeric
                    // value comes back as an ERROR string rather than an exception.
                    smtpClient.Port = Convert.ToInt32(puerto);
                    smtpClient.Credentials = new NetworkCredential(cuenta, clave);
                    smtpClient.EnableSsl = true;
                    smtpClient.Send(message);
                    return "OK";
                }
            }
            catch (Exception e)
            {
                return "ERROR: " + e.Message;
            }
        }

        //FUNCION de ENVIO de correo definida en el llamado
        public string NetSendMail(string cuenta_destino, string asunto, string mensaje)
        {

            // Sends caller-given text with no template. Any non-empty mensaje is flagged as HTML,
            // whatever its content.
            bool isHtml = false;

            if (mensaje.Length > 0)
            {
                isHtml = true;
            }

            //ENVIO CORREO
            try
            {
                using (MailMessage message = new MailMessage())
                using (SmtpClient smtpClient = new SmtpClient(servidor))
                {
                    if (isHtml)
                        message.IsBodyHtml = true;

                    message.From = new MailAddress(cuenta);
                    message.To.Add(cuenta_destino);
                    message.Subject = asunto;
                    message.Body = mensaje;
                    smtpClient.Port = Convert.ToInt32(puerto);
                    smtpClient.Credentials = new NetworkCredential(cuenta, clave);

                    smtpClient.EnableSsl = true;
                    smtpClient.Send(message);
                    return "OK";
                }
            }
            catch (Exception e)
            {
                return "ERROR: " + e.Message;
            }
        }

        //FUNCION de ENVIO de correo definida en el llamado
        public string NetSendMail(string Titulo, string cuenta_destino, string asunto, string mensaje)
        {

            // Fills a template file with Titulo and mensaje when correo_stipo is 0 or 1. The
            // template step runs before the try, so a missing or unreadable file throws to the
            // caller instead of returning an ERROR string.
            bool isHtml = false;

            string texto = string.Empty;

            if (correo_stipo == 0)
            {
                //cambiar el titulo y el texto del archivo base
                texto = Archivo_Cambio("@@TITULO", Titulo, "@@MENSAJE", mensaje);
            }
            if (correo_stipo == 1)
            {
                //cambiar el titulo y el texto del archivo base
                texto = Archivo_Cambio("@@TITULO", Titulo, "@@MENSAJE", mensaje);
            }

            // An empty result, from an empty template or from a correo_stipo outside 0 and 1,
            // keeps the original mensaje and sends it as plain text.
            if (texto.Length > 0)
            {
                mensaje = texto;
                isHtml = true;
            }
            //ENVIO CORREO
            try
            {
                using (MailMessage message = new MailMessage())
                using (SmtpClient smtpClient = new SmtpClient(servidor))
                {
                    if (isHtml)
                        message.IsBodyHtml = true;

                    message.From = new MailAddress(cuenta);
                    message.To.Add(cuenta_destino);
                    message.Subject = asunto;
                    message.Body = mensaje;
                    smtpClient.Port = Convert.ToInt32(puerto);
                    smtpClient.Credentials = new NetworkCredential(cuenta, clave);

                    smtpClient.EnableSsl = true;
                    smtpClient.Send(message);
                    return "OK";
                }
            }
            catch (Exception e)
            {
                return "ERROR: " + e.Message;
            }
        }

        //hacer cambio en base al archivo
        private string Archivo_Cambio(string Cadena_Buscar_Texto, string Valor_Sustituir_Texto, string Cadena_Buscar_Mensaje, string Valor_Sustituir_Mensaje)
        {
            // Returns the template at the route chosen by correo_stipo, with every occurrence of
            // each search string replaced on each line. It is called only with correo_stipo 0 or
            // 1, which is what makes ruta non-empty.
            string ruta = string.Empty;

            string texto = string.Empty;

            if (correo_stipo == 0)
            {
                ruta = Ruta_Bienvenida + Archivo_Bienvenida;
            }
            if (correo_stipo == 1)
            {
                ruta = Ruta_Error + Archivo_Error;
            }

            //base de lectura 
            using (StreamReader sr = new StreamReader(ruta))
            {

                string line;

                // Read lines from the file until the end of the file is reached.

                while ((line = sr.ReadLine()) != null)
                {
                    //esta la cadena a buscar
                    if (line.Contains(Cadena_Buscar_Texto))
                    {
                        //se hace el cambio 
                        line = line.Replace(Cadena_Buscar_Texto, Valor_Sustituir_Texto);
                    }
                    // Runs after the title replacement on the same line, so a Titulo that contains
                    // the message token has that token replaced by the message too. A token split
                    // across two lines is never found.
                    if (line.Contains(Cadena_Buscar_Mensaje))
                    {
                        //se hace el cambio 
                        line = line.Replace(Cadena_Buscar_Mensaje, Valor_Sustituir_Mensaje);
                    }

                    // ReadLine strips line endings and nothing puts them back, so the template
                    // becomes one line. For example, the lines "<p>" and "@@MENSAJE</p>" with
                    // mensaje "Hi" give "<p>Hi</p>".
                    texto = texto + line;
                }

            }

            return texto;
        }
    }
}
