/*
 * Converts a bool binding value to WPF Visibility for ReactiveUI: true hides the element but keeps
 * its layout space, and false shows it.
 */
using System;
using System.Windows;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>
    /// Скрывает элемент, когда значение истинно.
    /// </summary>
    public class TrueToHiddenConverter : IBindingTypeConverter
    {
        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            // Affinity 100 claims only the bool-to-Visibility pair; any other pair gets 0, so
            // ReactiveUI picks another converter.
            return fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = (bool)from ? Visibility.Hidden : Visibility.Visible;
            return true;
        }
    }
}
