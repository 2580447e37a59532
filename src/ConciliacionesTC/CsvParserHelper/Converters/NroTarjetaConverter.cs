/*
 * Removes the mask from a card cell: after trimming, every "*" and uppercase "X" is dropped, so
 * "****1111" becomes "1111".
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class NroTarjetaConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            return StringUtils.TrimOrEmpty(text).Replace("*", "").Replace("X", "").Trim();
        }
    }
}
