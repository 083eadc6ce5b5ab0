/*
 * Passes transfer listing and text search straight through to one TransferenciaDB created with the
 * object, and adds no checks or handling of its own.
 */
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    public class TransferenciasBL
    {
        TransferenciaDB transferenciadb = new TransferenciaDB();

        public List<Transferencia> Listar()
        {
            return transferenciadb.Listar();
        }

        public List<Transferencia> Buscar(string Busqueda)
        {
            return transferenciadb.Buscar(Busqueda);
        }
    }
}
