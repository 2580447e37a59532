/*
 * Parses an amount cell into a decimal with the current financiera's separators, and returns null
 * for a blank cell so Monto stays empty.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;
using System.Globalization;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class MontoConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            if (StringUtils.IsNullOrWhiteSpace(text))
                return null;

            var financieraParserHelper = GenericParserHelperMgr.GetInstance().GetActualFinancieraParserHelper();
            var numberFormat = new NumberFormatInfo
            {
                NumberDecimalSeparator = financieraParserHelper.DecimalSeparator,
                NumberGroupSeparator = financieraParserHelper.DecimalSeparator == "," ? "." : ","
            };
            return decimal.Parse(text.Trim(), NumberStyles.Number, numberFormat);
        }
    }
}
