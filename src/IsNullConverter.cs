/*
 * Converts any bound WPF value to a boolean saying whether it is null, flipped when Inverted is
 * set; binding back is refused.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VxSnmpConfiguration
{
    public class IsNullConverter : IValueConverter
    {
        private bool _inverted;

        public bool Inverted
        {
            get { return _inverted; }
            set { _inverted = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With Inverted true, a non-null value yields true; otherwise a null value yields
            // true.
            return this.Inverted ? value != null : value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Nullness cannot be turned back into the original value.
            throw new InvalidOperationException("IsNullConverter can only be used OneWay.");
        }
    }
}
