/*
 * Reads every file in a directory as a semicolon-separated export and turns each data row into a
 * coupon tagged with card code ANDA and currency UYU. LeerConciliacion walks the files and joins
 * the coupons that ParseFile returns for each one. ParseFile reads and filters all rows and closes
 * the file before converting any of them, so one bad value aborts the whole file.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ConciliacionesTC
{
    public class Anda : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "ANDA";
        private const string PESOS_COD = "UYU";

        public string Nombre
        {
            get { return TARJETA_COD; }
        }

        public string CodigoTarjeta
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Accepts any file in the folder, with no extension filter. A blank path throws
        /// ArgumentNullException before the directory is touched.
        /// </summary>
        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            var res = new List<ICuponConciliacion>();

            var filesPaths = Directory.GetFiles(filesDir);
            foreach (var file in filesPaths)
                res.AddRange(ParseFile(file));
            return res;
        }

        private List<ICuponConciliacion> ParseFile(string file)
        {
            int lineNumber = 0;
            try
            {
                var ci = new CultureInfo("es-UY");
                var res = new List<ICuponConciliacion>();

                var lineasRead = new List<string[]>();
                using (var sr = new StreamReader(file))
                {
                    // The first line is a header and is discarded. A file with no lines at all
                    // yields an empty list.
                    var line = sr.ReadLine(); // headers
                    if (line == null)
                        return res; // archivo vacio

                    while ((line = sr.ReadLine()) != null)
                    {
                        var fields = line.Split(new[] { ';' });
                        // Rows with an empty first, second or third column are dropped. A row must
                        // have at least three fields, or indexing throws and the file fails.
                        if (fields[0] != "" && fields[1] != "" && fields[2] != "")
                            lineasRead.Add(fields);
                    }
                }

                foreach (var lineFields in lineasRead)
                {
                    // A blank column 5 makes the coupon Debito and any other value makes it
                    // Credito. That same value is also stored in Dato4.
                    TipoCuponCredito tipoCupon = StringUtils.IsNullOrWhiteSpace(lineFields[5]) ? TipoCuponCredito.Debito : TipoCuponCredito.Credito;

                    // Dates must be exactly yyyyMMdd. Amounts use es-UY separators, so "1.234,50"
                    // parses as 1234.50. The coupon keeps the card value that
                    // StringUtils.LastCharacters returns for 4 characters.
                    res.Add(new CuponesConciliacion
					{
                        Autorizacion = StringUtils.TrimOrEmpty(lineFields[19]),
                        Fecha = DateTime.ParseExact(StringUtils.TrimOrEmpty(lineFields[1]), "yyyyMMdd", ci, DateTimeStyles.None),
                        MonedaCodigo = PESOS_COD,
                        Monto = decimal.Parse(StringUtils.TrimOrEmpty(lineFields[2]), ci),
                        NroTarjeta = StringUtils.LastCharacters(lineFields[0], 4),
                        TipoCupon = tipoCupon,
                        TarjetaCodigo = TARJETA_COD,
                        Dato4 = StringUtils.TrimOrEmpty(lineFields[5]),
                        NroCupon = "",
                        ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000)
                    });
                }

                return res;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception naming the file. Only the original
                // message is carried over, not the exception itself.
                throw new Exception(StringUtils.FormatString("Error al procesar el archivo {0}, linea: {1}.\n{2}",
                    file, lineNumber, ex.Message));
            }
        }
    }
}
