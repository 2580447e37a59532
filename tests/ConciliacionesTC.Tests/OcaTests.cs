/*
 * Builds OCA files, fixed-width text and semicolon CSV, and checks the OCA, OCA_2 and OCA_3
 * readers. The tests cover which lines become coupons, how pesos and dollars, movements, plans and
 * card names map, and which bad input ends with a BusinessException. One test also changes the
 * thread culture to check that amounts parse the same either way.
 */
using MileLio.Commons.Exceptions;
using System.Globalization;
using System.Linq;
using Xunit;

namespace ConciliacionesTC.Tests
{
    public class OcaTests : LectorTest
    {
        /// <summary>
        /// Lays out one fixed-width line: the date, then lote, transaccion, a fixed "A1", tef,
        /// card, peso and dollar amounts right-aligned to widths 7, 7, 7, 9, 19, 13 and 13, then
        /// the movement code.
        /// </summary>
        private static string LineaOca(string fecha, string lote, string transaccion, string tef, string tarjeta, string pesos, string dolares, string movimiento)
        {
            return fecha + lote.PadLeft(7) + transaccion.PadLeft(7) + "A1".PadLeft(7) + tef.PadLeft(9) + tarjeta.PadLeft(19)
                + pesos.PadLeft(13) + dolares.PadLeft(13) + movimiento;
        }

        [Fact]
        public void OCA_LeeLineasDeAnchoFijoEnPesosODolares()
        {
            // Only the two built lines should yield coupons; the title and both TOTAL lines are
            // skipped. A peso amount gives UYU and a dollar amount USD, ON gives CONTADO and OF
            // gives CREDITO, and transaccion and tef become NroCupon and Autorizacion.
            Archivo("oca.txt", "LIQUIDACION OCA",
                LineaOca("01/12/2026", "3", "1001", "TEF01", "XXXXXXXXXXXX1234", "1.234,56", "", "ON "),
                LineaOca("02/12/2026", "1", "1002", "TEF02", "XXXXXXXXXXXX5678", "", "100,25", "OF "),
                "01/12/2026 TOTAL PESOS 1.234,56",
                "TOTAL");

            Assert.Equal(new[]
            {
                "OCA | 01/12/2026 | 1234 | 1001 | TEF01 | 1 | UYU | 1234,56 | CONTADO",
                "OCA | 02/12/2026 | 5678 | 1002 | TEF02 | 1 | USD | 100,25 | CREDITO"
            }, LeerResumen("OCA"));
        }

        [Fact]
        public void OCA_RechazaUnMontoQueNoPuedeLeer()
        {
            // The amount uses a dot as its decimal mark, which this reader rejects with a message
            // quoting the raw value.
            Archivo("oca.txt", LineaOca("01/12/2026", "3", "1001", "TEF01", "XXXXXXXXXXXX1234", "1,234.56", "", "ON "));

            var ex = Assert.Throws<BusinessException>(() => Leer("OCA"));

            Assert.Equal("No se pudo obtener el valor del MONTO. Valor 1,234.56", ex.Message);
        }

        [Fact]
        public void LosLectoresConCulturaEsUYLeenElMontoAunqueElHiloTengaOtra()
        {
            // Each reader's file kind sits in the same folder: oca.txt for OCA, oca.csv for OCA_2
            // and OCA_3, and anda.txt for Anda. Single() checks that each reader takes exactly one
            // coupon from it.
            Archivo("oca.txt", LineaOca("01/12/2026", "3", "1001", "TEF01", "XXXXXXXXXXXX1234", "1.234,56", "", "ON "));
            Archivo("oca.csv", Fila(23, (1, "PLAN 3"), (2, "0"), (3, "20261201"), (4, "1/12/2026"), (6, "300.50"), (7, "300.50"), (17, "ON"), (18, "A1"), (21, "OCA")));
            Archivo("anda.txt", "TARJETA;FECHA;IMPORTE", Fila(20, (0, "6011000011112222"), (1, "20261201"), (2, "1.500,50")));
            // The culture changes only after the files are written. Amounts such as "1.234,56" and
            // "300.50" must keep their values, so the readers cannot depend on the thread culture.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");

            Assert.Equal(1234.56m, Leer("OCA").Single().Monto);
            Assert.Equal(300.50m, Leer("OCA_2").Single().Monto);
            Assert.Equal(300.50m, Leer("OCA_3").Single().Monto);
            Assert.Equal(1500.50m, Leer("Anda").Single().Monto);
        }

