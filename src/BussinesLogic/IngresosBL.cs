/*
 * Ingreso CRUD and search, each method a direct call to one IngresosDB with no Acceso argument and
 * no try/catch, so exceptions keep their original type.
 */
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    public class IngresosBL
    {
        IngresosDB ingresodb = new IngresosDB();
        public List<Ingreso> Listar()
        {
            return ingresodb.Listar();
        }
        public List<Ingreso> Buscar(string Busqueda)
        {
            return ingresodb.Buscar(Busqueda);
        }
        public List<Ingreso> DatosIngreso(int IdIngreso)
        {
            return ingresodb.DatosIngreso(IdIngreso);
        }
        public bool Registrar(Ingreso ingreso)
        {
            return ingresodb.Registrar(ingreso);
        }
        public bool Actualizar(Ingreso ingreso)
        {
            return ingresodb.Actualizar(ingreso);
        }
        /// <summary>
        /// Takes the whole Ingreso, as Registrar and Actualizar do, rather than an id.
        /// </summary>
        public bool Eliminar(Ingreso ingreso)
        {
            return ingresodb.Eliminar(ingreso);
        }
    }
}
