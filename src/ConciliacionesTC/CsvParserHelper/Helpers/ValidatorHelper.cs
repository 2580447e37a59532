using ConciliacionesTC.CsvParserHelper.Enums;
using CsvHelper;
using MileLio.Commons.Utils;
using System.Collections.Generic;

namespace ConciliacionesTC.CsvParserHelper.Helpers
{
    static class ValidatorHelper
    {
        /// <summary>
        /// La fila es valida si cumple todos los validadores: la condicion sobre el valor de la columna decide si se aplica la accion.
        /// </summary>
        public static bool IsValidRow(CsvReader csvReader, List<CuponLineaValidator> validators)
        {
            // With no validators configured, every row is processed.
            if (validators == null)
                return true;

            foreach (var validator in validators)
            {
                var igual = StringUtils.EqualsIgnoreCaseTrimmed(StringUtils.TrimOrEmpty(csvReader.GetField(validator.ColumnName)), validator.ColumnValue);
                var cumple = validator.Condition == ProcesarLineaCuponCondition.Igual ? igual : !igual;
                // Example: Igual with NoProcesar rejects a row whose value matches and keeps one
                // whose value differs. Every validator must agree.
                if (cumple != (validator.Action == ProcesarLineaCuponAction.Procesar))
                    return false;
            }
            return true;
        }
    }
}
