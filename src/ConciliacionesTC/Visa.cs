/*
 * Reads fixed-width Visa settlement text files and turns their lines into coupons. Visa and
 * VisaElectron differ only in the VisaType they pass to the shared VisaCommons.ParseFile. A line
 * is taken only if its date at offset 14 parses as yyyyMMdd and its plan code belongs to the set
 * for the requested type. The line length, under 220 or not, picks one of two column layouts. The
 * two plan-code sets do not overlap, so no line becomes a coupon for both types, and lines whose
 * code is in neither set are dropped by both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using CsvHelper;
using MileLio.Entities;

namespace ConciliacionesTC
{
    public class Visa : IConcileableTC, IExtension
    {
        /// <summary>
        /// Used both as the display name and as the TarjetaCodigo given to coupons that are not
        /// Visa Electron.
        /// </summary>
        private const string TARJETA_COD = "VISA";
        #region IExtension

        public string Nombre
        {
            get { return TARJETA_COD; }
        }

        

        public string CodigoTarjeta { get; set; }

        #endregion

        #region IConcileableTC

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();

            // Every file in the directory is parsed, whatever its extension, and coupons are
            // appended in file order.
            string[] files = Directory.GetFiles(filesDir);
            foreach (string file in files)
                cupones.AddRange(VisaCommons.ParseFile(file, VisaType.VISA));

            return cupones;
        }

        #endregion
    }

    public class VisaElectron : IConcileableTC, IExtension
    {
        /// <summary>
        /// Internal so that VisaCommons can stamp Electron coupons with this code.
        /// </summary>
        internal const string TARJETA_COD = "VISA_EL";
        #region IExtension

        public string Nombre
        {
            get { return "VISA ELECTRON"; }
        }



        public string CodigoTarjeta { get; set; }

        #endregion

        #region IConcileableTC

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();

            string[] files = Directory.GetFiles(filesDir);
            foreach (string file in files)
                cupones.AddRange(VisaCommons.ParseFile(file, VisaType.VISA_ELECTRON));

            return cupones;
        }

        #endregion
    }

    public static class VisaCommons
    {
        #region Constants

        private const string TARJETA_COD = "VISA";

        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";
        #endregion

        #region Methods

        public static List<ICuponConciliacion> ParseFile(string file, VisaType visaType)
        {
            List<ICuponConciliacion> cupones = new List<ICuponConciliacion>();
            // Lines are passed on with their 0-based index. Error messages add 1 to report the
            // row.
            string[] lines = File.ReadAllLines(file);
            
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                if (line.Length < 30)
                {//ciertas lineas pueden ser muy cortas para procesar
                    //comunmente vacias
                    continue;
                }

                CuponesConciliacion cupon = GetCupon(file, line, i, visaType);
                if (cupon != null)
                    cupones.Add(cupon);
            }

            return cupones;
        }

        /// <summary>
        /// Plan codes accepted as Visa Electron. A line whose code is outside the set for the
        /// requested type yields no coupon.
        /// </summary>
        private static List<int> VisaElectronCodes = new List<int>{
                300 , 200, 201, 701, 207
            };
        /// <summary>
        /// Plan codes accepted as Visa. The first digit of codes 102 to 112 is followed by the
        /// installment count.
        /// </summary>
        private static List<int> VisaCodes = new List<int>{
                 1, 700, 102,  103, 104, 105, 106, 107, 108, 109, 110, 111, 112
            };
        /// <summary>
        /// Codes 1, 700, 300 and 200 mean a single installment. Any other code drops its first
        /// character and parses the rest: "105" gives 5, "112" gives 12 and "207" gives 7.
        /// Non-numeric text throws FormatException, which the caller wraps with the row number.
        /// </summary>
        private static int GetCuotas(string codCuotas)
        {
            int planCode = int.Parse(codCuotas);
            if(planCode == 1 ||
                planCode == 700 ||planCode == 300 ||
                planCode == 200)
                return 1;
            return int.Parse(codCuotas.Substring(1));
        }

        private static CuponesConciliacion GetCupon(string file, string line, int lineIndex, VisaType visaType)
        {
            CultureInfo cultureInfo = new CultureInfo("es-UY");
            // The transaction date occupies offsets 14 to 21. If it does not parse, the method
            // returns null, so header and trailer lines are skipped without an error.
            string date = line.Substring(14, 8);
            DateTime dateVal ;
            int planCode = 0;
            if (DateTime.TryParseExact(date, "yyyyMMdd", cultureInfo, DateTimeStyles.None, out dateVal))
            {
                string sucursal = string.Empty;
                string nroTarjeta = string.Empty;
                sucursal = line.Substring(7, 3).Trim();
                string fechaLiquidacionStr = line.Substring(32, 8);
                string monedaCodigo = string.Empty;
                string monto = string.Empty;
                string cuotas = string.Empty;
                string autorizacion = string.Empty;
                string nroCupon = string.Empty;
                string oportunidadDev = string.Empty;
                string ultimosDigitos = string.Empty;
                DateTime fechaLiquidacion;
                try
                {
                    // A liquidation date at offset 32 that is not yyyyMMdd throws with the 1-based
                    // row, which ends parsing of the file. The process date below follows the same
                    // rule.
                    fechaLiquidacion = DateTime.ParseExact(fechaLiquidacionStr, "yyyyMMdd", cultureInfo, DateTimeStyles.None);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("No se pudo obtener el valor del Fecha Liquidación. Fila {0}", lineIndex + 1), ex);
                }

                string fechaProcesoStr = line.Substring(46, 8);
                DateTime fechaProceso;
                try
                {
                    fechaProceso = DateTime.ParseExact(fechaProcesoStr, "yyyyMMdd", cultureInfo, DateTimeStyles.None);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("No se pudo obtener el valor del Fecha de Proceso . Fila {0}", lineIndex + 1), ex);
                }

                string sistemaOrigen = line.Substring(68, 6).Trim();//NCAPI
                // The record number at offset 76 becomes the coupon's NroCupon.
                string nroRegistro = line.Substring(76, 9).Trim();
                monedaCodigo = line.Substring(93, 3).Trim();
                monto = line.Substring(97, 16).Trim();
                decimal montoVal = 0;
                try
                {
                    // The amount at offset 97 is parsed with the invariant culture, so a period is
                    // the decimal mark, as in "1250.75".
                    montoVal = decimal.Parse(monto, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("No se pudo obtener el valor del MONTO. Fila {0}", lineIndex + 1), ex);
                }

                // Lines of 220 or more characters use a wider layout. The card field grows from 16
                // to 19 characters, every later field shifts right by 3, and the authorization
                // widens from 11 to 25 characters.
                if (line.Length < 220)
                {
                    // If the plan code is not numeric, TryParse leaves planCode at 0. That value
                    // is in neither set, so the line is rejected.
                    int.TryParse(line.Substring(138, 3).Trim(), out planCode);

                    if(visaType == VisaType.VISA && !VisaCodes.Contains(planCode))
                        return null;
                    if (visaType == VisaType.VISA_ELECTRON && !VisaElectronCodes.Contains(planCode))
                        return null;

                    nroTarjeta = line.Substring(114, 16).Trim();
                    // The last four digits are read from the end of the card field, at offsets 126
                    // to 129.
                    ultimosDigitos = line.Substring(126, 4).Trim();
                    cuotas = line.Substring(138, 3).Trim();
                    
                    oportunidadDev = line.Substring(142, 1).Trim();
                    nroCupon = line.Substring(144, 6).Trim();
                    autorizacion = line.Substring(151, 11).Trim();
                }
                else
                {
                    int.TryParse(line.Substring(141, 3).Trim(), out planCode);

                    if (visaType == VisaType.VISA && !VisaCodes.Contains(planCode))
                        return null;
                    if (visaType == VisaType.VISA_ELECTRON && !VisaElectronCodes.Contains(planCode))
                        return null;

                    nroTarjeta = line.Substring(114, 19).Trim();
                    ultimosDigitos = line.Substring(129, 4).Trim();
                    cuotas = line.Substring(141, 3).Trim();
                    oportunidadDev = line.Substring(145, 1).Trim();
                    nroCupon = line.Substring(147, 6).Trim();
                    autorizacion = line.Substring(154, 25).Trim();
                }

                int cuotasVal = 0;
                try
                {
                    // The same plan-code text that selected the line is converted to an
                    // installment count here.
                    cuotasVal = GetCuotas(cuotas);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("No se pudo obtener el valor de las Cuotas. Fila {0}", lineIndex + 1), ex);
                }



                bool isDevolucion = StringUtils.EqualsIgnoreCase(oportunidadDev, "S");

                // Fields are cross-mapped. The six-character field read as nroCupon fills
                // Autorizacion, the record number fills NroCupon, and only the last four card
                // digits fill NroTarjeta. Currency 858 gives UYU, and any other code gives USD.
                CuponesConciliacion cupon = new CuponesConciliacion
                {
                    Autorizacion = nroCupon,
                    Cuotas = cuotasVal,
                    NroCupon = nroRegistro,
                    Fecha = dateVal,  
                    MonedaCodigo = StringUtils.EqualsIgnoreCase(monedaCodigo, "858") ? PESOS_COD : DOLARES_COD,
                    Monto = montoVal,
                    NroTarjeta = ultimosDigitos,
                    TarjetaCodigo = visaType == VisaType.VISA_ELECTRON ? VisaElectron.TARJETA_COD : TARJETA_COD,
                    ArchivoImportacion = StringUtils.LimitMaxLength(file, 4000, false),
                    Sucursal = sucursal
                };

                return cupon;
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// Chooses both the plan-code set a line must match and the card code stamped on the coupon.
    /// </summary>
    public enum VisaType
    {
        VISA,
        VISA_ELECTRON
    }
}
