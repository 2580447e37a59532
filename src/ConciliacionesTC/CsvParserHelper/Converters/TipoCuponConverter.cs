/*
 * Converts the trimmed coupon type with a case-insensitive Enum.TryParse. Unrecognized text
 * becomes Desconocido instead of failing, and a numeric cell parses as that enum number.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using MileLio.Commons.Utils;
using MileLio.Entities;
using System;

namespace ConciliacionesTC.CsvParserHelper.Converters
{
    class TipoCuponConverter : DefaultTypeConverter
    {
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            TipoCuponCredito tipoCupon;
            return Enum.TryParse(StringUtils.TrimOrEmpty(text), true, out tipoCupon) ? tipoCupon : TipoCuponCredito.Desconocido;
        }
    }
}
