using System;
using System.Linq;
using Xunit;

namespace ConciliacionesTC.Tests
{
    public class MasterCommonsTests : LectorTest
    {
        private static string FilaV3(string tipo, string cupon, string cuotas, string moneda, string monto, string movimiento = "Ventas", string tarjeta = "****1234")
        {
            // Version 3 layout with 19 columns. FilaV4 is the 21-column version, with the same
            // fields moved.
            return Fila(19, (0, "1"), (1, "10/12/2026"), (2, "5/12/2026"), (4, moneda), (5, tipo), (7, movimiento), (14, cupon), (15, cuotas), (17, tarjeta), (18, monto));
        }

        private static string FilaV4(string tipo, string cupon, string cuotas, string moneda, string monto)
        {
            return Fila(21, (0, "1"), (1, "1"), (2, "1"), (3, "10/12/2026"), (4, "5/12/2026"), (6, moneda), (7, tipo), (8, "Ventas"), (16, cupon), (17, cuotas), (19, "****1234"), (20, monto));
        }

        [Theory]
        [InlineData("Master_3", 3, "MASTER V1 1 UYU 1500,50", "MASTER V2 3 USD 20")]
        [InlineData("Diners", 3, "MASTER V1 1 UYU 1500,50", "MASTER V2 3 USD 20")]
        [InlineData("Mestro_3", 3, "MAESTRO V3 1 UYU 30,5")]
        [InlineData("Lider", 3, "LIDER V4 2 USD 40")]
        [InlineData("Sodexo", 3, "SODEXO V5 1 UYU 50")]
        [InlineData("Master_4", 4, "MASTER V1 1 UYU 1500,50", "MASTER V2 3 USD 20")]
        [InlineData("Diners_4", 4, "MASTER V1 1 UYU 1500,50", "MASTER V2 3 USD 20")]
        [InlineData("Maestro_4", 4, "MAESTRO V3 1 UYU 30,5")]
        [InlineData("Lider_4", 4, "LIDER V4 2 USD 40")]
        [InlineData("Sodexo_4", 4, "SODEXO V5 1 UYU 50")]
        public void CadaLectorTomaSoloLasFilasDeSuTarjeta(string clase, int version, params string[] esperados)
        {
            // FilaV3 has optional parameters, so it is wrapped in a lambda to fit the
            // five-argument Func. FilaV4 converts directly.
            Func<string, string, string, string, string, string> fila = version == 3 ? (t, c, q, m, v) => FilaV3(t, c, q, m, v) : FilaV4;
            // MASTERCARD and MASTERCARD PREPAGA both give MASTER, and "0" installments become 1.
            // PESOS and UYU give UYU; DOLARES and USD give USD.
            var archivo = Archivo("master.csv", "encabezado",
                fila("MASTERCARD", "V1", "0", "PESOS", "1.500,50"),
                fila("MASTERCARD PREPAGA", "V2", "3", "USD", "20"),
                fila("MAESTRO", "V3", "1", "UYU", "30,5"),
                fila("RED LIDER", "V4", "2", "DOLARES", "40"),
                fila("SODEXO", "V5", "1", "PESOS", "50"));

            var cupones = Leer(clase);

            Assert.Equal(esperados, cupones.Select(c => string.Join(" ", c.TarjetaCodigo, c.NroCupon, c.Cuotas, c.MonedaCodigo, c.Monto)));
            // Every reader takes 5/12 as Fecha and 10/12 as FechaPago, keeps the last four card
            // digits, and stores the full file path.
            Assert.All(cupones, c =>
            {
                Assert.Equal(new DateTime(2026, 12, 5), c.Fecha);
                Assert.Equal(new DateTime(2026, 12, 10), c.FechaPago);
                Assert.Equal("1234", c.NroTarjeta);
                Assert.Equal(archivo, c.ArchivoImportacion);
            });
        }

        [Fact]
        public void OmiteTarjetaEnmascarada0000YFilasQueNoSonVentas()
        {
            // A card masked as ****0000 and any movement other than Ventas are skipped.
            Archivo("master.csv", "encabezado",
                FilaV3("MASTERCARD", "V1", "1", "UYU", "10", tarjeta: "****0000"),
                FilaV3("MASTERCARD", "V2", "1", "UYU", "10", movimiento: "Contracargos"),
                FilaV3("MASTERCARD", "V3", "1", "UYU", "10"));

            Assert.Equal(new[] { "V3" }, Leer("Master_3").Select(c => c.NroCupon));
        }

        [Fact]
        public void ElErrorNombraElArchivoYLaColumna()
        {
            // "x" in the installments column must give an error naming both the file path and
            // Cuotas.
            var archivo = Archivo("master.csv", "encabezado", FilaV3("MASTERCARD", "V1", "x", "UYU", "10"));

            var ex = Assert.ThrowsAny<Exception>(() => Leer("Master_3"));

            Assert.Contains(archivo, ex.Message);
            Assert.Contains("Cuotas", ex.Message);
        }
    }
}
