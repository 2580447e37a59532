/*
 * Holds one rule for a coupon line: a column name and a value, paired with a condition and an
 * action.
 */
using ConciliacionesTC.CsvParserHelper.Enums;

namespace ConciliacionesTC.CsvParserHelper
{
    class CuponLineaValidator
    {
        public string ColumnName { get; set; }
        public string ColumnValue { get; set; }

        public ProcesarLineaCuponCondition  Condition { get; set; }

        public ProcesarLineaCuponAction Action { get; set; }
    }
}
