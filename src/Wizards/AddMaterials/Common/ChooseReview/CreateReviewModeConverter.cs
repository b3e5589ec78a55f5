/*
 * Binds radio buttons to an enum property. The converter parameter names the enum member a button
 * stands for; Convert reports whether the bound value equals it, and ConvertBack turns a checked
 * button into that member.
 */
using System;
using System.Windows.Data;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview
{
    /// <summary>
    /// Converter for Enum values from Radio buttons into bool values for IsChecked and another way around.
    /// </summary>
    public class CreateReviewModeConverter : IValueConverter
    {
        public object Convert( object value, Type targetType,
                               object parameter, System.Globalization.CultureInfo culture )
        {
            string filterParamter = parameter as string;
            if ( filterParamter == null )
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            // An undefined value, like a missing parameter, returns UnsetValue so the binding
            // applies nothing.
            if ( Enum.IsDefined( value.GetType(), value ) == false )
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            // For example, value CreateReviewMode.UseExisting with parameter "UseExisting" yields
            // true, and with "CreateNew" yields false.
            object parameterValue = Enum.Parse( value.GetType(), filterParamter );
            return parameterValue.Equals( value );
        }

        public object ConvertBack( object value, Type targetType,
                                   object parameter, System.Globalization.CultureInfo culture )
        {
            string filterParamter = parameter as string;
            bool isChecked = (bool) value;

            object result;
            // An unchecked button or a missing parameter yields the target enum's zero value,
            // parsed from "0". UnsetValue is returned only if that parse throws.
            if ( filterParamter == null || !isChecked )
            {
                try
                {
                    result = Enum.Parse( targetType, "0" );
                }
                catch ( Exception )
                {
                    result = System.Windows.DependencyProperty.UnsetValue;
                }
            }
            else
            {
                return Enum.Parse( targetType, filterParamter );
            }
            return result;
        }
    }
}
