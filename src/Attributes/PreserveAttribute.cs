using System;

namespace Sellerix.Storage.Attributes
{
    /// <summary>
    /// Атрибут, указывающий, что элемент необходимо сохранить при обфускации.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    // Используется при обфускации
    internal class PreserveAttribute : Attribute
    {
    }
}
