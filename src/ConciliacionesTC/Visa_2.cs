/*
 * Reads every .csv file in a directory as comma-separated text with quoted fields, skipping the
 * first line as a header. Coupons are built only for rows whose account in field 19, with quotes
 * removed, is one of three debit or food-voucher values. Rows with 19 or fewer fields are dropped
 * before the filter. ParseCuponLine maps the rest by fixed column index, using helpers for the
 * card code, a date with a Spanish short month, and the payment channel. Any parse error in a
 * selected row propagates and stops the whole read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using CsvHelper;
using System.Globalization;
using MileLio.Entities;

namespace ConciliacionesTC
{
    public class Visa_2 : IConcileableTC, IExtension
    {
        #region IExtension

        public string Nombre
        {
            get { return "Visa v2 (.csv)"; }
        }

        public string CodigoTarjeta { get; set; }

        #endregion

        #region IConcileableTC

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();

            // Only files with the .csv extension are read.
            string[] files = Directory.GetFiles(filesDir, "*.csv");
            foreach (string file in files)
                cupones.AddRange(ParseFile(file));

            return cupones;
        }
        #endregion
        #region Private Methods
        private List<ICuponConciliacion> ParseFile(string file)
        {
            // Compared exactly after quotes are removed. These are also the values ParseCardCode
            // turns into card codes.
            string[] goodAccounts = new[] { "DEBITO / ELECTRON", "DEBITO - CONTADO" , "ALIMENTACION" };
            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();
           
            List<string[]> arrayResult = new List<string[]>();
            using (StreamReader reader = new StreamReader(file))
            {
                string headerLine = reader.ReadLine();

                // An empty file yields no coupons.
                if (headerLine == null) return cupones;

                string line = string.Empty;

                while ((line = reader.ReadLine()) != null)
                {
                    string[] arrayValues;
                    // Splits only on commas followed by an even number of quote characters, which
                    // means commas outside quoted text. For example, a,"1,234.50",b splits into
                    // three fields. The quotes stay in each field, so later code removes them
                    // field by field.
                    Regex separador = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
                    arrayValues = separador.Split(line);
                    if (arrayValues.Length > 19)
                        arrayResult.Add(arrayValues);
                }
            }

            foreach(var cuponLine in arrayResult)
            {
                string tarjeta = cuponLine[19];
                tarjeta = tarjeta.Replace("\"", "");
                if (goodAccounts.Contains(tarjeta))
                {
                    CuponesConciliacion cupon = ParseCuponLine(cuponLine);
                    // The source file path is stored, capped at 4000 characters.
                    cupon.ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000, false);
                    cupones.Add(cupon);
                }
            }
            return cupones;
        }

        private CuponesConciliacion ParseCuponLine(string[] cuponLine)
        {
            try
            {
                // Field 35 equal to 858 gives UYU. Anything else gives USD.
                string monedaCodigo= cuponLine[35] == "858" ? "UYU" : "USD";
                string monto = cuponLine[31];
                // Commas are removed as thousands separators and quotes are stripped before an
                // invariant-culture parse, so "1,234.50" in quotes becomes 1234.50.
                decimal val = decimal.Parse(monto.Replace(",", string.Empty).Replace("\"", ""), CultureInfo.InvariantCulture);
                string date = ParseDate(cuponLine[29]);
                // Quotes and commas are removed from the coupon number, so "001,234" in quotes
                // becomes 001234.
                string cupon = cuponLine[7].Replace("\"", "");
                cupon = cupon.Replace(",", "");
                CuponesConciliacion cuponConciliacion = new CuponesConciliacion
                {
                    Autorizacion = cuponLine[24],
                    Cuotas = int.Parse(cuponLine[27]),
                    NroCupon = cupon,
                    Fecha = DateTimeUtil.ParseDayMonthYear(date),
                    Monto = val,
                    TarjetaBin = cuponLine[36].Replace("\"",""),
                    NroTarjeta = cuponLine[37].Replace("\"", ""),
                    TarjetaCodigo = ParseCardCode(cuponLine[19].Replace("\"", "")),
                    MonedaCodigo = monedaCodigo,
                    TipoCupon = ParsePaymentType(cuponLine[26].Replace("\"", ""))
                };
                return cuponConciliacion;
            }
            catch(Exception)
            {
                // With a debugger attached, execution pauses at the failing row. The exception is
                // then rethrown with its original stack either way.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                throw;
            }
        }


        


        /// <summary>
        /// Both debit account values map to VISA_EL and ALIMENTACION maps to EDENRED. Any other
        /// account gives an empty string.
        /// </summary>
        private string ParseCardCode(string cuenta)
        {
            if(cuenta == "DEBITO / ELECTRON" || cuenta == "DEBITO - CONTADO")
            {
                return "VISA_EL";
            }
            else if (cuenta == "ALIMENTACION")
            {
                return "EDENRED";
            }
            else
            {
                return "";
            }
        }

       

        /// <summary>
        /// Keeps the text before '@', strips quotes and splits on spaces: part 0 is a Spanish month
        /// abbreviation, part 1 the day with its comma removed, and part 2 the year. For example,
        /// "Ene 22, 2024 @ 00:05:42" gives "22/01/2024". An unknown month gives IndexOf -1, so the
        /// month becomes "00". A value with no '@' makes Substring throw.
        /// </summary>
        private string ParseDate(string date)
        {
            //Mon, 22 Jan @ 00:05:42 (CLT)
            string[] CultureMonths = new[] { "Ene", "Feb", "Mar", "Abr", "May", "Jun", "Jul", "Ago", "Set", "Oct", "Nov", "Dic" };
            //ESPAÑOL
            string substringDate = date.Substring(0, date.IndexOf("@"));
            substringDate = substringDate.Replace("\"", "");
            string[] dateParts = substringDate.Split(' ');
            int monthNumber = Array.IndexOf(CultureMonths, dateParts[0])+1;
            string month = monthNumber.ToString();
            if(monthNumber<10)
            {
                month = "0" + month;
            }
            string day = dateParts[1].Replace(",", "");
            string year = dateParts[2];

           

            return day + "/" + month + "/" + year;
        }

        /// <summary>
        /// Matching is exact after quotes are removed. The two online channel values give Online,
        /// "POS OFFLINE" gives Offline, and anything else gives Desconocido.
        /// </summary>
        private TipoCuponCredito ParsePaymentType(String type)
        {
            type = type.Replace("\"", "");
            if (type == "POS ONLINE" || type == "PORTAL de PAGOS VbV")
            {
                return TipoCuponCredito.Online;
            }
            else if (type == "POS OFFLINE")
            {
                return TipoCuponCredito.Offline;
            }
            else
            {
                return TipoCuponCredito.Desconocido;
            }
        }
        #endregion
    }
}
