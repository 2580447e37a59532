/*
 * Parses the trimmed date cell with DateTime.ParseExact, using the current financiera's DateFormat
 * and the invariant culture. The result does not depend on the thread culture, and a cell that
 * does not match the format throws.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;
using System;
using System.Globalization;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class FechaConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            var financieraParserHelper = GenericParserHelperMgr.GetInstance().GetActualFinancieraParserHelper();
            return DateTime.ParseExact(StringUtils.TrimOrEmpty(text), financieraParserHelper.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
