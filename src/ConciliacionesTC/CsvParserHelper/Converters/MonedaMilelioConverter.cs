namespace ConciliacionesTC.CsvParserHelper.Converters
{
    /// <summary>
    /// Una moneda tal como la escriben los archivos y el codigo de moneda de MileLio que representa.
    /// </summary>
    class MonedaMilelioConverter
    {
        /// <summary>
        /// The text as the file writes it, compared ignoring case.
        /// </summary>
        public string Moneda { get; set; }
        public string MonedaCodigo { get; set; }
    }
}
