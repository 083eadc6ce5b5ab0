namespace zallaza.Models
{
    public class Response
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Typed as object, so callers must cast it to the expected type.
        /// </summary>
        public object Result { get; set; }
        public int Id { get; set; } // Para retornar el ID del registro

        public string responseText { get; set; }
    }

}
