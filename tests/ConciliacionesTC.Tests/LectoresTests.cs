/*
 * Creates readers by class name through LectorTest and checks, on small files in their formats,
 * which rows become coupons and how cards, dates, currencies, amounts and installments come out.
 * The last test checks that every public IConcileableTC in the assembly rejects a blank folder.
 */
using MileLio.Commons.Interfaces;
using System;
using System.Linq;
using Xunit;

namespace ConciliacionesTC.Tests
{
    public class LectoresTests : LectorTest
    {
        [Fact]
        public void Anda_LeeCuponesDebitoOCreditoSegunLaColumna5()
        {
            // Fila(20, ...) makes a 20-column ';' row. An empty column 5 is expected as Debito and
            // "CR" as Credito; cards keep their last four digits, and the spaced authorization is
            // trimmed.
            Archivo("anda.txt", "TARJETA;FECHA;IMPORTE",
                Fila(20, (0, "6011000011112222"), (1, "20261201"), (2, "1.500,50"), (19, " AUT01 ")),
                Fila(20, (0, "6011000033334444"), (1, "20261202"), (2, "320"), (5, "CR"), (19, "AUT02")));

            Assert.Equal(new[]
            {
                "ANDA | 01/12/2026 | 2222 |  | AUT01 | 0 | UYU | 1500,50 | Debito",
                "ANDA | 02/12/2026 | 4444 |  | AUT02 | 0 | UYU | 320 | Credito"
            }, LeerResumen("Anda"));
        }

        [Fact]
        public void Edenred_LeeSoloLosCsvSinMascaraDeTarjeta()
        {
            var fila = Fila(17, (0, "3/12/2026"), (1, "1"), (2, "1"), (4, "Almuerzo"), (7, "450,75"), (15, "XXXX****1234"), (16, "000123"));
            // The same row goes into a .csv and a .txt file, and Single() asserts that only the
            // .csv is read. The card XXXX****1234 is expected as 1234.
            Archivo("edenred.csv", "FECHA CUPON;;", fila);
            Archivo("otro.txt", "FECHA CUPON;;", fila);

            var cupon = Leer("Edenred").Single();

            Assert.Equal("EDENRED | 03/12/2026 | 1234 | 000123 |  | 1 | UYU | 450,75 | Credito", Resumen(cupon));
            Assert.Equal("Almuerzo", cupon.Comentarios);
        }

        [Fact]
        public void Master_1_MapeaMovimientosCYMY858APesos()
        {
            // Column 1 holds the currency (858 gives UYU, 840 gives USD), column 3 the movement (C
            // gives Credito, M gives Debito), and column 13 the installments.
            Archivo("master.csv", "encabezado",
                Fila(16, (0, "1"), (1, "858"), (2, "1"), (3, "C"), (6, "1/12/2026"), (11, "C001"), (12, "5412"), (13, "3"), (15, "2500,00")),
                Fila(16, (0, "1"), (1, "840"), (2, "1"), (3, "M"), (6, "2/12/2026"), (11, "C002"), (12, "5413"), (13, "1"), (15, "99,99")));

            Assert.Equal(new[]
            {
                "MASTER | 01/12/2026 | 5412 | C001 |  | 3 | UYU | 2500,00 | Credito",
                "MASTER | 02/12/2026 | 5413 | C002 |  | 1 | USD | 99,99 | Debito"
            }, LeerResumen("Master_1"));
        }

        [Fact]
        public void Master_2_LeeSoloVentas()
        {
            // Only rows whose column 7 reads Venta, ignoring case and spaces as " venta " shows,
            // are expected back; the Devolucion row is dropped. Installments 0 becomes 1 while 6
            // stays 6.
            Archivo("master.csv", "encabezado",
                Fila(21, (0, "1"), (1, "1"), (2, "10/12/2026"), (3, "PESOS"), (6, "1/12/2026"), (7, "Venta"), (13, "C010"), (14, "0"), (19, "1111"), (20, "800,10")),
                Fila(21, (0, "1"), (1, "1"), (2, "10/12/2026"), (3, "DOLARES"), (6, "2/12/2026"), (7, "Devolucion"), (13, "C011"), (14, "2"), (19, "2222"), (20, "50")),
                Fila(21, (0, "1"), (1, "1"), (2, "11/12/2026"), (3, "DOLARES"), (6, "3/12/2026"), (7, " venta "), (13, "C012"), (14, "6"), (19, "3333"), (20, "60,5")));

            var cupones = Leer("Master_2");

            Assert.Equal(new[]
            {
                "MASTER | 01/12/2026 | 1111 | C010 |  | 1 | UYU | 800,10 | Credito",
                "MASTER | 03/12/2026 | 3333 | C012 |  | 6 | USD | 60,5 | Credito"
            }, cupones.Select(Resumen));
            // cupones[1] comes from the third file row, so its payment date must be taken from
            // column 2 of that row.
            Assert.Equal(new DateTime(2026, 12, 11), cupones[1].FechaPago);
        }

        [Fact]
        public void CarpetaEnBlancoDaArgumentNullException()
        {
            // Counts the public types implementing IConcileableTC, so adding or removing a reader
            // changes the expected 21. Each is built with its parameterless constructor and given
            // a folder of one space.
            var clases = typeof(Generic).Assembly.GetTypes().Where(t => t.IsPublic && typeof(IConcileableTC).IsAssignableFrom(t)).ToList();

            Assert.Equal(21, clases.Count);
            Assert.All(clases, t => Assert.Equal("filesDir",
                Assert.Throws<ArgumentNullException>(() => ((IConcileableTC)Activator.CreateInstance(t)).LeerConciliacion(" ")).ParamName));
        }
    }
}
