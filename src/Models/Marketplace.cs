/*
 * Holds one listing for display; FEV_Anuncio is a string here, so any date formatting happens
 * before it is set.
 */
namespace zallaza.Models
{
    public class Marketplace
    {
        public int Id_Anuncio { get; set; }
        public string Nombre { get; set; }
        public string Titulo_Anuncio { get; set; }
        public string FEV_Anuncio { get; set; }
        public string Ruta_Imagen_Anuncio { get; set; }
        public string Desc_Anuncio { get; set; }
    }
}
