/*
 * Runs the Generic reader with the CABAL configuration on small files. It checks that header
 * search skips title lines, that a footer row yields no coupon, that fields convert, and that a
 * header-less file ends with a BusinessException.
 */
using MileLio.Commons.Exceptions;
using Xunit;

namespace ConciliacionesTC.Tests
{
    /// <summary>Generic con la configuracion que se distribuye (CsvParserHelper/Files), financiera CABAL.</summary>
    public class GenericTests : LectorTest
    {
        [Fact]
        public void LeeDebajoDelTituloOmiteElPieDeTotalesYConvierteMoneda()
        {
            // The header is the third line, after a title and a blank line, and its spaced " fecha
            // " still matches. "858" and "DOLARES" are expected as UYU and USD, "PLAN 3" and "0"
            // as 3 and 1 installments, and the TOTAL footer as no coupon.
            Archivo("cabal.csv", "Liquidacion CABAL diciembre 2026", "",
                " fecha ;TARJETA;Cupon;Autorizacion;Cuotas;Moneda;Importe;Tipo",
                "01/12/2026;****1111;C1; A1 ;PLAN 3;858;1.234,50;Credito",
                "02/12/2026;XXXX2222;C2;A2;0;DOLARES;10,00;debito",
                "TOTAL;;;;;;1.244,50");

            Assert.Equal(new[]
            {
                "CABAL | 01/12/2026 | 1111 | C1 | A1 | 3 | UYU | 1234,50 | Credito",
                "CABAL | 02/12/2026 | 2222 | C2 | A2 | 1 | USD | 10,00 | Debito"
            }, LeerResumen("Generic", "CABAL"));
        }

        [Fact]
        public void RechazaUnArchivoSinEncabezado()
        {
            // The amount column is titled Monto here, so no row holds every configured header and
            // the message names only Importe.
            Archivo("cabal.csv", "Liquidacion CABAL", "Fecha;Tarjeta;Cupon;Autorizacion;Cuotas;Moneda;Monto;Tipo", "01/12/2026;1111;C1;A1;1;858;10,00;Credito");

            var ex = Assert.Throws<BusinessException>(() => Leer("Generic", "CABAL"));

            Assert.Equal("No se encontró el encabezado Importe en el archivo.", ex.Message);
        }
    }
}
