/*
 * Forwards Cargos operations to one CargosDB in two parallel sets: plain list, lookup, register,
 * update and delete, and _Colonia versions of the same five that also take a pCajaChica flag. Each
 * method passes the caller's Acceso along, returns the data layer's result as is, and replaces any
 * exception with a new System.Exception carrying only its message.
 */
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class CargosBL
    {
        /// <summary>
        /// Shared by both sets of methods for the lifetime of the CargosBL instance.
        /// </summary>
        CargosDB cargosdb = new CargosDB();
        public List<Cargos> Listar(Acceso pentrada)
        {
            try
            {
                return cargosdb.Listar(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Cargos> Dato_Cargos(Acceso pentrada, int Id)
        {
            try
            {
                return cargosdb.Dato_Cargos(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Registrar(Acceso pentrada, Cargos cargos)
        {
            try
            {
                return cargosdb.Registrar(pentrada, cargos);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar(Acceso pentrada, Cargos cargos)
        {
            try
            {
                return cargosdb.Actualizar(pentrada, cargos);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// pId goes to CargosDB.Eliminar unchecked; a zero or unknown id is left to the data layer.
        /// </summary>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                return cargosdb.Eliminar(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// pCajaChica is handed to CargosDB as given; Saldo_CajaChica is a ref string, so the value
        /// CargosDB writes to it reaches the caller alongside the list, and the caller's variable
        /// must be assigned before the call.
        /// </summary>
        public List<Cargos> Listar_Colonia(Acceso pentrada, bool pCajaChica, ref string Saldo_CajaChica)
        {
            try
            {
                return cargosdb.Listar_Colonia(pentrada, pCajaChica, ref Saldo_CajaChica);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Unlike Listar_Colonia, this and the remaining _Colonia methods return no
        /// Saldo_CajaChica; a caller needing that value must call Listar_Colonia.
        /// </summary>
        public List<Cargos> Dato_Cargos_Colonia(Acceso pentrada, bool pCajaChica, int Id)
        {
            try
            {
                return cargosdb.Dato_Cargos_Colonia(pentrada, pCajaChica, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// The write methods return CargosDB's bool unchanged; no check of the Cargos object, the
        /// flag or the Id happens here.
        /// </summary>
        public bool Registrar_Colonia(Acceso pentrada, bool pCajaChica, Cargos cargos)
        {
            try
            {
                return cargosdb.Registrar_Colonia(pentrada,pCajaChica, cargos);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar_Colonia(Acceso pentrada, bool pCajaChica, Cargos cargos)
        {
            try
            {
                return cargosdb.Actualizar_Colonia(pentrada, pCajaChica, cargos);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Eliminar_Colonia(Acceso pentrada, bool pCajaChica, int pId)
        {
            try
            {
                return cargosdb.Eliminar_Colonia(pentrada, pCajaChica, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
    }
}
