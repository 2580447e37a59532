/*
 * Reads .csv exports from a directory, keeps only sale rows and turns each into a credit coupon
 * with card code MASTER. ParseFile reads and filters every row, then converts them while counting
 * the kept rows. Each field that fails to parse raises a BusinessException naming its 1-based
 * column. The outer catch turns that into a plain Exception with the file name and counted row, so
 * the first bad sale aborts the whole file.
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
    public class Master_2 : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "MASTER";
        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";

        public string Nombre
        {
            get { return "MASTER CARD (csv) [2]"; }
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
                    var line = sr.ReadLine(); // headers
                    if (line == null)
                        return res; // archivo vacio

                    while ((line = sr.ReadLine()) != null)
                    {
                        var fields = line.Split(new[] { ';' });
                        // Rows with an empty first, second or third column never reach the counter
                        // below. Fewer than three fields makes indexing throw.
                        if (fields[0] != "" && fields[1] != "" && fields[2] != "")
                            lineasRead.Add(fields);
                    }
                }

                foreach (var lineFields in lineasRead)
                {
                    // Counted before the Venta test, so non-sale rows still advance the row number
                    // shown in error messages.
                    lineNumber++;

                    // Only rows whose column 8, trimmed and ignoring case, equals "Venta" become
                    // coupons. Every kept coupon is Credito.
                    if (StringUtils.EqualsIgnoreCaseTrimmed(lineFields[7], "Venta"))
                    {
                        var tipoCupon = TipoCuponCredito.Credito;
                        var cupon = new CuponesConciliacion();

                        cupon.Autorizacion = "";

                        // A zero in column 15 becomes one installment: "0" yields 1, and "3"
                        // yields 3.
                        try { cupon.Cuotas = int.Parse(lineFields[14]) == 0 ? 1 : int.Parse(lineFields[14]); }
                        catch (Exception ex) { throw new BusinessException(string.Format("No se pudo obtener el valor de las Cuotas. Columna {0} , Valor {1}", 15, lineFields[14]), ex); }

                        cupon.NroCupon = lineFields[13];

                        // Column 7 holds the sale date and column 3 the payment date. Each has its
                        // own error message.
                        try { cupon.Fecha = DateTimeUtil.ParseDayMonthYear(lineFields[6]); }
                        catch (Exception ex) { throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Columna {0} , Valor {1}", 7, lineFields[6]), ex); }
                        try { cupon.FechaPago = DateTimeUtil.ParseDayMonthYear(lineFields[2]); }
                        catch (Exception ex) { throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Columna {0} , Valor {1}", 3, lineFields[2]), ex); }

                        // Only the exact text "PESOS" in column 4 gives UYU. Any other value,
                        // including a different case, gives USD.
                        cupon.MonedaCodigo = (lineFields[3] == "PESOS") ? PESOS_COD : DOLARES_COD;

                        var montoField = 20;
                        // The amount is column 21, parsed with the current culture. The card
                        // number is column 20, stored as it stands.
                        try { cupon.Monto = decimal.Parse(lineFields[montoField]); }
                        catch (Exception ex) { throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Columna {0} , Valor {1}", montoField + 1, lineFields[montoField]), ex); }
                        
                        cupon.NroTarjeta = lineFields[19];

                        cupon.TipoCupon = tipoCupon;
                        cupon.TarjetaCodigo = TARJETA_COD;
                        cupon.ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000);

                        res.Add(cupon);
                    }
                }

                return res;
            }
            catch (Exception ex)
            {
                // Only the inner message survives this wrap; the BusinessException type and its
                // FailedOperation category are not kept.
                throw new Exception(StringUtils.FormatString("Error al procesar el archivo {0}, linea: {1}.\n{2}",
                    file, lineNumber, ex.Message));
            }
        }
    }
}
