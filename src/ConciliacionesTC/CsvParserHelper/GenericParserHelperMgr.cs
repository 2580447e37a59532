/*
 * Lazily creates one shared manager. On construction it reads two JSON files from relative paths
 * and deserializes a list of per-card parser configurations and a list of currency converters. A
 * lookup by card code picks a configuration and remembers it as the current one, which
 * GetActualFinancieraParserHelper returns afterwards. That value is null before any lookup and
 * after a lookup that finds nothing.
 */
using System.IO;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using ConciliacionesTC.CsvParserHelper.Converters;

namespace ConciliacionesTC.CsvParserHelper
{
    class GenericParserHelperMgr
    {
        const string  jsonConfigPath = "CsvParserHelper/Files/FinancieraParserHelperConfig.json";
        const string  jsonMonedaMilelioConvertersPath = "CsvParserHelper/Files/MonedaMilelioConverters.json";

        private static GenericParserHelperMgr instance;
        private List<FinancieraParserHelper> financieraParserHelpers;
        private FinancieraParserHelper actualFinancieraParserHelper;
        public List<MonedaMilelioConverter> MonedaMilelioConverters;

        private GenericParserHelperMgr()
        {
            LoadConfigurationFile();
            LoadMonedasMilelioConverters();
        }

        public static GenericParserHelperMgr GetInstance()
        {
            // Both files are read on the first call only. Later calls reuse the same instance and
            // the lists it loaded.
            if (instance == null) instance = new GenericParserHelperMgr();
            return instance;
        }

        private void LoadConfigurationFile()
        {
            // The relative path resolves against the process working directory. A missing file
            // makes File.ReadAllText throw, and the exception leaves GetInstance uncaught.
            string json = File.ReadAllText(jsonConfigPath);
            financieraParserHelpers = JsonConvert.DeserializeObject<List<FinancieraParserHelper>>(json);
        }

        private void LoadMonedasMilelioConverters()
        {
            string json = File.ReadAllText(jsonMonedaMilelioConvertersPath);
            MonedaMilelioConverters = JsonConvert.DeserializeObject<List<MonedaMilelioConverter>>(json);
        }

        public FinancieraParserHelper GetFinancieraParserHelperByCodigoTarjeta(string codigoTarjeta)
        {
            // Takes the first configuration whose CodigoTarjeta equals the code exactly
            // (case-sensitive). If there is no match, null is both returned and stored as the
            // current configuration.
            return actualFinancieraParserHelper = financieraParserHelpers.FirstOrDefault(x => x.CodigoTarjeta == codigoTarjeta);
        }

        public FinancieraParserHelper GetActualFinancieraParserHelper()
        {
            return actualFinancieraParserHelper;
        }
    }
}
