/*
 * Whether a validator's column must equal or differ from its value.
 */
namespace ConciliacionesTC.CsvParserHelper.Enums
{
    enum ProcesarLineaCuponCondition
    {
        Igual,
        Distinto
    }
}
