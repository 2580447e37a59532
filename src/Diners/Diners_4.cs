/*
 * Reads every .csv file in the given folder and joins, in the order Directory.GetFiles lists them,
 * the coupons MasterCommons_4.ParseFile returns for each. The parse runs in MASTER mode, so only
 * MASTERCARD or MASTERCARD PREPAGA rows are kept, each tagged "MASTER".
 */
using System;
using System.Collections.Generic;
using MileLio.Commons.Interfaces;
using System.IO;
using MileLio.Commons.Utils;

namespace ConciliacionesTC
{
    public class Diners_4 : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "DINERS";

        public string Nombre
        {
            get { return "DINERS v4 [csv]"; }
        }

        public string CodigoTarjeta { get; set; }

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            // A blank path is rejected before the disk is touched; a failure in any file aborts
            // the whole call with no partial list.
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            List<ICuponConciliacion> conciliaciones = new List<ICuponConciliacion>();

            string[] files = Directory.GetFiles(filesDir, "*.csv");

            foreach (var file in files)
                conciliaciones.AddRange(MasterCommons_4.ParseFile(file, MasterType4.MASTER));

            return conciliaciones;
        }
    }
}
