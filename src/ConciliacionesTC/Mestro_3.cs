/*
 * Supplies the MAESTRO v3 reader. Every file in the given directory, with no extension filter, is
 * passed to MasterCommons.ParseFile with MasterType.MAESTRO. The coupons from all files are joined
 * in the order Directory.GetFiles returns the files. A blank directory path throws
 * ArgumentNullException before any file is read.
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
    public class Mestro_3 : IConcileableTC, IExtension
    {
        private const string TARJETA_COD = "MAESTRO";

        public string Nombre
        {
            get { return "MAESTRO v3"; }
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

            var filesPaths = Directory.GetFiles(filesDir);
            foreach (var file in filesPaths)
                res.AddRange(MasterCommons.ParseFile(file, MasterType.MAESTRO));
            return res;
        }
    }
}
