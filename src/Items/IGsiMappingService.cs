using System;

namespace Sellerix.Storage.Items
{
    /// <summary>
    /// Сервис для получения типа GSI по типу GRSI.
    /// </summary>
    public interface IGsiMappingService
    {
        /// <summary>
        /// Возвращает тип GSI для указанного типа GRSI
        /// </summary>
        /// <param name="grsiType">Тип GRSI</param>
        /// <returns>Тип GSI, соответствующий указанному GRSI</returns>
        Type GetGsiType(Type grsiType);
    }
}
