/*
 * Reads every file in a directory as semicolon-separated text and turns qualifying lines into
 * conciliation coupons for the OCA v3 layout. LeerConciliacion collects the file paths. ParseFile
 * keeps lines marked by their first two fields, and GetCupon reads fixed field positions for
 * currency, amount, date, masked card, installments, card name and type, and authorization. A bad
 * amount, date or card name throws a BusinessException with the 1-based line number, which ends
 * the whole read.
 */
using CsvHelper;
using CsvHelper.Configuration;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting;

namespace ConciliacionesTC
{
    public class OCA_3 : IConcileableTC, IExtension
    {
        
        /// <summary>
        /// Serves both as the card name matched in field 21 and as the code returned for it.
        /// </summary>
        private const string TARJETA_COD = "OCA";

        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";
        #region IExtension

        public string Nombre
        {
            get { return "OCA v3 (.csv)"; }
        }



        public string CodigoTarjeta { get; set; }

        #endregion

        #region IConcileableTC

        /// <summary>
        /// A null or whitespace directory throws. Every file in the directory is parsed, whatever
        /// its extension, and the coupons are appended in file order.
        /// </summary>
        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();

            string[] files = Directory.GetFiles(filesDir);
            foreach (string file in files)
                cupones.AddRange(ParseFile(file));

            return cupones;
        }

        private List<ICuponConciliacion> ParseFile(string file)
        {
            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();
            string[] lines = File.ReadAllLines(file);
            // This 1-based counter is incremented before the filter, so error messages match the
            // physical line in the file even when earlier lines were skipped.
            int linea = 0;

            foreach (string line in lines)
            {
                linea++;
                string[] arrayValues = line.Split(';');
                // A line is kept only when it has at least two fields and either field 1 starts
                // with "PLAN" or field 0 starts with "CUPON", compared after trimming and
                // uppercasing. For example, "CUPON;x;..." passes, while "abc;PL;..." is skipped.
                if (arrayValues.Length<2  ||  (!((arrayValues[1].Trim().ToUpper().StartsWith("PLAN"))||(arrayValues[0].Trim().ToUpper().StartsWith("CUPON") )))
                    )
                {
                    continue;
                }
                CuponesConciliacion cupon = GetCupon(file, arrayValues, linea);
                if (cupon != null)
                    cupones.Add(cupon);
            }

            return cupones;
        }

