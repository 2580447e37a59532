/*
 * Looks up the cell in GenericParserHelperMgr's MonedaMilelioConverters, comparing Moneda while
 * ignoring case and surrounding spaces. The first match supplies its MonedaCodigo; with no match,
 * the trimmed cell itself is returned.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;
using System.Linq;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class MonedaConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            var moneda = GenericParserHelperMgr.GetInstance().MonedaMilelioConverters.FirstOrDefault(x => StringUtils.EqualsIgnoreCaseTrimmed(x.Moneda, text));
            return moneda == null ? StringUtils.TrimOrEmpty(text) : moneda.MonedaCodigo;
        }
    }
}
