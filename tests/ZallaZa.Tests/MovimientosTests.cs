/*
 * Read-only checks of the income and transfer lists: rows are found by their text, `valSearch`
 * filters them, and for income `val` sets the order.
 */
namespace ZallaZa.Tests
{
    /// <summary>Income and transfers: nothing in the application writes them; the stand-in's seed holds a few.</summary>
    public class MovimientosTests
    {
        [Fact]
        public void Lista_busca_y_ordena_los_ingresos()
        {
            using var c = new Cliente();
            Assert.Contains("Cuotas de mantenimiento enero", c.Html("Ingresos/ListaIngresos"));
            string html = c.Html("Ingresos/ListaIngresos?valSearch=cuotas&val=Importe");
            Assert.DoesNotContain("Renta del sal", html);
            // Sorting by `Importe` puts the febrero row ahead of the enero row.
            Assert.True(html.IndexOf("febrero") < html.IndexOf("enero"), html);
        }

        [Fact]
        public void Lista_y_busca_las_transferencias()
        {
            using var c = new Cliente();
            Assert.Contains("Fondo de caja chica", c.Html("Transferencias/ListaTransferencias"));
            string html = c.Html("Transferencias/ListaTransferencias?valSearch=efectivo");
            // The accented description comes back HTML-encoded, so the ó is matched as `&#243;`.
            Assert.Contains("Dep&#243;sito del efectivo", html);
            Assert.DoesNotContain("Fondo de caja chica", html);
        }
    }
}
