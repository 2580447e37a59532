/*
 * Upper-cases the installment cell, strips the word PLAN and parses the rest as an int. Text that
 * does not parse leaves 0, which becomes 1.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class PlanCuotasConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            // "3", "PLAN 3"; vacio, 0 y "PLAN COMUN" son una cuota
            int cuotas;
            int.TryParse(StringUtils.TrimOrEmpty(text).ToUpper().Replace("PLAN", "").Trim(), out cuotas);
            return cuotas == 0 ? 1 : cuotas;
        }
    }
}
