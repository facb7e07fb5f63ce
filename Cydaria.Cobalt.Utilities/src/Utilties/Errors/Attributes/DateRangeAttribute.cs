/*
 * Validation attribute that accepts null, or a DateTime or parseable string inside an inclusive
 * day range given as dd/MM/yyyy strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace Cydaria.Cobalt.Utilties.Errors.Attributes
{
    public class DateRangeAttribute : ValidationAttribute
    {
        private readonly DateTime _minDateTime;
        private readonly DateTime _maxDateTime;

        public DateRangeAttribute(string minDateTime, string maxDateTime)
        {
            _minDateTime = DateTime.ParseExact(minDateTime, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            _maxDateTime = DateTime.ParseExact(maxDateTime, "dd/MM/yyyy", CultureInfo.InvariantCulture);

            _minDateTime = _minDateTime.AddHours(0).AddMinutes(0).AddSeconds(0);
            // Extends the maximum to the last second of its day, so "01/01/2000" to "31/12/2000"
            // accepts 2000-01-01 00:00:00 through 2000-12-31 23:59:59.
            _maxDateTime = _maxDateTime.AddHours(23).AddMinutes(59).AddSeconds(59);
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            DateTime dateTimeValue;

            // Null passes, which leaves whether a value is required to other attributes.
            if (value == null)
            {
                return ValidationResult.Success;
            }

            if (value is DateTime)
            {
                dateTimeValue = (DateTime)value;
            }
            else if (!(value is string) || !DateTime.TryParse(value as string, out dateTimeValue))
            {
                // Non-string values, and strings that DateTime.TryParse rejects under the current
                // culture, produce the expected-value message with the display name.
                return new ValidationResult(string.Format(ErrorsStrings.DateTimeValueExpected, validationContext?.DisplayName));
            }

            if (dateTimeValue < _minDateTime || dateTimeValue > _maxDateTime)
            {
                // The out-of-range message includes both bounds.
                return new ValidationResult(string.Format(ErrorsStrings.DateTimeOutOfRange, _minDateTime, _maxDateTime));
            }

            return ValidationResult.Success;
        }
    }
}
