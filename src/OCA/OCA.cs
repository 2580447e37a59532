/*
 * Reads fixed-width OCA statement lines from every file in a folder, whatever its extension, into
 * coupons stamped "OCA". LeerConciliacion loops the files, and ParseFile slices each line by
 * character position. A line is kept only if it is at least 88 characters long and its first 10
 * characters parse as a dd/MM/yyyy date in es-UY, so headers and totals drop out without error. An
 * unparseable amount throws a BusinessException that stops the whole folder read.
 */
using MileLio.Commons;
using MileLio.Commons.Exceptions;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using System.Globalization;
using System.IO;
using MileLio.Entities;
using System;
using System.Collections.Generic;

namespace ConciliacionesTC
{
    public class OCA : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "OCA";
        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";
        private const int MAX_NOMBRE_ARCHIVO = 4000;

        public string Nombre
        {
            // The display name is the card code itself, "OCA".
            get { return TARJETA_COD; }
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
            CultureInfo culture = new CultureInfo("es-UY");
            List<ICuponConciliacion> conciliaciones = new List<ICuponConciliacion>();

            string[] lines = File.ReadAllLines(file);

            foreach (var line in lines)
            {
                // control de linea
                if (line.Length < 88)
                {
                    continue;
                }

                string fecha = line.Substring(0, 10);

                DateTime fechaTx;
                if (DateTime.TryParseExact(fecha, "dd/MM/yyyy", culture, DateTimeStyles.None, out fechaTx))
                {
                    string lote = line.Substring(10, 7).Trim(); // del 11 al 17
                    string nroTxStr = line.Substring(17, 7).Trim(); // del 18 al 24
                    string nroAutorizacionStr = line.Substring(24, 7).Trim(); // del 25 al 31
                    string autorizacionTef = line.Substring(31, 9).Trim(); // del 32 al 40
                    // Masking X characters are removed after trimming, leaving the visible card
                    // digits.
                    string tarjeta = line.Substring(40, 19).Trim().Replace("X", ""); // del 41 al 59
                    // Whitespace is removed from both amount fields, so an all-blank field becomes
                    // empty and is treated as absent below.
                    string monto = StringUtils.RemoveAllWhiteSpace(line.Substring(59, 13)); // del 60 al 72
                    string montoDolares = StringUtils.RemoveAllWhiteSpace(line.Substring(72, 13)); // del 73 al 85
                    string movimiento = line.Substring(85, 3).Trim(); // del 86 al 88

                    // Every OCA line is recorded as a single instalment.
                    int nroQuota = 1;

                    Decimal montoVal;
                    montoVal = 0;
                    string moneda = "";
                    // The dollar field is read first and the peso field second, so when both are
                    // filled the peso amount and UYU win. When both are blank, Monto stays 0 and
                    // MonedaCodigo stays empty.
                    if (!StringUtils.IsNullOrWhiteSpace(montoDolares))
                    {
                        // es-UY uses a comma as its decimal separator, and NumberStyles.Number
                        // allows group dots, so "1.234,50" reads as 1234.50.
                        if (!Decimal.TryParse(montoDolares, NumberStyles.Number, culture, out montoVal))
                            throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Valor {0}", montoDolares), ExceptionType.BusinessError);
                        moneda = DOLARES_COD;
                    }

                    if (!StringUtils.IsNullOrWhiteSpace(monto))
                    {
                        if (!Decimal.TryParse(monto, NumberStyles.Number, culture, out montoVal))
                            throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Valor {0}", monto), ExceptionType.BusinessError);
                        moneda = PESOS_COD;
                    }

                    // Movement codes other than the four listed keep this DEBITO default.
                    TipoCuponCredito tipoCupon = TipoCuponCredito.DEBITO;
                    switch (movimiento)
                    {
                        case "ON": tipoCupon = TipoCuponCredito.CONTADO; break;
                        case "OF": tipoCupon = TipoCuponCredito.CREDITO; break;
                        case "MN": tipoCupon = TipoCuponCredito.DEBITO; break;
                        case "SR": tipoCupon = TipoCuponCredito.CREDITO; break;
                    }

                    // The coupon number comes from characters 18 to 24, and the authorization from
                    // the TEF field.
                    conciliaciones.Add(new CuponesConciliacion
                    {
                        Autorizacion = autorizacionTef,
                        Cuotas = nroQuota,
                        NroCupon = nroTxStr,
                        Fecha = fechaTx,
                        MonedaCodigo = moneda,
                        Monto = montoVal,
                        NroTarjeta = tarjeta,
                        TipoCupon = tipoCupon,
                        TarjetaCodigo = TARJETA_COD,
                        ArchivoImportacion = file.LimitMaxLength(MAX_NOMBRE_ARCHIVO, false)
                    });
                }
            }

            return conciliaciones;
        }
    }
}