        private CuponesConciliacion GetCupon(string file, string[] values, int linea)
        {
            string monedaCodigo = string.Empty;
            string monto = string.Empty;
            int cuotas = 0;
            DateTime fecha = new DateTime();
            decimal? montoVal = null;
            string nroTarjeta = string.Empty;
            // The decimal separator is read from the es-UY culture, so the period-to-comma fix-up
            // below only runs when that culture uses a comma.
            CultureInfo cultureInfo = new CultureInfo("es-UY");
            var nfi = cultureInfo.NumberFormat;
            var decimalSeparator = nfi.NumberDecimalSeparator;
            // This check is case-sensitive. A line starting with "grupo" returns null, and
            // ParseFile drops it.
            if (values[0].StartsWith("grupo"))
                return null;

            // Currency field 6 equal to "858" or "0858" gives UYU. Any other value, including
            // empty, gives USD.
            if (StringUtils.EqualsIgnoreCase(values[6].Trim(), "858") || StringUtils.EqualsIgnoreCase(values[6].Trim(), "0858"))
                monedaCodigo = PESOS_COD;
            else
                monedaCodigo = DOLARES_COD;

          

            try
            {
                monto = values[7];
                // An amount with periods and no comma is treated as using a period decimal:
                // "1234.50" becomes "1234,50" and parses as 1234.50. An amount that already
                // contains a comma, such as "1.234,50", is left as is for the culture to parse.
                if (decimalSeparator.Equals(",") && monto.Contains(".") && !monto.Contains(","))
                    monto = monto.Replace('.', ',');
                montoVal = decimal.Parse(monto, cultureInfo);
            }
            catch (Exception ex)
            {
                throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Linea {0}, Valor {1}", linea, values[7]), ex, ExceptionType.BlockNotify);
            }

           

            // Field 17 equal to "ON" (ignoring case) marks the coupon Online. Any other value
            // leaves it Offline.
            TipoCuponCredito tpCupon = TipoCuponCredito.Offline;
            if (StringUtils.EqualsIgnoreCase(values[17].Trim(), "ON"))
            {
                tpCupon = TipoCuponCredito.Online;
            }
            DateTime fechaParseada;
            // The four exact-format attempts run in sequence, and each success overwrites fecha.
            // With "05/03/2024", all four succeed and give 5 March 2024. With "5/3/2024", only
            // "d/M/yyyy" succeeds.
            bool res = DateTime.TryParseExact(values[4], "dd/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaParseada);
            if (res)
            {
                fecha = fechaParseada;
            }
            bool res2 = DateTime.TryParseExact(values[4], "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaParseada);
            if (res2)
            {
                fecha = fechaParseada;
            }
            bool res3 = DateTime.TryParseExact(values[4], "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaParseada);
            if (res3)
            {
                fecha = fechaParseada;
            }
            bool res4 = DateTime.TryParseExact(values[4], "dd/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaParseada);
            if (res4)
            {
                fecha = fechaParseada;
            }
            // Throws only when every attempt failed. In that case fecha still holds the default
            // DateTime.
            if (!res && !res2 && !res3 && !res4)
            {
                throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Linea {0}, Valor {1} - Formato esperado yyyyMMdd", linea, values[4]), ExceptionType.BlockNotify);
            }
            // Strips uppercase X masking from the card field, so "XXXXXXXXXXXX1234" becomes
            // "1234". A blank field leaves the number empty.
            if (!string.IsNullOrWhiteSpace(values[5])) nroTarjeta = values[5].Trim().Replace("X","");

            string cuotaStr = values[2].Trim();
            // Non-numeric or empty text leaves cuotas at 0, which the next check turns into 1.
            int.TryParse(cuotaStr,out cuotas);
            if (cuotas == 0)
            {//por las dudas
                cuotas = 1;
            }

            // Fields 21 and 22 carry the card name and card type. An empty result from
            // ParseCardCode means the name was not recognized and the line is rejected below.
            string tarjeta = ParseCardCode(values[21],values[22]);



            
            if (StringUtils.IsNullOrEmpty(tarjeta))
            {
                throw new BusinessException(string.Format("No se reconoce el nombre de tarjeta. Linea {0}, Valor {1} - Formato esperado (MASTER, VISA, OCA)", linea, values[21]), ExceptionType.BlockNotify);
            }

            // Authorization comes from field 18. NroCupon is not assigned here. The file path is
            // capped at 4000 characters.
            CuponesConciliacion cupon = new CuponesConciliacion
            {
                Autorizacion = values[18],
                Cuotas = cuotas,
                Fecha = fecha,
                MonedaCodigo = monedaCodigo,
                Monto = montoVal,
                NroTarjeta = nroTarjeta,
               
                TipoCupon = tpCupon,
                TarjetaCodigo = tarjeta,
                ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000, false)
            };

            return cupon;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. "VISA" with a type starting "DEBITO" gives
        /// VISA_EL, "VISA" with any other type gives VISA, "OCA" gives OCA and "MASTER" gives
        /// MASTER. Anything else returns an empty string.
        /// </summary>
        private string ParseCardCode(string cardname, string cardtype)//VISA-CORRIENTE-MONABCA-DOLARES - MASTER-CORRIENTES-MONABCA-DOLARES - OCA
        {
            if (cardname.Equals("VISA"))
            {
                return cardtype.StartsWith("DEBITO") ? "VISA_EL" : "VISA";
            }
            else if (cardname.Equals(TARJETA_COD))//de momento solo para OCA
            {                
                return TARJETA_COD;
            }
            else if(cardname.Equals("MASTER"))
            {
                return "MASTER";
            }
            return "";
        }
        #endregion




    }
}
