/*
 * Runs over parsed coupons in place. Each one whose TarjetaCodigo is null, empty or blank gets the
 * CodigoTarjeta of the financiera configuration GenericParserHelperMgr currently holds; existing
 * codes are left untouched.
 */
using MileLio.Commons.Utils;
using MileLio.Entities;
using System.Collections.Generic;

namespace ConciliacionesTC.CsvParserHelper.Processors
{
    static class PostProcessor
    {
        public static void Execute(List<CuponesConciliacion> cupones)
        {
            var financieraParserHelper = GenericParserHelperMgr.GetInstance().GetActualFinancieraParserHelper();

            foreach (var cupon in cupones)
            {
                if (StringUtils.IsNullOrWhiteSpace(cupon.TarjetaCodigo))
                    cupon.TarjetaCodigo = financieraParserHelper.CodigoTarjeta;
            }
        }
    }
}
