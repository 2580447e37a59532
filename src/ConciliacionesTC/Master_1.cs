/*
 * Reads .csv exports from a directory and converts each semicolon-separated data row into a coupon
 * with card code MASTER. LeerConciliacion joins the per-file lists from ParseFile. ParseFile reads
 * and filters all rows before converting them, so a bad value in any row aborts the whole file
 * with a BusinessException.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.Entities;
using System;
using System.Collections.Generic;
using System.IO;

namespace ConciliacionesTC
{
    public class Master_1 : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "MASTER";
        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";

        public string Nombre
        {
            get { return "MASTER CARD (csv) [1]"; }
        }

        public string CodigoTarjeta
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            var res = new List<ICuponConciliacion>();

            // Only .csv files are read. A blank path throws before the directory is accessed.
            var filesPaths = Directory.GetFiles(filesDir, "*.csv");
            foreach (var file in filesPaths)
                res.AddRange(ParseFile(file));
            return res;
        }

        private List<ICuponConciliacion> ParseFile(string file)
        {
            int lineNumber = 0;
            try
            {
                var res = new List<ICuponConciliacion>();

                var lineasRead = new List<string[]>();
                using (var sr = new StreamReader(file))
                {
                    // The first line is a header and is discarded. An empty file yields an empty
                    // list.
                    var line = sr.ReadLine(); // headers
                    if (line == null)
                        return res; // archivo vacio

                    while ((line = sr.ReadLine()) != null)
                    {
                        var fields = line.Split(new[] { ';' });
                        // Rows with an empty first, second or third column are dropped. A row must
                        // have at least three fields or indexing throws.
                        if (fields[0] != "" && fields[1] != "" && fields[2] != "")
                            lineasRead.Add(fields);
                    }
                }

                foreach (var lineFields in lineasRead)
                {
                    // Column 3 decides the type: "C" gives Credito, while "M" and any other value
                    // leave the Debito default.
                    TipoCuponCredito tipoCupon = TipoCuponCredito.Debito;

                    switch (lineFields[3])
                    {
                        case "C":
                            tipoCupon = TipoCuponCredito.Credito;
                            break;
                        case "M":
                            tipoCupon = TipoCuponCredito.Debito;
                            break;
                    }

                    // Uses column 6 for the date, 11 for the coupon number, 12 for the card, 13
                    // for installments and 15 for the amount, with numbers parsed in the current
                    // culture. Currency "858", the ISO 4217 number for the Uruguayan peso, maps to
                    // UYU, and every other value maps to USD.
                    res.Add(new CuponesConciliacion
					{
                        Autorizacion = "",
                        Cuotas = int.Parse(lineFields[13]),
                        NroCupon = lineFields[11],
                        Fecha = DateTimeUtil.ParseDayMonthYear(lineFields[6]),
                        MonedaCodigo = (lineFields[1] == "858") ? PESOS_COD : DOLARES_COD,
                        Monto = decimal.Parse(lineFields[15]),
                        NroTarjeta = lineFields[12],
                        TipoCupon = tipoCupon,
                        TarjetaCodigo = TARJETA_COD,
                        ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000)
                    });
                }

                return res;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a BusinessException of type FailedOperation, carrying
                // the file name and the original message.
                throw new BusinessException(StringUtils.FormatString("Error al procesar el archivo {0}, línea: {1}.\n{2}",
                    file, lineNumber, ex.Message), ExceptionType.FailedOperation);
            }
        }
    }
}
