using System.Collections.Generic;

namespace Sellerix.Storage.Items.Grids
{
    /// <summary>
    /// Динамический <see cref="Sellerix.Storage.Interfaces.Items.Grids.IGridStorageItem"/>.
    /// Если при запросе инстанса пришли неизвестные ключи, то их необходимо сохранить.
    /// </summary>
    public interface IDynamicGSI
    {
        /// <summary>
        /// Сохраняет внутренние ключи, если их ещё нет.
        /// </summary>
        /// <param name="values">Внутренние ключи.</param>
        void SetDynamicInnerKeys(IEnumerable<object?> values);

        /// <summary>
        /// Проверяет изменились ли внутренние ключи с последнего сохранения.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        bool IsChangedDynamicInnerKeys(IEnumerable<object?> values);
    }
}
