/*
 * Trims the card-code cell. When the cell is empty, it falls back to the CodigoTarjeta of the
 * financiera configuration that GenericParserHelperMgr currently holds, so a blank column still
 * yields a code.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class CodigoTarjetaConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            var codigoTarjeta = StringUtils.TrimOrEmpty(text);
            return codigoTarjeta != "" ? codigoTarjeta : GenericParserHelperMgr.GetInstance().GetActualFinancieraParserHelper().CodigoTarjeta;
        }
    }
}
