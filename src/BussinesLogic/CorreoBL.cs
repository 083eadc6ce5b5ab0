/*
 * Layer over one CorreoDB that checks a user's email by GUID, sends email of a numbered type, and
 * lists cnxSesion rows. Only Listar wraps failures in a new message-only Exception; the other two
 * methods let exceptions pass unchanged.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class CorreoBL 
    {
        CorreoDB correodb = new CorreoDB();

        /// <summary>
        /// Takes no Acceso, unlike the rest of this class; the GUID string is passed on as is.
        /// </summary>
        public Boolean Verificar_Correo_Usuario(String GUID)
        {
            return correodb.Verificar_Correo_Usuario(GUID);
        }

        public String Envia_Correo(Acceso entrada, Int32 pId_Cnsc_TipoCorreo, String peMail, String pListaCampos) 
        {
            return correodb.Envia_Correo(entrada, pId_Cnsc_TipoCorreo, peMail, pListaCampos);
        }

        public List<cnxSesion> Listar(Acceso pentrada)
        {
            try
            {
                return correodb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
