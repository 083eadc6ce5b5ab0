/*
 * Forwards each call for Abono and Pago records to one AbonoDB instance and returns its result
 * unchanged. The calls cover lists filtered by state, single records by Id, and the register,
 * update, delete, reject and authorize operations. Every method passes the caller's Acceso first,
 * so the data layer receives it on each call. Each method wraps its call in the same try/catch, so
 * any failure reaches the caller as a new System.Exception that keeps only the message; the
 * original exception type, inner exception and stack trace are not passed on.
 */
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class AbonoBL
    {
        /// <summary>
        /// Created once per AbonoBL instance and reused by every method; the class holds no other
        /// state, so two AbonoBL objects use separate AbonoDB objects.
        /// </summary>
        AbonoDB abonodb = new AbonoDB();
        /// <summary>
        /// This and the next two methods return Pago lists; the other queries return Abono lists,
        /// matching the AbonoDB methods they call.
        /// </summary>
        public List<Pago> Listar_Pagos_Pendientes(Acceso pentrada)
        {
            try
            {
                return abonodb.Listar_Pagos_Pendientes(pentrada);
            }
            catch (System.Exception e)
            {
                // Rethrowing builds a fresh exception from the message text alone, so a caller's
                // catch for a specific exception type will not match; the same pattern repeats in
                // every method below.
                throw new System.Exception(e.Message);
            }
        }

        public List<Pago> Listar_Pagos_Pendientes_Autorizar(Acceso pentrada)
        {
            try
            {
                return abonodb.Listar_Pagos_Pendientes_Autorizar(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Pago> Listar_Pagos_Autorizados(Acceso pentrada)
        {
            try
            {
                return abonodb.Listar_Pagos_Autorizados(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Abono> Listar_Abonos_Capturados(Acceso pentrada)
        {
            try
            {
                return abonodb.Listar_Abonos_Capturados(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Abono> Listar_Cargos_Con_Saldo(Acceso pentrada)
        {
            try
            {
                return abonodb.Listar_Cargos_Con_Saldo(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Datos_Cargo, Listar_Cargos_Con_Abono, Datos_Cargo_Abono and Dato_Abono pass Id through
        /// as given, with no range or zero check at this layer.
        /// </summary>
        public List<Abono> Datos_Cargo(Acceso pentrada, int Id)
        {
            try
            {
                return abonodb.Datos_Cargo(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Abono> Listar_Cargos_Con_Abono(Acceso pentrada, int Id)
        {
            try
            {
                return abonodb.Listar_Cargos_Con_Abono(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Abono> Datos_Cargo_Abono(Acceso pentrada, int Id)
        {
            try
            {
                return abonodb.Datos_Cargo_Abono(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Abono> Listar(Acceso pentrada)
        {
            try
            {
                return abonodb.Listar(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Abono> Dato_Abono(Acceso pentrada, int Id)
        {
            try
            {
                return abonodb.Dato_Abono(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar, Actualizar and the methods below return AbonoDB's bool untouched; this layer
        /// adds no validation of the Abono object or the Id before the write.
        /// </summary>
        public bool Registrar(Acceso pentrada, Abono abono)
        {
            try
            {
                return abonodb.Registrar(pentrada, abono);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar(Acceso pentrada, Abono abono)
        {
            try
            {
                return abonodb.Actualizar(pentrada, abono);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                return abonodb.Eliminar(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Rechazar_Captura_Abono and Autorizar_Captura_Abono both act on one record identified by
        /// pId and differ only in the AbonoDB method they call.
        /// </summary>
        public bool Rechazar_Captura_Abono(Acceso pentrada, int pId)
        {
            try
            {
                return abonodb.Rechazar_Captura_Abono(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Autorizar_Captura_Abono(Acceso pentrada, int pId)
        {
            try
            {
                return abonodb.Autorizar_Captura_Abono(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

       
    }
}
