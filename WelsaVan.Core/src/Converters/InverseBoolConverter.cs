using System.Globalization;
using Microsoft.Maui.Controls;

namespace WelsaVan.Core.Converters;

/// <summary>
/// Turns true into false and false into true, for showing one of two views.
/// </summary>
public class InverseBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}
