using System.Globalization;
using Microsoft.Maui.Controls;

namespace WelsaVan.Core.Converters;

/// <summary>
/// Shows a ten-digit number, or an eleven-digit one with a leading 1, as "(555) 010-0199"; any
/// other text is shown unchanged.
/// </summary>
public class PhoneNumberConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string number || !number.All(char.IsAsciiDigit))
            return value;
        if (number.Length == 11 && number[0] == '1')
            number = number[1..];
        if (number.Length != 10)
            return value;
        return $"({number[..3]}) {number[3..6]}-{number[6..]}";
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value;
}
