/*
 * Runs the sign-in, first-access, password-change, sign-out and email-verification actions. Most
 * POSTs answer an AJAX call with a Response whose Message holds the URL the client should open
 * next and whose responseText holds the text to show. The two credential paths, Index POST and
 * Acceso_Vigilante POST, follow one sequence: pass the password through CCryptorEngine.Encriptar,
 * check it with AccesoBL.Valida_Acceso, branch on the returned flags, then store the user through
 * SessionHelper. The other guarded actions read that state back with SessionHelper.DatosEntrada
 * and fall back to the Acceso URL when it returns null, so a successful sign-in must come first.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class AccesoController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Shows the first-access form only when session data exists; the master-user branches of
        /// both sign-in POSTs store that data with DatosGlobales and send the client here.
        /// </summary>
        public ActionResult Primer_Ingreso()
        {
            Acceso acceso = SessionHelper.DatosEntrada();

            if (acceso == null)
                return RedirectToAction("Index", "Acceso");
            else
            return View();
        }

        public ActionResult Acceso_Vigilante()
        {
            return View();
        }

        public ActionResult Recuperar_Clave()
        {
            Acceso acceso = SessionHelper.DatosEntrada();

            if (acceso == null)
                return RedirectToAction("Index", "Acceso");
            else
                return View();
        }

        /// <summary>
        /// ViewBag.Administrador tells the view the role: 1 when Bit_Admin_Gral is set, 2 when only
        /// Bit_Admin_Col is set, 0 otherwise. Bit_Admin_Gral is tested first, so a user with both
        /// flags gets 1.
        /// </summary>
        public ActionResult Cambio_Clave()
        {
            Acceso acceso = SessionHelper.DatosEntrada();

            if (acceso == null)
                return RedirectToAction("Index", "Acceso");
            else
            {
                if (acceso.Bit_Admin_Gral)
                    ViewBag.Administrador = 1;
                else
                {
                    if (acceso.Bit_Admin_Col)
                                ViewBag.Administrador = 2;
                            else
                                ViewBag.Administrador = 0;
                }

                return View();
            }
        }

        /// <summary>
        /// Serializes the session's Acceso object as it is, so with no session the JSON body is
        /// null; only an exception produces a Response with Id -1.
        /// </summary>
        public JsonResult Datos_Usuario()
        {
            try
            {
                Acceso acceso = SessionHelper.DatosEntrada();
                return Json(acceso, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1

                }, JsonRequestBehavior.AllowGet);

            }
        }

        public JsonResult Salida()
        {
            // message and result start at their failure values and are replaced only when the call
            // below returns without throwing.
            Acceso acceso = SessionHelper.DatosEntrada();
            AccesoBL accesoBL = new AccesoBL();
            int id = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                // IsSuccess in the reply carries the return value of accesoBL.Salida, while
                // message becomes "Salida OK" whenever no exception occurs. Session.Clear runs
                // after this call, so an exception here leaves the session in place.
                result = accesoBL.Salida(acceso);
                Session.Clear();

                message = "Salida OK";

            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id

                }, JsonRequestBehavior.AllowGet);

            }

            return Json(new Response
            {
                IsSuccess = result,
                Message = message,
                Id = id

            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The old password goes through Encriptar and is compared with acceso.Clave from session,
        /// so a wrong old password is turned away before AccesoBL is called. Failure replies still
        /// set IsSuccess true; the client tells them apart by Id -1 and a non-empty responseText.
        /// </summary>
        [HttpPost]
        public ActionResult Cambio_Clave(string pCveAnterior, string pCveNueva)
        {
            Acceso acceso = SessionHelper.DatosEntrada();
            AccesoBL accesoBL = new AccesoBL();
            Encriptar_DesEncriptar.CCryptorEngine encriptar_desencriptar = new Encriptar_DesEncriptar.CCryptorEngine();

            // With no session the reply has IsSuccess false and the sign-in URL in Message, the
            // same shape Primer_Ingreso POST uses.
            if (acceso == null)
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = Url.Content("~/Acceso"),
                    Id = -1
                }, JsonRequestBehavior.AllowGet);

            string strAccion = string.Empty;
            string cvehash = encriptar_desencriptar.Encriptar(pCveAnterior);
            if (cvehash != acceso.Clave)
            {
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = "La clave anterior no es la correcta",
                    Id = -1,
                    responseText = "La clave anterior no es la correcta"
                }, JsonRequestBehavior.AllowGet);

            }
            try
            {

                
                string cvenuevahash = encriptar_desencriptar.Encriptar(pCveNueva);
                // Only the Encriptar output of the new password is handed to the business layer;
                // the plain text is not stored on acceso.
                bool resp = accesoBL.Cambio_Clave(acceso, cvenuevahash);
                if (resp == false)
                {
                    return Json(new Response
                    {
                        IsSuccess = true,
                        Message = "No se pudo cambiar la clave",
                        Id = -1,
                        responseText = "No se pudo cambiar la clave"
                    }, JsonRequestBehavior.AllowGet);
                }

                // Updating the in-memory object first means both the session string below and
                // DatosGlobales carry the new value, so a later change uses it as the old password
                // to compare against.
                acceso.Clave = cvenuevahash;

                // The session string has eight pipe-separated fields: "1", Usuario, Clave, "1",
                // "WEB", Id_Num_cnxSesion, the literal "DatosUsuario_pUP" and Id_Usuario. For
                // example, user u1 with connection 7 and id 42 gives
                // "1|u1|<clave>|1|WEB|7|DatosUsuario_pUP|42". Both sign-in paths build the same
                // layout.
                var userSession = string.Concat("1", "|",
                    acceso.Usuario, "|",
                    acceso.Clave, "|",
                    "1", "|",
                    "WEB", "|",
                    acceso.Id_Num_cnxSesion.ToString(), "|",
                    "DatosUsuario_pUP", "|",
                    acceso.Id_Usuario.ToString());

                SessionHelper.AddUserToSession(userSession, false);
                SessionHelper.DatosGlobales(acceso);

                // strAccion is never assigned in this method, so a successful change returns an
                // empty Message with Id 0.
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = strAccion,
                    Id = 0,
                    responseText = ""
                }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = ex.Message,
                    Id = -1,
                    responseText = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Acceso_Vigilante(string codigo)
        {
            if (codigo.Contains("USUARIO") == false)
            {
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = Url.Content("~/Acceso/Acceso_Vigilante"),
                    Id = -1,
                    responseText = "El código ingresado es incorrecto"
                }, JsonRequestBehavior.AllowGet);

            }

            if (codigo.Contains("|") == false)
            {
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = Url.Content("~/Acceso/Acceso_Vigilante"),
                    Id = -1,
                    responseText = "El código ingresado es incorrecto"
                }, JsonRequestBehavior.AllowGet);

            }

            char[] delimiter = { '|' };
            string[] parsedText = codigo.Split(delimiter);

            if (parsedText.Length != 4)
            {
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = Url.Content("~/Acceso/Acceso_Vigilante"),
                    Id = -1,
                    responseText = "El código ingresado es incorrecto"
                }, JsonRequestBehavior.AllowGet);

            }
            int idresidencia;
            string email, clavevigilante;
            idresidencia = Convert.ToInt32(parsedText[1]);
            email = parsedText[2];
            clavevigilante = parsedText[3];



            AccesoBL accesoBL = new AccesoBL();
            Encriptar_DesEncriptar.CCryptorEngine encriptar_desencriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            // Only the password field goes through Encriptar; the email field is used as the user
            // name for Valida_Acceso.
            string cvehash = encriptar_desencriptar.Encriptar(clavevigilante);
            string strAccion = string.Empty;

            try
            {
                // From here on the flow matches Index POST. It omits the two Bit_Autorizado checks
                // that Index applies before the master-user branch.
                Acceso acceso = accesoBL.Valida_Acceso(email, cvehash);
                // A non-empty Mensaje from Valida_Acceso means a rejection, and its text is shown
                // to the user as it is.
                if (acceso.Mensaje.Length > 0)
                {
                    return Json(new Response
                    {
                        IsSuccess = true,
                        Message = Url.Content("~/Acceso"),
                        Id = -1,
                        responseText = acceso.Mensaje
                    }, JsonRequestBehavior.AllowGet);
                }

                if (acceso.Bit_Usuario_Maestro)
                {
                    // The result of Valida_Acceso_Maestro replaces acceso. It must report Existe,
                    // Bit_Activo true and Bit_CambioClave false before the client is sent to
                    // Primer_Ingreso.
                    acceso = accesoBL.Valida_Acceso_Maestro(email, clavevigilante);
                    if (acceso.Existe == false)
                    {
                        return Json(new Response
                        {
                            IsSuccess = true,
                            Message = Url.Content("~/Acceso"),
                            Id = -1,
                            responseText = "El usuario maestro o no existe o la clave es incorrecta"
                        }, JsonRequestBehavior.AllowGet);
                    }

                    if (acceso.Bit_Activo == false)
                    {
                        return Json(new Response
                        {
                            IsSuccess = true,
                            Message = Url.Content("~/Acceso"),
                            Id = -1,
                            responseText = "El usuario maestro no esta activo"
                        }, JsonRequestBehavior.AllowGet);
                    }


                    if (acceso.Bit_CambioClave)
                    {
                        return Json(new Response
                        {
                            IsSuccess = true,
                            Message = Url.Content("~/Acceso"),
                            Id = -1,
                            responseText = "El usuario maestro ya realizo su proceso de 1er acceso, favor de usar el usuario y contraseña que generaron."
                        }, JsonRequestBehavior.AllowGet);

                    }

                    // This branch calls only DatosGlobales, not AddUserToSession, before routing
                    // to the first-access form.
                    SessionHelper.DatosGlobales(acceso);
                    strAccion = Url.Content("~/Acceso/Primer_Ingreso");
                }
                else
                {
                    // The pending-authorization rejection applies only to users with none of
                    // Bit_Admin_Gral, Bit_Admin_Col or Bit_Caseta who are inactive and neither
                    // authorized nor rejected. An inactive user with Bit_Rechazado set passes this
                    // check.
                    if (acceso.Bit_Admin_Gral == false && acceso.Bit_Admin_Col == false && acceso.Bit_Caseta == false)
                    {
                        if (acceso.Bit_Activo == false)
                        {
                            if (acceso.Bit_Autorizado == false && acceso.Bit_Rechazado == false)
                            {
                                return Json(new Response
                                {
                                    IsSuccess = true,
                                    Message = Url.Content("~/Acceso"),
                                    Id = -1,
                                    responseText = "El usuario no esta activo porque tiene pendiente el proceso de autorización / rechazo"
                                }, JsonRequestBehavior.AllowGet);
                            }
                        }
                    }

                    // The session and the routing below use the user data reloaded by
                    // Datos_Usuario, not the object returned by Valida_Acceso.
                    Acceso acceso1 = accesoBL.Datos_Usuario(acceso);
   

                    var userSession = string.Concat("1", "|",
                        acceso1.Usuario, "|",
                        acceso1.Clave, "|",
                        "1", "|",
                        "WEB", "|",
                        acceso1.Id_Num_cnxSesion.ToString(), "|",
                        "DatosUsuario_pUP", "|",
                        acceso1.Id_Usuario.ToString());

                    SessionHelper.AddUserToSession(userSession, false);
                    SessionHelper.DatosGlobales(acceso1);

                    // These four ifs are not chained with else, so the last true flag wins. A user
                    // with both Bit_Admin_Gral and Bit_Caseta goes to Home_Caseta, and with no
                    // flag set strAccion stays empty.
                    if (acceso1.Bit_Admin_Gral)
                    {
                        strAccion = Url.Content("~/Home_AdminGral");
                    }

                    if (acceso1.Bit_Admin_Col)
                    {
                        strAccion = Url.Content("~/Home_AdminCol");
                    }

                    if (acceso1.Bit_Residente)
                    {
                        strAccion = Url.Content("~/Home_Residente");
                    }

                    if (acceso1.Bit_Caseta)
                    {
                        strAccion = Url.Content("~/Home_Caseta");
                    }
                }

                return Json(new Response
                {
                    IsSuccess = true,
                    Message = strAccion,
                    Id = 0,
                    responseText = ""
                }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                // Any exception from the business calls or the session helpers sends the client
                // back to sign-in, with the exception text as the message.
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = Url.Content("~/Acceso"),
                    Id = -1,
                    responseText = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Saves each posted file under the folder from the Archivo_Imagen app setting, prefixed
        /// with "~" and mapped to a physical path; the folder is created if missing. The mapped
        /// path and the file name are joined by plain concatenation, so the setting needs a
        /// trailing separator for files to land inside the folder.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string rutaPadreUploads = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string archivosenServer = "";
            try
            {
                foreach (HttpPostedFileBase item in file)
                {                    
                    var uploadDir = Server.MapPath(rutaPadreUploads);
                    if (!Directory.Exists(uploadDir))
                    {
                        Directory.CreateDirectory(uploadDir);
                    }

 
                    // ToolsHelper.NombreArchivo builds the stored name from "Residente_" and the
                    // client's file name. The variable is overwritten on each pass, so only the
                    // last file's name is returned, and an empty array returns "".
                    archivosenServer = ToolsHelper.NombreArchivo("Residente_", item.FileName);
                    item.SaveAs(uploadDir + archivosenServer);
                }
            }
            catch (Exception ex)
            {
                // The error and success replies differ in shape: errors use Response, success uses
                // an anonymous object with Success and ArchivoGrabado.
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                });
            }
            return Json(new { Success = true, ArchivoGrabado = archivosenServer });
        }

        [HttpPost]
        public ActionResult Primer_Ingreso(string cvenueva, string cvenuevaconfirm,
            string Nombre, string Ap_Paterno, string Ap_Materno,
            string eMail, string Telefono_Fijo, string Telefono_Celular,
            string Login_Usuario, string Clave_Usuario,
            string Bit_Renta, string Bit_Datos, string archivos_IMG_add)
        {
            string strAccion = string.Empty;
            int retRenta, retDatos;

            retRenta = 0; retDatos = 0;
            // Only the exact string "1" sets a flag; null, "true" or any other value leaves it at
            // 0.
            if (Bit_Renta == "1")
                retRenta = 1;
            if (Bit_Datos == "1")
                retDatos = 1;

            // The session Acceso is passed to Registra_1er_Ingreso together with the new
            // Residente, so this action only works after a master-user sign-in has stored it.
            Acceso acceso = SessionHelper.DatosEntrada();

            if (acceso == null)
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = Url.Content("~/Acceso"),
                    Id = -1
                }, JsonRequestBehavior.AllowGet);

            Residente residente = new Residente();
            residente.Nombre = Nombre;
            residente.Ap_Materno = Ap_Materno;
            residente.Ap_Paterno = Ap_Paterno;
            residente.eMail = eMail;
            residente.Telefono_Fijo = Telefono_Fijo;
            residente.Telefono_Celular = Telefono_Celular;
            residente.Login_Usuario = Login_Usuario;
            residente.Clave_Usuario = Clave_Usuario;
            residente.Bit_Datos = retDatos;
            residente.Bit_Renta = retRenta;
            residente.Archivos_IMG_add = archivos_IMG_add;

            ResidenteBL residenteBL = new ResidenteBL();
            int id = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool result = false;
            try
            {
                result = residenteBL.Registra_1er_Ingreso(acceso, residente);
               
            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id

                }, JsonRequestBehavior.AllowGet);

            }

            if (result)
            {
                message = "Se ingreso la información";
            }


            // The reply always sends the client to sign-in with Id -1. Only responseText differs:
            // the creation text when result is true, otherwise the default failure message.
            return Json(new Response
            {
                IsSuccess = true,
                Message = Url.Content("~/Acceso"),
                Id = -1,
                responseText = result ? "Se crea el usuario, espere a que se autorice." : message
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Verification failures and exceptions both redirect to NoVerificar, so the user sees the
        /// same page in either case.
        /// </summary>
        public ActionResult VerificarCorreo(string Code)
        {
            try
            {
                CorreoBL bL = new CorreoBL();
                var result = bL.Verificar_Correo_Usuario(Code);

                if (result)
                    return RedirectToAction("Verificar", "Acceso");
                else
                    return RedirectToAction("NoVerificar", "Acceso");
            }
            catch
            {
                return RedirectToAction("NoVerificar", "Acceso");
            }
        }

        public ActionResult Verificar()
        {
            return View();
        }

        public ActionResult NoVerificar()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Index(string usuario, string clave)
        {
            
            AccesoBL accesoBL = new AccesoBL();
            Encriptar_DesEncriptar.CCryptorEngine encriptar_desencriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            // The password goes through Encriptar before lookup; the master-user check below is
            // given the password as typed.
            string cvehash = encriptar_desencriptar.Encriptar(clave);
            string strAccion = string.Empty;

            try
            {
                Acceso acceso = accesoBL.Valida_Acceso(usuario, cvehash);
                if (acceso.Mensaje.Length > 0)
                {
                    return Json(new Response
                    {
                        IsSuccess = true,
                        Message = Url.Content("~/Acceso"),
                        Id = -1,
                        responseText = acceso.Mensaje
                    }, JsonRequestBehavior.AllowGet);
                }

                // This check and the next differ only in Bit_Activo, so together they turn away
                // every non-master user whose Bit_Autorizado is false.
                if (acceso.Bit_Activo == false && acceso.Bit_Autorizado == false && acceso.Bit_Usuario_Maestro == false)
                {
                    return Json(new Response
                    {
                        IsSuccess = true,
                        Message = Url.Content("~/Acceso"),
                        Id = -1,
                        responseText = "El usuario no esta autorizado para entrar"
                    }, JsonRequestBehavior.AllowGet);

                }

                if (acceso.Bit_Activo == true && acceso.Bit_Autorizado == false && acceso.Bit_Usuario_Maestro == false)
                {
                    return Json(new Response
                    {
                        IsSuccess = true,
                        Message = Url.Content("~/Acceso"),
                        Id = -1,
                        responseText = "El usuario no esta autorizado para entrar"
                    }, JsonRequestBehavior.AllowGet);

                }

                if (acceso.Bit_Usuario_Maestro)
                {
                    // The result of Valida_Acceso_Maestro replaces acceso, and the checks that
                    // follow test that new object.
                    acceso = accesoBL.Valida_Acceso_Maestro(usuario, clave);
                    if (acceso.Existe == false)
                    {
                        return Json(new Response
                        {
                            IsSuccess = true,
                            Message = Url.Content("~/Acceso"),
                            Id = -1,
                            responseText = "El usuario maestro o no existe o la clave es incorrecta"
                        }, JsonRequestBehavior.AllowGet);
                    }

                    if (acceso.Bit_Activo == false)
                    {
                        return Json(new Response
                        {
                            IsSuccess = true,
                            Message = Url.Content("~/Acceso"),
                            Id = -1,
                            responseText = "El usuario maestro no esta activo"
                        }, JsonRequestBehavior.AllowGet);
                    }


                    if (acceso.Bit_CambioClave)
                    {
                        return Json(new Response
                        {
                            IsSuccess = true,
                            Message = Url.Content("~/Acceso"),
                            Id = -1,
                            responseText = "El usuario maestro ya realizo su proceso de 1er acceso, favor de usar el usuario y contraseña que generaron."
                        }, JsonRequestBehavior.AllowGet);

                    }

                    SessionHelper.DatosGlobales(acceso);
                    strAccion = Url.Content("~/Acceso/Primer_Ingreso");
                }
                else
                {
                    if (acceso.Bit_Admin_Gral == false && acceso.Bit_Admin_Col == false && acceso.Bit_Caseta == false)
                    {
                        if (acceso.Bit_Activo == false)
                        {
                            if (acceso.Bit_Autorizado == false && acceso.Bit_Rechazado == false)
                            {
                                return Json(new Response
                                {
                                    IsSuccess = true,
                                    Message = Url.Content("~/Acceso"),
                                    Id = -1,
                                    responseText = "El usuario no esta activo porque tiene pendiente el proceso de autorización / rechazo"
                                }, JsonRequestBehavior.AllowGet);
                            }
                        }
                    }

                    // As in Acceso_Vigilante, the reloaded data fills the session, and routing
                    // picks the last true role flag, in the order Bit_Admin_Gral, Bit_Admin_Col,
                    // Bit_Residente, Bit_Caseta.
                    Acceso acceso1 = accesoBL.Datos_Usuario(acceso);

                    var userSession = string.Concat("1", "|",
                        acceso1.Usuario, "|",
                        acceso1.Clave, "|",
                        "1", "|",
                        "WEB", "|",
                        acceso1.Id_Num_cnxSesion.ToString(), "|",
                        "DatosUsuario_pUP", "|",
                        acceso1.Id_Usuario.ToString());

                    SessionHelper.AddUserToSession(userSession, false);
                    SessionHelper.DatosGlobales(acceso1);

                    if (acceso1.Bit_Admin_Gral)
                    {
                        strAccion = Url.Content("~/Home_AdminGral");
                    }

                    if (acceso1.Bit_Admin_Col)
                    {
                        strAccion = Url.Content("~/Home_AdminCol");
                    }

                    if (acceso1.Bit_Residente)
                    {
                        strAccion = Url.Content("~/Home_Residente");
                    }

                    if (acceso1.Bit_Caseta)
                    {
                        strAccion = Url.Content("~/Home_Caseta");
                    }
                }

                return Json(new Response
                {
                    IsSuccess = true,
                    Message = strAccion,
                    Id = 0,
                    responseText = ""
                }, JsonRequestBehavior.AllowGet);

            }
            catch (Exception ex)
            {
                return Json(new Response
                {
                    IsSuccess = true,
                    Message = Url.Content("~/Acceso"),
                    Id = -1,
                    responseText = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
