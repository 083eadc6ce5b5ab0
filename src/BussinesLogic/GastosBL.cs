/*
 * Layer over one GastosDB for Gasto CRUD and search, Combo lists for year, month, day, gasto type
 * and accounts, and a load flow keyed by a folio number. Unlike most of this layer, no method
 * takes an Acceso and none has a try/catch, so exceptions reach the caller unchanged.
 */
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;
using System;

namespace zallaza.BussinesLogic
{
    public class GastosBL
    {
        /// <summary>
        /// Created per GastosBL instance and shared by all methods.
        /// </summary>
        GastosDB gastodb = new GastosDB();

        public List<Gasto> Listar()
        {
            return gastodb.Listar();
        }

        public List<Gasto> Buscar(string Busqueda)
        {
            return gastodb.Buscar(Busqueda);
        }

        public List<Gasto> DatosGasto(int IdGasto)
        {
            return gastodb.DatosGasto(IdGasto);
        }

        public bool Registrar(Gasto gasto)
        {
            return gastodb.Registrar(gasto);
        }

        public bool Actualizar(Gasto gasto)
        {
            return gastodb.Actualizar(gasto);
        }

        /// <summary>
        /// Takes the whole Gasto object rather than an id.
        /// </summary>
        public bool Eliminar(Gasto gasto)
        {
            return gastodb.Eliminar(gasto);
        }

        public List<Combo> ListarAño()
        {
            return gastodb.ListarAño();
        }

        public List<Combo> ListarMes()
        {
            return gastodb.ListarMes();
        }

        /// <summary>
        /// IdMes is a string here, while the other id arguments in this class are ints.
        /// </summary>
        public List<Combo> ListarDia(string IdMes)
        {
            return gastodb.ListarDia(IdMes);
        }

        public List<Combo> ListarTipoGasto()
        {
            return gastodb.ListarTipoGasto();
        }

        public List<Combo> ListarCuentas()
        {
            return gastodb.ListarCuentas();
        }

        public int FolioCarga()
        {
            return gastodb.FolioCarga();
        }

        /// <summary>
        /// InsertaEncabezado and InsertaDetalle are separate calls that share only the foliocarga
        /// number; this class opens no transaction around them.
        /// </summary>
        public bool InsertaEncabezado(int foliocarga, String ruta)
        {
            return gastodb.InsertaEncabezado(foliocarga, ruta);
        }

        public bool InsertaDetalle(int foliocarga, System.Data.DataSet archivo)
        {
            return gastodb.InsertaDetalle(foliocarga, archivo);
        }

        public List<Combo> ListarFolioCarga()
        {
            return gastodb.ListarFolioCarga();
        }

        public List<Quinela> ListaQuinela(int FolioCarga)
        {
            return gastodb.ListaQuinela(FolioCarga);
        }

        public List<ListaCarga> ListaCargaQuinela()
        {
            return gastodb.ListaCargaQuinela();
        }

        /// <summary>
        /// Receives a ListaCarga item, the same type that ListaCargaQuinela returns.
        /// </summary>
        public bool ProcesarCarga(ListaCarga carga)
        {
            return gastodb.ProcesarCarga(carga);
        }
    }
}
