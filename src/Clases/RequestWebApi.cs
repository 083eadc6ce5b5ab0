/*
 * Sends an object as a JSON request body to a URL and wraps the outcome in a Reply. It gives
 * result 1 with the cleaned response text as data, or result 0 with the exception message.
 */
using System;
using Newtonsoft.Json;
using System.Web;
using System.Net;
using System.IO;
using System.Web.Script.Serialization;

namespace zallaza.Clases
{
    public class RequestWebApi
    {
        public Reply Send<T>(string url, T objectRequest, string method = "POST")
        {
            Reply objResponse = new Reply();
            string respuestaWS = string.Empty;
            try
            {
                JavaScriptSerializer json = new JavaScriptSerializer();
                string cmdData = JsonConvert.SerializeObject(objectRequest);

                WebRequest request = WebRequest.Create(url);

                request.Method = method;
                request.PreAuthenticate = true;
                request.ContentType = "application/json;charset=utf-8";

                // Timeout is in milliseconds, so the call waits up to 10 seconds. A timeout or an
                // error status from GetResponse becomes result 0.
                request.Timeout = 10000;

                using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(cmdData);
                    streamWriter.Flush();
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    respuestaWS = reader.ReadToEnd();
                }

                // Strips the surrounding quotes and then every backslash, so a quoted reply
                // "{\"a\":1}" becomes {"a":1}. Backslashes that belonged to the content are
                // removed as well.
                respuestaWS = respuestaWS.TrimStart('\"').TrimEnd('\"');
                respuestaWS = respuestaWS.Replace("\\", "");

                objResponse.result = 1;
                objResponse.data = respuestaWS;
            }
            catch(Exception ex)
            {
                objResponse.result = 0;
                objResponse.message = ex.Message;
            }
            
            return objResponse;
        }

    }
}
