/*
 * Lists the .csv files directly inside a folder, without subfolders. A null, empty or blank path
 * throws ArgumentNullException with parameter name filesDir.
 */
using MileLio.Commons.Utils;
using System;
using System.IO;

namespace ConciliacionesTC.CsvParserHelper.Helpers
{
    static class FileProviderHelper
    {
        public static string[] GetCsvFiles(string filesDir)
        {
            if (StringUtils.IsNullOrWhiteSpace(filesDir))
                throw new ArgumentNullException("filesDir");

            return Directory.GetFiles(filesDir, "*.csv");
        }
    }
}
