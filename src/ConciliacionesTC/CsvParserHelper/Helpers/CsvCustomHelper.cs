/*
 * Builds a CsvHelper reader for a financiera's file and positions it on the real header row, which
 * may come after title lines. SearchAndPositionHeaders expects a reader fresh from GetCsvReader.
 * It consumes rows with Read until one holds every configured header, then calls ReadHeader on
 * that row so later records map by header name; if no row qualifies, it throws a BusinessException
 * naming the headers that were not found.
 */
using CsvHelper;
using CsvHelper.Configuration;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ConciliacionesTC.CsvParserHelper.Helpers
{
    static class CsvCustomHelper
    {
        public static CsvReader GetCsvReader(FinancieraParserHelper financieraParserHelper, StreamReader streamReader)
        {
            // Headers are trimmed and lower-cased before matching, so " fecha " matches a map
            // named "Fecha". The three null callbacks turn off CsvHelper's exceptions for missing
            // fields, unmatched headers and bad data, so a short footer row such as a TOTAL line
            // does not throw while being read.
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = financieraParserHelper.Delimiter,
                PrepareHeaderForMatch = args => StringUtils.TrimOrEmpty(args.Header).ToLowerInvariant(),
                MissingFieldFound = null,
                HeaderValidated = null,
                BadDataFound = null
            };
            return new CsvReader(streamReader, configuration);
        }

        /// <summary>
        /// Avanza sobre las filas de titulo hasta la fila con los encabezados configurados y la toma como encabezado.
        /// </summary>
        public static void SearchAndPositionHeaders(FinancieraParserHelper financieraParserHelper, CsvReader csvReader)
        {
            // Lists the accepted spellings for each configured field and drops null or empty
            // lists, so a field the financiera does not use is never required.
            var encabezados = new List<List<string>>
            {
                financieraParserHelper.ColumnAutorizacionValues, financieraParserHelper.ColumnCuotasValues,
                financieraParserHelper.ColumnNroCuponValues, financieraParserHelper.ColumnFechaValues,
                financieraParserHelper.ColumnMonedaCodigoValues, financieraParserHelper.ColumnMontoValues,
                financieraParserHelper.ColumnNroTarjetaValues, financieraParserHelper.ColumnTipoCuponValues,
                financieraParserHelper.ColumnTarjetaCodigoValues, financieraParserHelper.ColumnIsDevolucion
            }.Where(x => x != null && x.Count > 0).ToList();

            // faltantes keeps the smallest set of unmatched fields seen on any row. It starts as
            // every configured field, so a file whose rows match nothing, or that has no rows,
            // reports them all.
            var faltantes = encabezados;
            while (csvReader.Read())
            {
                // Compares the raw fields of the row just read, trimmed by hand, because
                // PrepareHeaderForMatch only applies once a header is set.
                var fila = csvReader.Parser.Record.Select(x => x.Trim()).ToList();
                // A field is unmatched when none of its trimmed spellings equals a cell, ignoring
                // case. A title row like "Liquidacion CABAL" misses every field.
                var faltantesFila = encabezados.Where(nombres => !nombres.Any(n => fila.Contains(StringUtils.TrimOrEmpty(n), StringComparer.OrdinalIgnoreCase))).ToList();
                if (faltantesFila.Count == 0)
                {
                    // Makes this row the header, so the next Read returns the first data row
                    // beneath it.
                    csvReader.ReadHeader();
                    return;
                }
                // Only a strictly smaller set replaces the best one, so on a tie the earliest row
                // is the one reported.
                if (faltantesFila.Count < faltantes.Count)
                    faltantes = faltantesFila;
            }

            // The file ended without a complete header row. Fields are joined with ", " and each
            // field's spellings with " / "; when only the amount column is titled differently,
            // this gives "No se encontró el encabezado Importe en el archivo.".
            throw new BusinessException(StringUtils.FormatString("No se encontró el encabezado {0} en el archivo.",
                string.Join(", ", faltantes.Select(x => string.Join(" / ", x)))), ExceptionType.BusinessError);
        }
    }
}
