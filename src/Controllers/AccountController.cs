/*
 * Handles email-and-password accounts through UsuariosBL: sign-in, registration, and a reset flow
 * that emails a token link and later accepts a new password for that token. Passwords are stored
 * as SHA-512 hashes from CryptoHelper.ComputeHash and checked with CryptoHelper.Confirm. Each POST
 * replies with a Response whose IsSuccess is true, and the outcome travels in Message and Id. The
 * reset steps run in order: RecuperarCuenta POST stores a URL-encoded token and mails a link,
 * ResetPass GET looks that token up before showing the form, and ResetPass POST saves the new hash
 * and clears the token.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class AccountController : Controller
    {
        // GET: Account
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// A session is created only when the password matches and Rol_Id is 1; success returns Id
        /// -1 with the Home URL. An unknown email, a wrong password and any other role all return
        /// Id 0 and the same error text.
        /// </summary>
        [HttpPost]
        public ActionResult Index(string email, string password, bool? recordar)
        {
            UsuariosBL usuariosBL = new UsuariosBL();
            int id = 0;
            string message = "El usuario y/o contraseña son incorrectos.";
            // A missing recordar counts as false; the value is passed to AddUserToSession.
            recordar = recordar == null ? false : recordar.Value;
            bool existe = usuariosBL.ExisteUsuarioCorreo(email);
            if (existe)
            {
                List<Usuarios> usuarios = usuariosBL.DatosUsuario(email);
                if (usuarios != null)
                {
                    if (CryptoHelper.Confirm(password, usuarios[0].Password, CryptoHelper.Supported_HA.SHA512))
                    {
                        if (usuarios[0].Rol_Id == 1)
                        {
                            id = -1;
                            SessionHelper.AddUserToSession(usuarios[0].Id.ToString(), recordar.Value);
                            SessionHelper.ActualizarSession(usuarios);
                            message = Url.Content("~/Home");
                        }
                    }
                }
            }
            return Json(new Response()
            {
                IsSuccess = true,
                Message = message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Registrarme()
        {
            return View();
        }
        /// <summary>
        /// A new user is created active, with Rol_Id 1 and empty Nombres and Telefono. After
        /// Registrar succeeds, a welcome mail links to the site root from ToolsHelper.UrlOriginal,
        /// and the user is read back so the reply can return the new Id.
        /// </summary>
        [HttpPost]
        public ActionResult Registrarme(string CorreoElectronico, string Password)
        {

            UsuariosBL usuariosBL = new UsuariosBL();
            string message = "";
            int id = 0;
            bool existe = usuariosBL.ExisteUsuarioCorreo(CorreoElectronico);
            if (!existe)
            {
                List<Usuarios> usuarios = usuariosBL.DatosUsuario(CorreoElectronico);
                if (usuarios.Count > 0)
                {


                    message = "El usuario ya existe en nuestra base de datos, intente recuperar su cuenta para cambiar su contraseña.";

                }
                else
                {
                    var pass = CryptoHelper.ComputeHash(Password, CryptoHelper.Supported_HA.SHA512);
                    bool resultado = usuariosBL.Registrar(new Usuarios
                    {
                        Activo = true,
                        CorreoElectronico = CorreoElectronico,
                        Fecha = DateTime.Now,
                        Nombres = "",
                        Password = pass,
                        Rol_Id = 1,
                        Telefono = ""
                    });

                    if (resultado)
                    {
                        Uri uri = new Uri(ToolsHelper.UrlOriginal(Request));
                        string mensaje = $"Gracias por suscribirse al sistema de CASAPLUS.NET, puede entrar con el usuario y contraseña registrada. <a href='{uri}'>CASAPLUS.NET</a>";
                        ToolsHelper.SendMail(CorreoElectronico, "Gracias por registrarte a CASAPLUS.NET", mensaje);
                        message = "Te registraste correctamente, ya puedes entrar al sistema.";
                        List<Usuarios> usuarios2 = usuariosBL.DatosUsuario(CorreoElectronico);
                        id = usuarios2[0].Id;
                    }
                    else
                    {
                        message = "Disculpe las molestias, por el momento no podemos conectarnos con el servidor, intentelo nuevamente.";
                    }
                }
            }
            else
            {
                message = "El usuario ya existe en nuestra base de datos, intente recuperar su cuenta para cambiar su contraseña.";
            }
            return Json(new Response()
            {
                IsSuccess = true,
                Message = message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult RecuperarCuenta() => View();

        [HttpPost]
        public ActionResult RecuperarCuenta(string CorreoElectronico)
        {
            UsuariosBL usuariosBL = new UsuariosBL();
            int id = 0;
            string message = "El correo no se encuentra registrado.";
            bool existe = usuariosBL.ExisteUsuarioCorreo(CorreoElectronico);
            if (existe)
            {
                List<Usuarios> usuarios = usuariosBL.DatosUsuario(CorreoElectronico);
                if (usuarios != null)
                {
                    usuarios[0].Activo = true;
                    string tkn = usuarios[0].Id + usuarios[0].CorreoElectronico;
                    var pass = CryptoHelper.ComputeHash(tkn, CryptoHelper.Supported_HA.SHA512);
                    usuarios[0].Token = Server.UrlEncode(pass);
                    bool resultado = usuariosBL.Actualizar(new Usuarios
                    {
                        Activo = usuarios[0].Activo,
                        CorreoElectronico = usuarios[0].CorreoElectronico,
                        Fecha = DateTime.Now,
                        Nombres = usuarios[0].Nombres,
                        Password = usuarios[0].Password,
                        Rol_Id = usuarios[0].Rol_Id,
                        Token = usuarios[0].Token,
                        Telefono = usuarios[0].Telefono
                    });
                    string urlEnviar = ToolsHelper.UrlOriginal(Request) + "/Account/ResetPass/?tkn=" + usuarios[0].Token;
                    string mensaje = $"Para restaurar tu cuenta de CASAPLUS.NET, entra a la siguiente liga y crea una nueva contraseña. <br/><br/> <a href='{urlEnviar}'>CASAPLUS.NET recuperar cuenta</a>";
                    ToolsHelper.SendMail(CorreoElectronico, "Recuperar cuenta de CASAPLUS.NET", mensaje);
                    message = "Se envío un correo con la información requerida para recuperar su cuenta.";
                }
            }
            // An unknown email keeps the default text, and Id stays 0 in every case.
            return Json(new Response()
            {
                IsSuccess = true,
                Message = message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult ResetPass(string tkn)
        {
            if (string.IsNullOrEmpty(tkn) == false)
            {
                UsuariosBL usuariosBL = new UsuariosBL();
                // The query string arrives decoded, so encoding it again rebuilds the encoded form
                // stored by RecuperarCuenta. ViewBag.tkn passes that form to the view for the POST
                // below.
                tkn = Server.UrlEncode(tkn);
                ViewBag.tkn = tkn;
                List<Usuarios> usuarios = usuariosBL.DatosUsuarioToken(tkn);
                if (usuarios != null)
                {
                    return View();
                }
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Looks the user up by the token as received. It stores the new hash and sets Token to "",
        /// so each link works once. A null or empty lookup returns the expired-token message.
        /// </summary>
        [HttpPost]
        public ActionResult ResetPass(string Password, string tkn)
        {
            UsuariosBL usuariosBL = new UsuariosBL();
            string message = "";
            int id = 0;
            List<Usuarios> usuarios = usuariosBL.DatosUsuarioToken(tkn);
            if (usuarios != null && usuarios.Count > 0)
            {
                var pass = CryptoHelper.ComputeHash(Password, CryptoHelper.Supported_HA.SHA512);

                usuarios[0].Password = pass;
                usuarios[0].Token = "";

                usuariosBL.Actualizar(new Usuarios
                {
                    Activo = usuarios[0].Activo,
                    CorreoElectronico = usuarios[0].CorreoElectronico,
                    Fecha = DateTime.Now,
                    Nombres = usuarios[0].Nombres,
                    Password = usuarios[0].Password,
                    Rol_Id = usuarios[0].Rol_Id,
                    Token = usuarios[0].Token,
                    Telefono = usuarios[0].Telefono
                });
                message = "Se actualizó la contraseña correctamente, ya puede entrar al sistema CASAPLUS.NET.";
            }
            else
            {
                message = "El token se encuentra vencido, necesita recuperar nuevamente su cuenta.";
            }
            return Json(new Response()
            {
                IsSuccess = true,
                Message = message,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }
    }
}
