/*
 * Builds a CsvHelper class map for CuponesConciliacion from the column-name lists in a
 * FinancieraParserHelper configuration. A property is mapped only when its list is non-null and
 * has at least one entry. Null and empty names are filtered out before mapping. Most properties
 * get a type converter, and properties with no configured names are left unmapped by this
 * constructor. NroCupon and Dato4 have no converter and get a single joined name instead of a list
 * of alternatives.
 */
using ConciliacionesTC.CsvParserHelper.Converters;
using CsvHelper.Configuration;
using MileLio.Entities;
using System.Linq;

namespace ConciliacionesTC.CsvParserHelper
{
    class CuponesConciliacionMap : ClassMap<CuponesConciliacion>
    {
        public CuponesConciliacionMap(FinancieraParserHelper financieraParserHelper)
        {
            // Passing several names to Name makes CsvHelper read from whichever of those header
            // names it finds. This lets one configuration cover files that label the same column
            // differently.
            if (financieraParserHelper.ColumnAutorizacionValues != null && financieraParserHelper.ColumnAutorizacionValues.Count>0)
                Map(m => m.Autorizacion).TypeConverter<AutorizacionConverter>().Name(financieraParserHelper.ColumnAutorizacionValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            if (financieraParserHelper.ColumnCuotasValues != null && financieraParserHelper.ColumnCuotasValues.Count > 0)
                Map(m => m.Cuotas).TypeConverter<PlanCuotasConverter>().Name(financieraParserHelper.ColumnCuotasValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            // Unlike the mappings around it, the names are joined into one name string. For
            // example, ["Cupon","Nro"] becomes the single header name "Cupon,Nro". A list with one
            // non-empty name passes that name through unchanged.
            if (financieraParserHelper.ColumnNroCuponValues != null && financieraParserHelper.ColumnNroCuponValues.Count > 0)
                Map(m => m.NroCupon).Name(string.Join(",", financieraParserHelper.ColumnNroCuponValues.Where(x => !string.IsNullOrEmpty(x))));//por si escribieron 4 columnas distintas para algo desconocido
            if (financieraParserHelper.ColumnFechaValues != null && financieraParserHelper.ColumnFechaValues.Count > 0)
                Map(m => m.Fecha).TypeConverter<FechaConverter>().Name(financieraParserHelper.ColumnFechaValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            if (financieraParserHelper.ColumnMonedaCodigoValues != null && financieraParserHelper.ColumnMonedaCodigoValues.Count > 0)
                Map(m => m.MonedaCodigo).TypeConverter<MonedaConverter>().Name(financieraParserHelper.ColumnMonedaCodigoValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            if (financieraParserHelper.ColumnMontoValues != null && financieraParserHelper.ColumnMontoValues.Count > 0)
                Map(m => m.Monto).TypeConverter<MontoConverter>().Name(financieraParserHelper.ColumnMontoValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            if (financieraParserHelper.ColumnNroTarjetaValues != null && financieraParserHelper.ColumnNroTarjetaValues.Count > 0)
                Map(m => m.NroTarjeta).TypeConverter<NroTarjetaConverter>().Name(financieraParserHelper.ColumnNroTarjetaValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            if (financieraParserHelper.ColumnTipoCuponValues != null && financieraParserHelper.ColumnTipoCuponValues.Count > 0)
                Map(m => m.TipoCupon).TypeConverter<TipoCuponConverter>().Name(financieraParserHelper.ColumnTipoCuponValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());
            if (financieraParserHelper.ColumnTarjetaCodigoValues != null && financieraParserHelper.ColumnTarjetaCodigoValues.Count > 0)
                Map(m => m.TarjetaCodigo).TypeConverter<CodigoTarjetaConverter>().Name(financieraParserHelper.ColumnTarjetaCodigoValues.Where(x => !string.IsNullOrEmpty(x)).ToArray());

            // The refund column is mapped into Dato4 as raw text. It has no converter and uses the
            // same comma-joined single name as NroCupon.
            if (financieraParserHelper.ColumnIsDevolucion != null && financieraParserHelper.ColumnIsDevolucion.Count > 0)
                Map(m => m.Dato4).Name(string.Join(",", financieraParserHelper.ColumnIsDevolucion.Where(x => !string.IsNullOrEmpty(x))));
        }
    }
}
