/*
 * Reads semicolon-separated OCA exports from every file in a folder into coupons stamped "OCA".
 * ParseFile numbers each physical line from 1 and passes on only rows whose second field starts
 * with PLAN or whose first field starts with CUPON, compared in upper case. GetCupon reads fields
 * at fixed positions that differ between the two row kinds and returns null for rows to drop. Date
 * and amount failures become BusinessExceptions that quote the physical line number. Any exception
 * ends the whole folder read.
 */
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ConciliacionesTC
{
    public class OCA_2 : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "OCA";
        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";
        private const int MAX_NOMBRE_ARCHIVO = 4000;

        public string Nombre
        {
            get { return "OCA v2"; }
        }

        public string CodigoTarjeta { get; set; }

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            List<ICuponConciliacion> conciliaciones = new List<ICuponConciliacion>();

            string[] files = Directory.GetFiles(filesDir);

            foreach (var file in files)
                conciliaciones.AddRange(ParseFile(file));

            return conciliaciones;
        }

        private List<ICuponConciliacion> ParseFile(string file)
        {
            List<ICuponConciliacion> conciliaciones = new List<ICuponConciliacion>();
            string[] lines = File.ReadAllLines(file);
            // Counts every line read, skipped ones included, so error messages point at the real
            // line in the file.
            int linea = 0;
            foreach (var line in lines)
            {
                linea++;
                string[] values = line.Split(';');
                // The length check guards values[1]. Kept rows still need at least 19 fields,
                // because GetCupon reads index 18 for every coupon.
                if (values.Length >= 2 && (values[1].Trim().ToUpper().StartsWith("PLAN") || values[0].Trim().ToUpper().StartsWith("CUPON")))
                {
                    CuponesConciliacion conciliacion = GetCupon(file, values, linea);
                    if(conciliacion!=null)
                    {
                        conciliaciones.Add(conciliacion);
                    }
                }
            }

            return conciliaciones;
        }

        private static CuponesConciliacion GetCupon(string file, string [] values, int line)
        {
            int nroQuota = 0;
            DateTime fechaTx;
            string moneda = string.Empty;
            decimal? monto = null;
            string nroTarjeta = string.Empty;
            TipoCuponCredito tipoCupon = TipoCuponCredito.CREDITO;
            string montoStr = string.Empty;
            // Amounts are parsed with es-UY, and its decimal separator decides whether dots are
            // rewritten below.
            CultureInfo culture = new CultureInfo("es-UY");
            NumberFormatInfo numberFormat = culture.NumberFormat;
            string decimalSeparator = numberFormat.NumberDecimalSeparator;

            CuponesConciliacion conciliacion;

            // The PLAN test runs first, so a row matching both prefixes is read with the PLAN
            // layout.
            if (values[1].Trim().ToUpper().StartsWith("PLAN"))
            {
                // Only rows whose field 2 is zero are kept: "0" passes and "2" returns null.
                // Non-numeric text throws a FormatException that is not wrapped.
                int nroCuotaEl = int.Parse(values[2].Trim());
                if (nroCuotaEl > 0)
                {
                    return null;
                }

                // "PLAN COMUN" means one instalment. Otherwise the word after PLAN is the count,
                // so "PLAN 6" gives 6 and a non-numeric word leaves 0.
                if (StringUtils.EqualsIgnoreCase(values[1].Trim(), "PLAN COMUN"))
                {
                    nroQuota = 1;
                }
                else
                {
                    string [] plan = values[1].Trim().Split(' ');
                    int.TryParse(plan[1], out nroQuota);
                }

                // Field 3 must be eight digits, such as "20210305" for 5 March 2021.
                if (!DateTime.TryParseExact(values[3].Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaTx))
                {
                    throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Linea {0}, Valor {1} - Formato esperado yyyyMMdd", line, values[3]), ExceptionType.BusinessError);
                }

                // 858 or 0858 in field 5 means pesos; any other value, blank included, means
                // dollars.
                if (StringUtils.EqualsIgnoreCase(values[5].Trim(), "858") || StringUtils.EqualsIgnoreCase(values[5].Trim(), "0858"))
                    moneda = PESOS_COD;
                else
                    moneda = DOLARES_COD;

                try
                {
                    montoStr = values[6];
                    // An amount with dots but no comma is rewritten to the es-UY comma form, so
                    // "1234.50" becomes "1234,50" and parses as 1234.50. Text that already has a
                    // comma is parsed unchanged.
                    if (decimalSeparator.Equals(",") && montoStr.Contains(".") && !montoStr.Contains(",") )
                        montoStr = montoStr.Replace('.', ',');
                    monto = decimal.Parse(montoStr, culture);
                }
                catch (Exception ex)
                {
                    throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Linea {0}, Valor {1}", line, values[6]), ex, ExceptionType.BusinessError);
                }

                if (!string.IsNullOrWhiteSpace(values[4]))
                    nroTarjeta = values[4].Trim().Replace("X", "");

                // ON in field 17 marks a cash coupon; anything else keeps the CREDITO default.
                if(StringUtils.EqualsIgnoreCase(values[17].Trim(), "ON"))
                {
                    tipoCupon = TipoCuponCredito.CONTADO;
                }            
            } 
            else if(values[0].Trim().ToUpper().StartsWith("CUPON"))
            {
                // A zero instalment field, written "0" or "0000", counts as one. Other text is
                // parsed, and non-numeric text leaves 0.
                if(StringUtils.EqualsIgnoreCase(values[2].Trim(),"0") || StringUtils.EqualsIgnoreCase(values[2].Trim(), "0000"))
                {
                    nroQuota = 1;
                }
                else
                {
                    int.TryParse(values[2].Trim(), out nroQuota);
                }

                // In the CUPON layout the date is field 4, the card field 5, the currency field 6
                // and the amount field 7.
                if (!DateTime.TryParseExact(values[4].Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaTx))
                {
                    throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Linea {0}, Valor {1} - Formato esperado yyyyMMdd", line, values[4]), ExceptionType.BusinessError);
                }

                if (StringUtils.EqualsIgnoreCase(values[6].Trim(), "858") || StringUtils.EqualsIgnoreCase(values[6].Trim(), "0858"))
                    moneda = PESOS_COD;
                else
                    moneda = DOLARES_COD;

                try
                {
                    montoStr = values[7];
                    if (decimalSeparator.Equals(",") && montoStr.Contains(".") && !montoStr.Contains(","))
                        montoStr = montoStr.Replace('.', ',');
                    monto = decimal.Parse(montoStr, culture);
                }
                catch (Exception ex)
                {
                    throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Linea {0}, Valor {1}", line, values[7]), ex, ExceptionType.BusinessError);
                }

                if (!string.IsNullOrWhiteSpace(values[5]))
                    nroTarjeta = values[5].Trim().Replace("X", "");

                if (StringUtils.EqualsIgnoreCase(values[17].Trim(), "ON"))
                {
                    tipoCupon = TipoCuponCredito.CONTADO;
                }
            }
            else
            {
                // Rows matching neither prefix yield null, which ParseFile leaves out of the
                // result.
                return null;
            }


            // Field 18 is copied untrimmed as the authorization, and NroCupon is not set for
            // either layout.
            conciliacion = new CuponesConciliacion
            {
                Autorizacion = values[18],
                Cuotas = nroQuota,
                Fecha = fechaTx,
                MonedaCodigo = moneda,
                Monto = monto,
                NroTarjeta = nroTarjeta,
                TipoCupon = tipoCupon,
                TarjetaCodigo = TARJETA_COD,
                ArchivoImportacion = file.LimitMaxLength(MAX_NOMBRE_ARCHIVO, false)
            };

            return conciliacion;
        }
    }
}
