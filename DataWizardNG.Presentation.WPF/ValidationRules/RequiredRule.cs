/*
 * A WPF binding validation rule that fails with the message "Required." when the value is null or
 * its string form is empty. Whitespace-only text counts as provided.
 */
using System.Globalization;
using System.Windows.Controls;

namespace DataWizardNG.Presentation.WPF.ValidationRules
{
    public class RequiredRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            bool valueProvided = ((value != null) && (value.ToString() != string.Empty));

            if (valueProvided)
            {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Required.");
        }
    }
}
