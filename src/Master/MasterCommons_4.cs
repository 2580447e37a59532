/*
 * Turns one semicolon-separated settlement export into reconciliation coupons for the single card
 * family chosen by MasterType4. ParseFile reads the whole file first, dropping the header line and
 * any row with an empty value in its first three fields. It then walks the kept rows and builds a
 * CuponesConciliacion only for "Ventas" rows whose card column matches the requested family. Each
 * card reader in the folder calls it once per .csv file with a fixed MasterType4. Any failure is
 * rethrown as a plain Exception naming the file and the number of kept rows reached.
 */
using MileLio.Commons;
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
    public static class MasterCommons_4
    {
        /// <summary>
        /// A currency value equal to this code or to PESOS maps to it; every other value, blank
        /// included, maps to DOLARES_COD.
        /// </summary>
        private const string PESOS_COD = "UYU";
        private const string DOLARES_COD = "USD";
        /// <summary>
        /// Character limit passed to LimitMaxLength for the file path stored on each coupon.
        /// </summary>
        private const int MAX_NOMBRE_ARCHIVO = 4000;

        /// <summary>
        /// MASTER v4
        /// </summary>
        public static List<ICuponConciliacion> ParseFile(string file, MasterType4 masterType4)
             {
                // Counts kept rows only, so the header and filtered rows do not advance it. An
                // error on the fifth kept row reports "linea: 5" whatever its physical position,
                // and the count is 0 if the read phase fails.
                int contLine = 0;

                try
                {
                    List<ICuponConciliacion> transaciones = new List<ICuponConciliacion>();
                    List<string[]> lines = new List<string[]>();
                    using (StreamReader sr = new StreamReader(file))
                    {
                        // The first line is discarded as a header; an empty or header-only file
                        // gives an empty list.
                        string line = sr.ReadLine();
                        if (line == null)
                            return transaciones;

                        while ((line = sr.ReadLine()) != null)
                        {
                            string[] items = line.Split(';');
                            // A row with any of its first three fields exactly empty is dropped
                            // before processing.
                            if (items[0] != "" && items[1] != "" && items[2] != "")
                                lines.Add(items);
                        }
                    }

                    foreach (var strings in lines)
                    {
                        contLine++;

                        // Column 8 must be Ventas for a row to become a coupon; other rows are
                        // ignored without error.
                        if (strings[8].EqualsIgnoreCaseTrimmed("Ventas"))
                        {
                            TipoCuponCredito tipoCupon = TipoCuponCredito.CONTADO;

                            CuponesConciliacion conciliacion = new CuponesConciliacion();
                            // Column 7 is the card name. The requested family lists which names it
                            // accepts and the code it stamps; for example, SODEXO mode accepts
                            // "SODEXO" and "SODEXO ROU LIDER" and tags both "SODEXO".
                            if (masterType4 == MasterType4.MAESTRO)
                            {
                                if (strings[7].EqualsIgnoreCaseTrimmed("MAESTRO"))
                                    conciliacion.TarjetaCodigo = "MAESTRO";
                                else
                                {
                                    continue; //quitamos las de Master o Master prepaga
                                }
                            }
                            else if (masterType4 == MasterType4.MASTER)
                            {
                                if (strings[7].EqualsIgnoreCaseTrimmed("MASTERCARD") || strings[7].EqualsIgnoreCaseTrimmed("MASTERCARD PREPAGA"))
                                    conciliacion.TarjetaCodigo = "MASTER";
                                else
                                {
                                    continue; //quitamos las de Maestro
                                }
                            }
                            else if (masterType4 == MasterType4.LIDER)
                            {
                                if (strings[7].EqualsIgnoreCaseTrimmed("RED LIDER") || strings[7].EqualsIgnoreCaseTrimmed("LIDER"))
                                    conciliacion.TarjetaCodigo = "LIDER";
                                else
                                {
                                    continue;
                                }
                            }
                            else if (masterType4 == MasterType4.SODEXO)
                            {
                                if (strings[7].EqualsIgnoreCaseTrimmed("SODEXO") || strings[7].EqualsIgnoreCaseTrimmed("SODEXO ROU LIDER"))
                                    conciliacion.TarjetaCodigo = "SODEXO";
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Only a MasterType4 value outside the four declared members lands
                                // here, and then no row is kept.
                                continue;
                            }

                            conciliacion.Autorizacion = "";

                            try
                            {
                                // Zero instalments become 1, so "0" gives 1 and "6" gives 6.
                                // Non-numeric text raises a BusinessException quoting column 18,
                                // the one-based form of index 17.
                                conciliacion.Cuotas = int.Parse(strings[17]) == 0 ? 1 : int.Parse(strings[17]);
                            }
                            catch (Exception ex)
                            {
                                throw new BusinessException(string.Format("No se pudo obtener el valor de las Cuotas. Columna {0} , Valor {1}", 18, strings[17]), ex, ExceptionType.BusinessError);
                            }

                            // Column 16 is copied as the coupon number without validation.
                            conciliacion.NroCupon = strings[16];

                            try
                            {
                                DateTime fechaTransaccion;
                                // Column 4 is the transaction date. "d/M/yyyy" accepts "12/3/2022"
                                // as 12 March 2022; other shapes fall back to
                                // DateTimeUtil.ParseDayMonthYear, and a failure there is reported
                                // as column 5.
                                if (!DateTime.TryParseExact(strings[4], "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaTransaccion))
                                {
                                    conciliacion.Fecha = DateTimeUtil.ParseDayMonthYear(strings[4]);
                                }
                                else
                                {
                                    conciliacion.Fecha = fechaTransaccion;
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Columna {0} , Valor {1}", 5, strings[4]), ex, ExceptionType.BusinessError);
                            }

                            try
                            {
                                DateTime fechaTransaccion;
                                // Column 3 feeds the payment date by the same two-step parse and
                                // is reported as column 4 on failure.
                                if (!DateTime.TryParseExact(strings[3], "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out fechaTransaccion))
                                {
                                    conciliacion.FechaPago = DateTimeUtil.ParseDayMonthYear(strings[3]);
                                }
                                else
                                {
                                    conciliacion.FechaPago = fechaTransaccion;
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new BusinessException(string.Format("No se pudo obtener el valor de la Fecha. Columna {0} , Valor {1}", 4, strings[3]), ex, ExceptionType.BusinessError);
                            }

                            // Column 6 decides the currency: UYU or PESOS give UYU, and anything
                            // else gives USD.
                            if (strings[6].EqualsIgnoreCaseTrimmed(PESOS_COD) || strings[6].EqualsIgnoreCaseTrimmed("PESOS"))
                                conciliacion.MonedaCodigo = PESOS_COD;
                            else
                                conciliacion.MonedaCodigo = DOLARES_COD;

                            try
                            {
                                // decimal.Parse here follows the thread's current culture, so the
                                // separators in column 20 must match it.
                                conciliacion.Monto = decimal.Parse(strings[20]);
                            }
                            catch (Exception ex)
                            {
                                throw new BusinessException(string.Format("No se pudo obtener el valor del MONTO. Columna {0} , Valor {1}", 21, strings[20]), ex, ExceptionType.BusinessError);
                            }

                            conciliacion.NroTarjeta = strings[19];
                            // Asterisk masking is removed, so "XXXX****4321" keeps "XXXX4321". A
                            // card that reduces to "0000" is skipped without error.
                            conciliacion.NroTarjeta = conciliacion.NroTarjeta.Replace("*", "");
                            if (conciliacion.NroTarjeta.EqualsIgnoreCase("0000"))
                            {
                                continue;
                            }

                            // Every coupon from this parser is CONTADO, and its authorization is
                            // empty.
                            conciliacion.TipoCupon = tipoCupon;
                            conciliacion.ArchivoImportacion = file.LimitMaxLength(MAX_NOMBRE_ARCHIVO, false);
                            transaciones.Add(conciliacion);
                        }
                    }

                    return transaciones;
                }
                catch (Exception ex)
                {
                    // The rethrown Exception carries only the original message text, not the
                    // original exception object.
                    throw new Exception(StringUtils.FormatString("Error al procesar el archivo {0}, linea: {1}.\n{2}", file, contLine, ex.Message));
                }
            }
    }

    /// <summary>
    /// Card family selector passed by each reader; each member has its own accepted column-7 names
    /// and TarjetaCodigo.
    /// </summary>
    public enum MasterType4
    {
        MASTER,
        MAESTRO,
        LIDER,
        SODEXO
    }
}
