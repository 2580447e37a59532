/*
 * Holds one financiera's reading settings: the fallback card code, the file encoding, the
 * delimiter for the CSV reader, and the date format and decimal separator used by the converters.
 * CuponLineaValidators decides which data rows count.
 */
using System.Collections.Generic;

namespace ConciliacionesTC.CsvParserHelper
{
    class FinancieraParserHelper
    {
        public string CodigoTarjeta { get; set; }
        public string FileEncoding { get; set; }
        public string Delimiter { get; set; }
        public string DateFormat { get; set; }
        public string DecimalSeparator { get; set; }

        public List<CuponLineaValidator> CuponLineaValidators { get; set; }

        /// <summary>
        /// Each Column...Values list gives the accepted header spellings for one field.
        /// SearchAndPositionHeaders needs one spelling from every non-empty list on the same row,
        /// and null or empty lists are not required.
        /// </summary>
        public List<string> ColumnAutorizacionValues { get; set; }
        public List<string> ColumnCuotasValues { get; set; }
        public List<string> ColumnNroCuponValues { get; set; }
        public List<string> ColumnFechaValues { get; set; }
        public List<string> ColumnMonedaCodigoValues { get; set; }
        public List<string> ColumnMontoValues { get; set; }
        public List<string> ColumnNroTarjetaValues { get; set; }
        public List<string> ColumnTipoCuponValues { get; set; }
        public List<string> ColumnTarjetaCodigoValues { get; set; }
        public List<string> ColumnIsDevolucion { get; set; }
    }
}
