/*
 * Binds decimal form values so that either a comma or a dot is accepted as the decimal mark,
 * whichever one the server culture uses, and records parse failures in ModelState instead of
 * throwing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ser.Extensions
{
    public class DecimalModelBinder : DefaultModelBinder
    {

        public override object BindModel(ControllerContext controllerContext,
                                         ModelBindingContext bindingContext)
        {
            object actualValue = null;
            string modelName = bindingContext.ModelName;
            ValueProviderResult valueResult = bindingContext.ValueProvider.GetValue(modelName);
            // A field that is not posted at all binds to null, as with the default binder.
            if (valueResult == null)
            {
                return null;
            }
            string attemptedValue = valueResult.AttemptedValue;
            // Only comma and dot are handled: under a comma culture the other mark is a dot, and
            // under any other culture it is a comma.
            var currentCultureDecimalSeparator = System.Globalization.NumberFormatInfo.
                CurrentInfo.NumberDecimalSeparator;
            string otherCultureDecimalSeparator =
                (currentCultureDecimalSeparator == ",") ? "." : ",";
            // The other mark is swapped in, at every occurrence, only when the current mark is
            // absent; under a comma culture "12.5" becomes "12,5" and parses to 12.5, while
            // "1.234,5" already has a comma and is left unchanged.
            if (attemptedValue.IndexOf(currentCultureDecimalSeparator) == -1
                && attemptedValue.IndexOf(otherCultureDecimalSeparator) != -1)
            {
                attemptedValue = attemptedValue.Replace(otherCultureDecimalSeparator,
                    currentCultureDecimalSeparator);
            }
            try
            {
                // Blank input gives null only for a nullable target; for a plain decimal it
                // reaches Parse and is recorded as a format error.
                if (bindingContext.ModelMetadata.IsNullableValueType
                    && string.IsNullOrWhiteSpace(attemptedValue))
                {
                    return null;
                }
                actualValue = decimal.Parse(attemptedValue, NumberStyles.Any);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                bindingContext.ModelState.SetModelValue(modelName, valueResult);
                bindingContext.ModelState.AddModelError(modelName, e);
            }
            // On a format or overflow error null is returned and the error is left in ModelState.
            return actualValue;
        }
    }

}
