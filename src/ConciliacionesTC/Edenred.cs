/*
 * Reads .csv exports from a directory and turns each semicolon-separated data row into a UYU
 * credit coupon with card code EDENRED. LeerConciliacion joins the coupons that ParseFile builds
 * for each file. ParseFile reads and filters every row first, then converts the rows one by one. A
 * counter lets the wrapped error report which kept row failed.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using MileLio.Entities;

namespace ConciliacionesTC
{
    public class Edenred : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "EDENRED";
        private const string PESOS_COD = "UYU";

        public string Nombre
        {
            get { return "EDENRED (.csv)"; }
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

            var resList = new List<ICuponConciliacion>();

            // Only files ending in .csv are read. A blank path throws before the directory is
            // accessed.
            var filesPaths = Directory.GetFiles(filesDir, "*.csv");
            foreach (var file in filesPaths)
            {
                resList.AddRange(ParseFile(file));
            }
            return resList;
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
                    var line = sr.ReadLine(); // headers
                    if (line == null)
                        return res; // archivo vacio

                    while ((line = sr.ReadLine()) != null)
                    {
                        var fields = line.Split(new[] { ';' });
                        // Rows with an empty first, second or third column are dropped here and
                        // never reach the counter. A row with fewer than three fields makes
                        // indexing throw.
                        if (fields[0] != "" && fields[1] != "" && fields[2] != "")
                            lineasRead.Add(fields);
                    }
                }

                foreach (var lineFields in lineasRead)
                {
                    // The counter counts rows that passed the filter, not physical lines. The
                    // header and dropped rows are therefore not included.
                    lineNumber++;
                    // Skips whitespace-only dates, which pass the earlier empty-string filter.
                    // Also skips repeated header rows whose first column reads FECHA CUPON.
                    if (StringUtils.IsNullOrWhiteSpace(lineFields[0])
                        || StringUtils.EqualsIgnoreCaseTrimmed(lineFields[0], "FECHA CUPON")) continue;
                    TipoCuponCredito tipoCupon = TipoCuponCredito.Credito;

                    var cupon = new CuponesConciliacion();

                    // Each field failure reports its 1-based column and raw value. The outer catch
                    // then keeps this message.
                    try { cupon.Fecha = DateTimeUtil.ParseDayMonthYear(lineFields[0]); }
                    catch (Exception ex) { throw new Exception(string.Format("No se pudo obtener el valor de la Fecha. Columna {0} , Valor {1}", 1, lineFields[0]), ex); } // 1- FECHA CUPON

                    cupon.Autorizacion = "";
                    // Every coupon gets one installment and an empty authorization. The coupon
                    // number comes from column 17 and the comments from column 5.
                    cupon.Cuotas = 1;

                    const int nroCuponField = 16;
                    cupon.NroCupon = lineFields[nroCuponField];

                    cupon.Comentarios = lineFields[4];
                    cupon.MonedaCodigo = PESOS_COD;

                    var montoField = 7;
                    // The amount comes from column 8 and is parsed with the current culture's
                    // number format.
                    try { cupon.Monto = decimal.Parse(lineFields[montoField]); }
                    catch (Exception ex) { throw new Exception(string.Format("No se pudo obtener el valor del MONTO. Columna {0} , Valor {1}", montoField + 1, lineFields[montoField]), ex); } // 8- TOTAL
                    
                    var nroTarjeta = lineFields[15].Trim();
                    // Masking characters are removed: "XXXX XXXX XXXX 1234" becomes "   1234", and
                    // the final Trim leaves "1234".
                    cupon.NroTarjeta = nroTarjeta.Replace("*", "").Replace("X", "").Trim();

                    cupon.TipoCupon = tipoCupon;
                    cupon.TarjetaCodigo = TARJETA_COD;
                    cupon.ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000);

                    res.Add(cupon);
                }

                return res;
            }
            catch (Exception ex)
            {
                // Wraps any error in a plain Exception naming the file and the counted row. Only
                // the inner message is kept.
                throw new Exception(StringUtils.FormatString("Error al procesar el archivo {0}, linea: {1}.\n{2}",
                    file, lineNumber, ex.Message));
            }
        }
    }
}
