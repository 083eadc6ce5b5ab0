/*
 * Records an object as JSON, prefixed by an option name, in the trace log under a user. A failure
 * is logged instead of thrown.
 */
using Newtonsoft.Json;
using System;
using System.Web;

namespace zallaza.Clases
{
    public class LogClaseObjeto
    {
        public bool TestigoObjeto<T>(T objectRequest,string pUsuario,string pOpcion)
        {
            TraceLog trazaLog = new TraceLog();

            string error = string.Empty;
            string cadena = string.Empty;

            try
            {
                cadena = pOpcion + "//" + JsonConvert.SerializeObject(objectRequest);
                trazaLog.GrabaTrace(pUsuario, cadena);
                return true;
            }
            catch(Exception e)
            {
                // If serialization failed, cadena is still empty, so the trace entry carries only
                // the error text.
                error = pOpcion + "//ERROR[" + e.Message + "]";
                trazaLog.GrabaTrace(pUsuario, cadena, true, error);
                trazaLog.GrabaError(error);
                return false;
            }
        }

    }
}