        [Fact]
        public void OCA_2_LeeFilasPlanYCuponYOmiteCuotasPosterioresALaPrimera()
        {
            // The PLAN 3 row with cuota 0 is kept as 3 installments, while its cuota 1 repeat is
            // dropped. CUPON rows carry date, card, currency and amount one column further right,
            // and "0858" maps to UYU. PLAN COMUN with no movement gives 1 installment and CREDITO,
            // and both dot and comma decimals parse.
            Archivo("oca.csv", "GRUPO;DETALLE;CUOTA",
                Fila(19, (1, "PLAN 3"), (2, "0"), (3, "20261201"), (4, "XXXXXXXXXXXX1111"), (5, "858"), (6, "300.50"), (17, "ON"), (18, "AUT1")),
                Fila(19, (1, "PLAN 3"), (2, "1"), (3, "20261201"), (4, "XXXXXXXXXXXX1111"), (5, "858"), (6, "300.50"), (17, "ON"), (18, "AUT1")),
                Fila(19, (0, "CUPON"), (2, "0"), (4, "20261203"), (5, "XXXXXXXXXXXX2222"), (6, "840"), (7, "75,25"), (17, "OF"), (18, "AUT2")),
                Fila(19, (1, "PLAN COMUN"), (2, "0"), (3, "20261204"), (4, "XXXXXXXXXXXX3333"), (5, "0858"), (6, "1.000,00"), (18, "AUT3")));

            Assert.Equal(new[]
            {
                "OCA | 01/12/2026 | 1111 |  | AUT1 | 3 | UYU | 300,50 | CONTADO",
                "OCA | 03/12/2026 | 2222 |  | AUT2 | 1 | USD | 75,25 | CREDITO",
                "OCA | 04/12/2026 | 3333 |  | AUT3 | 1 | UYU | 1000,00 | CREDITO"
            }, LeerResumen("OCA_2"));
        }

        [Fact]
        public void OCA_3_TomaLaTarjetaDeLaFila()
        {
            // Column 21 names the card and becomes TarjetaCodigo, with VISA expected as VISA_EL.
            // Here ON and OF give Online and Offline; the PLAN row's cuota 6 gives 6, and CUPON
            // rows with cuota 0 or 2 give 1 or 2.
            Archivo("oca.csv", "grupo;plan;cuota",
                Fila(23, (1, "PLAN 6"), (2, "6"), (4, "5/12/2026"), (5, "XXXXXXXXXXXX4444"), (6, "858"), (7, "1200.40"), (17, "ON"), (18, "A31"), (21, "VISA"), (22, "DEBITO")),
                Fila(23, (0, "CUPON"), (2, "0"), (4, "06/12/2026"), (5, "XXXXXXXXXXXX5555"), (6, "840"), (7, "80,5"), (17, "OF"), (18, "A32"), (21, "OCA"), (22, "CREDITO")),
                Fila(23, (0, "CUPON"), (2, "2"), (4, "7/12/2026"), (5, "XXXXXXXXXXXX6666"), (6, "858"), (7, "99"), (17, "ON"), (18, "A33"), (21, "MASTER"), (22, "CREDITO")));

            Assert.Equal(new[]
            {
                "VISA_EL | 05/12/2026 | 4444 |  | A31 | 6 | UYU | 1200,40 | Online",
                "OCA | 06/12/2026 | 5555 |  | A32 | 1 | USD | 80,5 | Offline",
                "MASTER | 07/12/2026 | 6666 |  | A33 | 2 | UYU | 99 | Online"
            }, LeerResumen("OCA_3"));
        }

        [Fact]
        public void OCA_3_RechazaUnaTarjetaDesconocida()
        {
            // AMEX in the card-name column must end the read with a BusinessException.
            Archivo("oca.csv", Fila(23, (0, "CUPON"), (2, "1"), (4, "7/12/2026"), (6, "858"), (7, "99"), (21, "AMEX")));

            var ex = Assert.Throws<BusinessException>(() => Leer("OCA_3"));

            Assert.Contains("No se reconoce el nombre de tarjeta", ex.Message);
        }
    }
}
