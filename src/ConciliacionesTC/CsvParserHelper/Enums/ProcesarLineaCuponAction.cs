/*
 * Whether rows meeting a validator's condition are kept or dropped.
 */
namespace ConciliacionesTC.CsvParserHelper.Enums
{
    enum ProcesarLineaCuponAction
    {
        Procesar,
        NoProcesar
    }
}
