/*
 * Sends guard-side visit operations to a remote Web API by posting a CitaRequest to
 * api/Cita/Cita_pUP, with the base address read from the Direccion_wa app setting. Every method
 * builds the same credential envelope from the Acceso session and differs mainly in the
 * Cve_Operacion code (RA, RS, DR, LC) and screen name. A reply counts as failed when result is 0
 * or when its data text contains "ERROR". The two listing methods then deserialize that text into
 * a DataSet and map its rows to ArriboSalida objects.
 */
using System.Collections.Generic;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using System;
using System.Configuration;

namespace zallaza.DataBase
{
	public class VigilanteDB
	{
		/// <summary>
		/// Records an arrival for one visitor (Id_Cnsc_Cita) of an appointment. It returns true on
		/// success and otherwise throws, so callers never see false.
		/// </summary>
		public Boolean Arribo(Acceso entrada, Int32 Id_Cita, Int32 Id_Cnsc_Cita, String Archivos)
		{
			RequestWebApi oRequestWebApi = new RequestWebApi();
			Reply oReply = new Reply();
			EntradaRequest oEntradaRequest = new EntradaRequest();
			CitaRequest ocitaRequest = new CitaRequest();
			try
			{
				// A missing Direccion_wa key makes ToString throw a NullReferenceException, which
				// the catch below rewraps like any other failure.
				string Direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
				oEntradaRequest.Id_Ambiente = 1;
				oEntradaRequest.Usuario = entrada.Usuario;
				oEntradaRequest.Clave = entrada.Clave;
				oEntradaRequest.Aplicacion = 1;
				oEntradaRequest.Equipo = "WEB";
				oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
				oEntradaRequest.Pantalla = "CitaDB.Arribo";
				ocitaRequest.oEntrada = oEntradaRequest;
				ocitaRequest.Id_Usuario = entrada.Id_Usuario;
				ocitaRequest.Cve_Operacion = "RA";
				ocitaRequest.Id_Cita = Id_Cita;
				// Fields this operation does not need are still filled with zero, empty or
				// current-time values, so every property of the request is set.
				ocitaRequest.Id_TipoCita = 0;
				ocitaRequest.Id_Residente = 0;
				ocitaRequest.Fec_Cita = System.DateTime.Now;
				ocitaRequest.Hora_Cita = System.DateTime.Now;
				ocitaRequest.Desc_Motivo = "";
				ocitaRequest.Id_Cnsc_Cita = Id_Cnsc_Cita;
				ocitaRequest.Nom_Persona = "";
				// Archivos is forwarded unchanged as the image file list for this arrival; Salida
				// and the listing calls send an empty string here.
				ocitaRequest.Archivos_IMG = Archivos;

				oReply = oRequestWebApi.Send(Direccion_wa + @"api/Cita/Cita_pUP", ocitaRequest, "POST");

				// A result of 0 is the service's failure flag, and its message becomes the
				// exception text.
				if (oReply.result == 0)
				{
					throw new Exception(oReply.message);
				}

				var result = oReply.data.ToString();
				// The check is a case-sensitive substring match on the whole data text, so "ERROR"
				// anywhere in the payload is treated as a failure.
				if (result.Contains("ERROR"))
				{
					throw new Exception(result);
				}
				return true;
			}
			catch (Exception ex)
			{
				// Rethrows as a plain Exception that carries only the message, so callers lose the
				// original exception type and stack trace.
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Records a departure using the same flow as Arribo with operation RS and no image files.
		/// </summary>
		public Boolean Salida(Acceso entrada, Int32 Id_Cita, Int32 Id_Cnsc_Cita)
		{
			RequestWebApi oRequestWebApi = new RequestWebApi();
			Reply oReply = new Reply();
			EntradaRequest oEntradaRequest = new EntradaRequest();
			CitaRequest ocitaRequest = new CitaRequest();
			try
			{
				string Direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
				oEntradaRequest.Id_Ambiente = 1;
				oEntradaRequest.Usuario = entrada.Usuario;
				oEntradaRequest.Clave = entrada.Clave;
				oEntradaRequest.Aplicacion = 1;
				oEntradaRequest.Equipo = "WEB";
				oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
				oEntradaRequest.Pantalla = "CitaDB.Salida";
				ocitaRequest.oEntrada = oEntradaRequest;
				ocitaRequest.Id_Usuario = entrada.Id_Usuario;
				ocitaRequest.Cve_Operacion = "RS";
				ocitaRequest.Id_Cita = Id_Cita;
				ocitaRequest.Id_TipoCita = 0;
				ocitaRequest.Id_Residente = 0;
				ocitaRequest.Fec_Cita = System.DateTime.Now;
				ocitaRequest.Hora_Cita = System.DateTime.Now;
				ocitaRequest.Desc_Motivo = "";
				ocitaRequest.Id_Cnsc_Cita = Id_Cnsc_Cita;
				ocitaRequest.Nom_Persona = "";
				ocitaRequest.Archivos_IMG = "";
				oReply = oRequestWebApi.Send(Direccion_wa + @"api/Cita/Cita_pUP", ocitaRequest, "POST");

				if (oReply.result == 0)
				{
					throw new Exception(oReply.message);
				}

				var result = oReply.data.ToString();
				if (result.Contains("ERROR"))
				{
					throw new Exception(result);
				}
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		
		/// <summary>
		/// Fetches the visitor rows for one appointment and visitor number, and attaches each row's
		/// image paths.
		/// </summary>
		public List<ArriboSalida> DatosArribo(Acceso entrada, Int32 Id_Cita, Int32 Id_Cnsc_Cita)
		{
			List<ArriboSalida> olst = new List<ArriboSalida>();

			RequestWebApi oRequestWebApi = new RequestWebApi();
			Reply oReply = new Reply();
			EntradaRequest oEntradaRequest = new EntradaRequest();
			CitaRequest ocitaRequest = new CitaRequest();
			try
			{
				string Direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
				oEntradaRequest.Id_Ambiente = 1;
				oEntradaRequest.Usuario = entrada.Usuario;
				oEntradaRequest.Clave = entrada.Clave;
				oEntradaRequest.Aplicacion = 1;
				oEntradaRequest.Equipo = "WEB";
				oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
				oEntradaRequest.Pantalla = "CitaDB.DatosArribo";
				ocitaRequest.oEntrada = oEntradaRequest;
				ocitaRequest.Id_Usuario = entrada.Id_Usuario;
				ocitaRequest.Cve_Operacion = "DR";
				ocitaRequest.Id_Cita = Id_Cita;
				ocitaRequest.Id_TipoCita = 0;
				ocitaRequest.Id_Residente = 0;
				ocitaRequest.Fec_Cita = System.DateTime.Now;
				ocitaRequest.Hora_Cita = System.DateTime.Now;
				ocitaRequest.Desc_Motivo = "";
				ocitaRequest.Id_Cnsc_Cita = Id_Cnsc_Cita;
				ocitaRequest.Nom_Persona = "";
				ocitaRequest.Archivos_IMG = "";

				oReply = oRequestWebApi.Send(Direccion_wa + @"api/Cita/Cita_pUP", ocitaRequest, "POST");

				if (oReply.result == 0)
				{
					throw new Exception(oReply.message);
				}

				var result = oReply.data.ToString();
				if (result.Contains("ERROR"))
				{
					throw new Exception(result);
				}

				// The data text is expected to be JSON for a DataSet. Table 0 holds visitor rows,
				// and table 1 holds image rows keyed by Id_Cnsc_Cita.
				var ds = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Data.DataSet>(result);

				// This prefix is joined directly to each file name, so it must end with whatever
				// separator the paths need.
				string Dir_archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

				foreach (System.Data.DataRow d in ds.Tables[0].Rows)
				{
					int Cnsc_Cita = Convert.ToInt32(d["Id_Cnsc_Cita"]);
					String Fotos = string.Empty;

					// Does a nested scan of every image row for each visitor row, matching on
					// Id_Cnsc_Cita.
					foreach (System.Data.DataRow IMG in ds.Tables[1].Rows)
					{
						if (Cnsc_Cita == Convert.ToInt32(IMG["Id_Cnsc_Cita"]))
						{
							// Each match adds a leading "|". With prefix "img/" and files a.jpg
							// and b.jpg, Fotos becomes "|img/a.jpg|img/b.jpg", and a visitor with
							// no images keeps an empty string.
							Fotos = Fotos +"|"+ Dir_archivo + IMG["Nom_Archivo"].ToString();
						}
					}

					// Convert.ToInt32 throws on DBNull, so a null Id_Cita, Bit_Arribo or
					// Bit_Salida value aborts the whole list through the catch.
					ArriboSalida oValores = new ArriboSalida { Id_Cita = Convert.ToInt32(d["Id_Cita"]),
							Nom_Persona = d["Nom_Persona"].ToString(),
							Id_Cnsc_Cita = Convert.ToInt32(d["Id_Cnsc_Cita"]),
							Bit_Arribo = Convert.ToInt32(d["Bit_Arribo"]),
							Bit_Salida = Convert.ToInt32(d["Bit_Salida"]),
							Archivos = Fotos
					};

					olst.Add(oValores);
				}
				return olst;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Lists every visitor of an appointment with arrival and departure flags, using operation
		/// LC and no image lookup.
		/// </summary>
		public List<ArriboSalida> ArriboSalida_Cita(Acceso entrada, Int32 Id_Cita)
		{
			List<ArriboSalida> olst = new List<ArriboSalida>();

			RequestWebApi oRequestWebApi = new RequestWebApi();
			Reply oReply = new Reply();
			EntradaRequest oEntradaRequest = new EntradaRequest();
			CitaRequest ocitaRequest = new CitaRequest();
			try
			{
				string Direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
				oEntradaRequest.Id_Ambiente = 1;
				oEntradaRequest.Usuario = entrada.Usuario;
				oEntradaRequest.Clave = entrada.Clave;
				oEntradaRequest.Aplicacion = 1;
				oEntradaRequest.Equipo = "WEB";
				oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
				oEntradaRequest.Pantalla = "CitaDB.ArriboSalida_Cita";
				ocitaRequest.oEntrada = oEntradaRequest;
				ocitaRequest.Id_Usuario = entrada.Id_Usuario;
				ocitaRequest.Cve_Operacion = "LC";
				ocitaRequest.Id_Cita = Id_Cita;
				ocitaRequest.Id_TipoCita = 0;
				ocitaRequest.Id_Residente = 0;
				ocitaRequest.Fec_Cita = System.DateTime.Now;
				ocitaRequest.Hora_Cita = System.DateTime.Now;
				ocitaRequest.Desc_Motivo = "";
				// Sending 0 here leaves the visitor number unspecified, since this call covers the
				// whole appointment.
				ocitaRequest.Id_Cnsc_Cita = 0;
				ocitaRequest.Nom_Persona = "";
				ocitaRequest.Archivos_IMG = "";

				oReply = oRequestWebApi.Send(Direccion_wa + @"api/Cita/Cita_pUP", ocitaRequest, "POST");

				if (oReply.result == 0)
				{
					throw new Exception(oReply.message);
				}

				var result = oReply.data.ToString();

				if (result.Contains("ERROR"))
				{
					throw new Exception(result);
				}

				var ds = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Data.DataSet>(result);
				// Only table 0 is read, so Archivos is always empty in this list, unlike in
				// DatosArribo.
				foreach (System.Data.DataRow d in ds.Tables[0].Rows)
				{
					ArriboSalida oValores = new ArriboSalida { Id_Cita = Convert.ToInt32(d["Id_Cita"]),
							Nom_Persona = d["Nom_Persona"].ToString(),
							Id_Cnsc_Cita = Convert.ToInt32(d["Id_Cnsc_Cita"]),
							Bit_Arribo = Convert.ToInt32(d["Bit_Arribo"]),
							Bit_Salida = Convert.ToInt32(d["Bit_Salida"]),
							Archivos = ""
					};
					olst.Add(oValores);
				}
				return olst;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
	}
}
