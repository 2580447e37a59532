/*
 * Builds fixed-width and comma-separated Visa files and checks the Visa, VisaElectron and Visa_2
 * readers. The tests cover which rows each reader keeps, how plan codes turn into installments,
 * and how Spanish-month dates, currencies and quoted amounts come out.
 */
using System.Text;
using Xunit;

namespace ConciliacionesTC.Tests
{
    public class VisaTests : LectorTest
    {
        /// <summary>Una linea de ancho fijo de VisaCommons: corta (menos de 220 caracteres) o larga.</summary>
        private static string LineaVisa(bool larga, string fecha, string registro, string moneda, string monto, string tarjeta, string plan, string cupon)
        {
            // Lines are blank-padded to 170 or 230 characters. The long form widens the card field
            // from 16 to 19 characters, which pushes plan and coupon three columns right.
            var linea = new StringBuilder(new string(' ', larga ? 230 : 170));
            // Poner overwrites the padding at a fixed offset without changing the line length, so
            // each value must fit inside its field.
            void Poner(int inicio, string valor) => linea.Remove(inicio, valor.Length).Insert(inicio, valor);
            Poner(7, "001"); Poner(14, fecha); Poner(32, "20261215"); Poner(46, "20261216");
            Poner(76, registro.PadLeft(9)); Poner(93, moneda); Poner(97, monto.PadLeft(16));
            Poner(114, tarjeta.PadLeft(larga ? 19 : 16)); Poner(larga ? 141 : 138, plan); Poner(larga ? 147 : 144, cupon);
            return linea.ToString();
        }

        /// <summary>
        /// Both readers get the same four lines but keep different ones: Visa takes plans 103 and
        /// 001 (3 and 1 installments), VisaElectron takes 201 and 207 (1 and 7). Dot amounts are
        /// printed by es-UY as 1500,75.
        /// </summary>
        [Theory]
        [InlineData("Visa", "VISA | 01/12/2026 | 1111 | R1 | 000101 | 3 | UYU | 1500,75 | Debito", "VISA | 03/12/2026 | 3333 | R3 | 000103 | 1 | USD | 99,10 | Debito")]
        [InlineData("VisaElectron", "VISA_EL | 02/12/2026 | 2222 | R2 | 000102 | 1 | UYU | 250,00 | Debito", "VISA_EL | 04/12/2026 | 4444 | R4 | 000104 | 7 | UYU | 10,00 | Debito")]
        public void CadaLectorVisaTomaSusCodigosDePlanEnLineasCortasYLargas(string clase, params string[] esperados)
        {
            Archivo("visa.txt", "CABEZAL VISA",
                LineaVisa(false, "20261201", "R1", "858", "1500.75", "4111XXXXXXXX1111", "103", "000101"),
                LineaVisa(false, "20261202", "R2", "858", "250.00", "4222XXXXXXXX2222", "201", "000102"),
                LineaVisa(true, "20261203", "R3", "840", "99.10", "4333XXXXXXXXXXX3333", "001", "000103"),
                LineaVisa(true, "20261204", "R4", "858", "10.00", "4444XXXXXXXXXXX4444", "207", "000104"));

            Assert.Equal(esperados, LeerResumen(clase));
        }

        private static string FilaVisa2(string cuenta, string cupon, string tipo, string fecha, string monto, string moneda, string tarjeta)
        {
            // Fills a 38-column row with "x" and sets columns 7, 19, 24, 26, 27, 29, 31, 35 and
            // 37. Callers quote any value containing commas or spaces.
            var fila = new string[38];
            for (int i = 0; i < fila.Length; i++)
                fila[i] = "x";
            fila[7] = cupon; fila[19] = cuenta; fila[24] = "A"; fila[26] = tipo; fila[27] = "1";
            fila[29] = fecha; fila[31] = monto; fila[35] = moneda; fila[37] = tarjeta;
            return string.Join(",", fila);
        }

        [Fact]
        public void Visa_2_TomaSoloSusTresCuentasYLeeLaFechaEnEspanol()
        {
            // The DEBITO / ELECTRON and DEBITO - CONTADO rows become VISA_EL and ALIMENTACION
            // becomes EDENRED, while CREDITO is dropped. Dic, Set and Nov must parse, "1,234"
            // gives 1234, and POS OFFLINE gives Offline.
            Archivo("visa.csv", "encabezado",
                FilaVisa2("\"DEBITO / ELECTRON\"", "\"1,234\"", "\"POS ONLINE\"", "\"Dic 05, 2026 @ 10:00:00 (UYT)\"", "\"1,500.25\"", "858", "\"1111\""),
                FilaVisa2("\"DEBITO - CONTADO\"", "\"76\"", "\"PORTAL de PAGOS VbV\"", "\"Set 15, 2026 @ 09:00:00 (UYT)\"", "\"15.00\"", "840", "\"3333\""),
                FilaVisa2("\"ALIMENTACION\"", "\"77\"", "\"POS OFFLINE\"", "\"Nov 30, 2026 @ 09:00:00 (UYT)\"", "\"320.00\"", "858", "\"2222\""),
                FilaVisa2("\"CREDITO\"", "\"78\"", "\"POS ONLINE\"", "\"Dic 06, 2026 @ 09:00:00 (UYT)\"", "\"10.00\"", "858", "\"4444\""),
                "");

            Assert.Equal(new[]
            {
                "VISA_EL | 05/12/2026 | 1111 | 1234 | A | 1 | UYU | 1500,25 | Online",
                "VISA_EL | 15/09/2026 | 3333 | 76 | A | 1 | USD | 15,00 | Online",
                "EDENRED | 30/11/2026 | 2222 | 77 | A | 1 | UYU | 320,00 | Offline"
            }, LeerResumen("Visa_2"));
        }
    }
}
