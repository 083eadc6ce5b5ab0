/*
 * Returns Combo lists for fifteen lookup categories, each method a one-line pass-through to the
 * matching ComboDB method with the caller's Acceso. Unlike most classes in this layer there is no
 * try/catch, so any exception from the DB layer reaches the caller with its original type and
 * stack trace intact.
 */
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    public class ComboBL
    {
        /// <summary>
        /// Built once per ComboBL instance and shared by every list method.
        /// </summary>
        ComboDB combodb = new ComboDB();

        public List<Combo> Listar_Tipo_Colonia(Acceso pentrada)
        {
            return combodb.Listar_Tipo_Colonia(pentrada);
        }
        public List<Combo> Listar_Puesto(Acceso pentrada)
        {
            return combodb.Listar_Puesto(pentrada);
        }
        public List<Combo> Listar_Colonia(Acceso pentrada)
        {
            return combodb.Listar_Colonia(pentrada);
        }
        public List<Combo> Listar_Residencia(Acceso pentrada)
        {
            return combodb.Listar_Residencia(pentrada);
        }
        public List<Combo> Listar_Categoria(Acceso pentrada)
        {
            return combodb.Listar_Categoria(pentrada);
        }
        /// <summary>
        /// Listar_mp_Categoria and Listar_Categoria are distinct DB calls; this layer does not
        /// merge or relate their results.
        /// </summary>
        public List<Combo> Listar_mp_Categoria(Acceso pentrada)
        {
            return combodb.Listar_mp_Categoria(pentrada);
        }
        public List<Combo> Listar_Año(Acceso pentrada)
        {
            return combodb.Listar_Año(pentrada);
        }
        public List<Combo> Listar_Mes(Acceso pentrada)
        {
            return combodb.Listar_Mes(pentrada);
        }
        public List<Combo> Listar_Tipo_Cita(Acceso pentrada)
        {
            return combodb.Listar_Tipo_Cita(pentrada);
        }
        public List<Combo> Listar_Tipo_Cargo(Acceso pentrada)
        {
            return combodb.Listar_Tipo_Cargo(pentrada);
        }
        /// <summary>
        /// Listar_Tipo_CargoNoAut is a separate DB call from Listar_Tipo_Cargo; no filtering
        /// between the two happens here.
        /// </summary>
        public List<Combo> Listar_Tipo_CargoNoAut(Acceso pentrada)
        {
            return combodb.Listar_Tipo_CargoNoAut(pentrada);
        }
        public List<Combo> Listar_Tipo_Pago(Acceso pentrada)
        {
            return combodb.Listar_Tipo_Pago(pentrada);
        }
        public List<Combo> Listar_Periodo(Acceso pentrada)
        {
            return combodb.Listar_Periodo(pentrada);
        }
        public List<Combo> Listar_Calendario(Acceso pentrada)
        {
            return combodb.Listar_Calendario(pentrada);
        }
        public List<Combo> Listar_Puesto_Directivo(Acceso pentrada)
        {
            return combodb.Listar_Puesto_Directivo(pentrada);
        }
    }
}
