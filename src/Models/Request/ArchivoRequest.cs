/*
 * Carries one file operation: oEntrada, user, Cve_Operacion, file id, name, path and type flags.
 */
namespace zallaza.Models.Request
{
    public class ArchivoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Archivo { get; set; }
        public string Nom_Archivo { get; set; }
        public string Ruta_Archivo { get; set; }
        /// <summary>
        /// The three type flags are separate bools, so nothing here stops more than one being true;
        /// Id_Archivo_GD is a string though the report models hold it as int.
        /// </summary>
        public bool Bit_PDF { get; set; }
        public bool Bit_XML { get; set; }
        public bool Bit_Imagen { get; set; }
        public string Id_Archivo_GD { get; set; }
    }
}
