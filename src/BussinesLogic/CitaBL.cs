/*
 * Cita workflow layer that hands each step to one CitaDB. The steps are registering a cita,
 * reading its header and visitors, adding or removing visitors by name, saving the capture,
 * finalising and attaching a file, cancelling, and reading arrival and departure rows and the
 * visit log. The cita id takes two forms: most capture steps take it as a String, while
 * DatosVisitante, Finalizar_Archivo and ArriboSalida_Cita take an int. Some steps return a second
 * value through a ref parameter. As elsewhere in this layer, a failure surfaces as a new plain
 * Exception holding only the original message.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class CitaBL
    {
        /// <summary>
        /// One CitaDB per CitaBL instance, created at construction and shared by every method.
        /// </summary>
        CitaDB citadb = new CitaDB();

        /// <summary>
        /// The date range and TipoCita go straight to the DB layer; nothing here checks that FecIni
        /// precedes FecFin or that TipoCita is non-null.
        /// </summary>
        public List<BitacVisita> Bitacora_Visitas(Acceso entrada,
                                            DateTime FecIni, DateTime FecFin, String TipoCita)
        {
            try
            {
                return citadb.Bitacora_Visitas(entrada, FecIni, FecFin, TipoCita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// All cita fields arrive as strings, date and time included, so any parsing or format
        /// check happens below this layer. id_cita_final is by ref, so a value the DB layer sets
        /// reaches the caller's variable.
        /// </summary>
        public Boolean Registrar_Cita(Acceso entrada, String pNom_Persona, String pDesc_TipoCita,
                                            String pFec_Cita, String pHora_Cita, String pDesc_Motivo, ref int id_cita_final)
        {
            try
            {
                return citadb.Registrar_Cita(entrada, pNom_Persona, pDesc_TipoCita, pFec_Cita, pHora_Cita, pDesc_Motivo, ref id_cita_final);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// EnProceso is by ref alongside the returned list, which gives the caller a second result
        /// from the same DB call.
        /// </summary>
        public List<Cita> Listar(Acceso pentrada, ref int EnProceso)
        {
            try
            {
                return citadb.Listar(pentrada, ref EnProceso);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// pCita is by ref, so the DB layer may both read and overwrite the caller's variable.
        /// </summary>
        public List<CitaCaptura> DatosEncabezado(Acceso pentrada, ref int pCita)
        {
            try
            {
                return citadb.DatosEncabezado(pentrada, ref pCita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public List<CitaCapturaVisitante> DatosVisitante(Acceso pentrada, int Id_Cita)
        {
            try
            {
                return citadb.DatosVisitante(pentrada, Id_Cita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Visitors are added here and removed in Quitar_Visitante, identified by pId_Cita and
        /// pNom_Persona; this level checks for neither duplicates nor blank names.
        /// </summary>
        public Boolean Agregar_Visitante(Acceso pentrada, String pId_Cita, String pNom_Persona, String pCelular, String peMail)
        {
            try
            {
                return citadb.Agregar_Visitante(pentrada, pId_Cita, pNom_Persona, pCelular, peMail);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public Boolean Quitar_Visitante(Acceso pentrada, String pId_Cita, String pNom_Persona)
        {
            try
            {
                return citadb.Quitar_Visitante(pentrada, pId_Cita, pNom_Persona);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public Boolean Guardar_Captura(Acceso pentrada, String pId_Cita, String pDesc_TipoCita, String pFec_Cita, String pHora_Cita, String pDesc_Motivo)
        {
            try
            {
                return citadb.Guardar_Captura(pentrada, pId_Cita, pDesc_TipoCita, pFec_Cita, pHora_Cita, pDesc_Motivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Takes the id as a string but hands back pId_Cita_Final as an int by ref;
        /// Finalizar_Archivo below takes an int id.
        /// </summary>
        public Boolean Finalizar(Acceso pentrada, String pId_Cita, ref int pId_Cita_Final)
        {
            try
            {
                return citadb.Finalizar(pentrada, pId_Cita, ref pId_Cita_Final);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public Boolean Finalizar_Archivo(Acceso pentrada, int pId_Cita, String Archivo)
        {
            try
            {
                return citadb.Finalizar_Archivo(pentrada, pId_Cita, Archivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Cancelar and Cancelar_Cita are separate DB calls with the same signature; this layer
        /// adds no distinction between them.
        /// </summary>
        public Boolean Cancelar(Acceso pentrada, String pId_Cita)
        {
            try
            {
                return citadb.Cancelar(pentrada, pId_Cita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public Boolean Cancelar_Cita(Acceso pentrada, String pId_Cita)
        {
            try
            {
                return citadb.Cancelar_Cita(pentrada, pId_Cita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public List<ArriboSalida> ArriboSalida_Cita(Acceso pentrada, int pId_Cita)
        {
            try
            {
                return citadb.ArriboSalida_Cita(pentrada, pId_Cita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
