/*
 * Reads every .csv file in the given folder and joins the coupons MasterCommons_4.ParseFile
 * returns for each. The parse runs in LIDER mode, so only rows whose card column reads RED LIDER
 * or LIDER are kept, each tagged "LIDER".
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace ConciliacionesTC
{
    public class Lider_4 : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "LIDER";

        public string Nombre
        {
            get { return "LIDER v4 [csv]"; }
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
                conciliaciones.AddRange(MasterCommons_4.ParseFile(file, MasterType4.LIDER));

            return conciliaciones;
        }
    }
}
