/*
 * Reads CSV files from a directory using a per-card layout looked up by CodigoTarjeta, which must
 * be set before LeerConciliacion runs. The selected FinancieraParserHelper is stored in a field
 * and drives everything that follows: file encoding, the CSV reader setup, header positioning,
 * column mapping and row validation. Parsed coupons from each file are post-processed as a group
 * before being added to the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ConciliacionesTC.CsvParserHelper;
using ConciliacionesTC.CsvParserHelper.Helpers;
using ConciliacionesTC.CsvParserHelper.Processors;
using CsvHelper;
using MileLio.Commons.Interfaces;
using MileLio.Entities;

namespace ConciliacionesTC
{
    public class Generic : IConcileableTC, IExtension
    {
        public string Nombre {
            get
            {
                return "Generic";
            }
        }

        public string CodigoTarjeta { get; set; }

        private FinancieraParserHelper financieraParserHelper;

        public List<ICuponConciliacion> LeerConciliacion(string filesDir)
        {
            var res = new List<ICuponConciliacion>();

            // Obtener datos generales sobre la Financiera

            var filesPaths = FileProviderHelper.GetCsvFiles(filesDir);
            // The layout is chosen once per call and kept in the field that
            // ParseCuponesConciliacion reads. That method therefore depends on this assignment
            // running first.
            financieraParserHelper = GenericParserHelperMgr.GetInstance().GetFinancieraParserHelperByCodigoTarjeta(CodigoTarjeta);

            foreach (var file in filesPaths)
            {
                using (var streamReader = new StreamReader(file, Encoding.GetEncoding(financieraParserHelper.FileEncoding)))
                {
                    var csvReader = CsvCustomHelper.GetCsvReader(financieraParserHelper, streamReader);
                    var cuponesList = ParseCuponesConciliacion(csvReader, file);
                    res.AddRange(cuponesList);
                }
            }
            return res;
        }

        private List<CuponesConciliacion> ParseCuponesConciliacion(CsvReader csvReader, string filePath)
        {
            var cuponesConciliacionMap = new CuponesConciliacionMap(financieraParserHelper);
            
            // The column map built from the layout is registered before the header search. This is
            // what lets GetRecord below fill coupons from the layout's columns.
            csvReader.Context.RegisterClassMap(cuponesConciliacionMap);
            CsvCustomHelper.SearchAndPositionHeaders(financieraParserHelper, csvReader);

            var cuponesList = new List<CuponesConciliacion>();

            // One timestamp is taken per file. Every coupon from the same file shares this prefix
            // in ArchivoImportacion.
            var batchNow = DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss");

            while (csvReader.Read())
            {
                // Rows that the layout's validators reject are skipped rather than mapped.
                if (!ValidatorHelper.IsValidRow(csvReader, financieraParserHelper.CuponLineaValidators))
                    continue;

                var cuponConciliacion = csvReader.GetRecord<CuponesConciliacion>();

                cuponConciliacion.ArchivoImportacion = batchNow + " - " + filePath;
                cuponesList.Add(cuponConciliacion);
            }

            // Post-procesamiento
            PostProcessor.Execute(cuponesList);

            return cuponesList;
        }
    }
}
