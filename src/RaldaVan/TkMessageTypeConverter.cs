using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace SharedControls.RaldaVan
{
    /// <summary>
    /// Base class for type conversions
    /// </summary>
    public class TkMessageTypeConverter : TypeConverter
    {

        /// <summary>
        /// Field does all the parsing and formatting. This class only adapts it to TypeConverter.
        /// </summary>
        public RaldaVanField Field { get; set; }

        public TkMessageTypeConverter(RaldaVanField field)
        {
            Field = field;
        }

        #region TypeConverter Overrides

        /// <summary>
        /// CanConvertFrom
        /// 
        /// Returns whether this converter can convert an object of the given type to the type of
        /// this converter, using the specified context.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="sourceType">Type to convert</param>
        /// <returns>true, if conversion is possible</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            else
            {
                return base.CanConvertFrom(context, sourceType);
            }
        }

        /// <summary>
        /// Converts the given 'value' to the type of this converter.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="culture">CultureInfo</param>
        /// <param name="value">Value</param>
        /// <returns>Converted value</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                object result = Field.ConvertFromString((string)value);
                // A null from the field means the text could not be parsed. A FormatException lets
                // the property grid reject the edit with this message.
                if (result == null)
                    throw new FormatException("'" + value + "' is not a valid " + RaldaVanMethods.GetPrettyTypeName(Field.Type));
                // This is a reference comparison. A field that hands back the same string instance
                // is treated as having failed to convert it.
                if (result == value)
                    throw new FormatException("Converted object equals original object");
                return result;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given 'value' from the value of this converter to
        /// to the specified destinationType.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="culture">CultureInfo</param>
        /// <param name="value">Value</param>
        /// <param name="destinationType">Destination type</param>
        /// <returns>Converted string</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Convert to a string through the field where possible
            if (destinationType == typeof(string))
            {
                string result = Field.ConvertToString(value);
                // When the field returns null, the base conversion is used instead.
                if (result != null)
                    return result;
            }

            // Just use the base type conversion
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// GetStandardValuesSupported
        /// 
        /// Returns whether this object supports a standard set of values that can 
        /// be picked from a list, using the specified context.
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns>true if GetStandardValues should be called to find a common set of values the object supports</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // The grid shows no drop-down list of preset values.
            return false;
        }

        /// <summary>
        /// IsValid
        /// 
        /// Returns whether the given value object is valid for this type and for 
        /// the specified context.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="value">Value</param>
        /// <returns>true if the specified value is valid for this object; otherwise, false</returns>
        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            // Only strings can be valid, and this parses the text the same way ConvertFrom would.
            // Any other type gives false.
            return (value is string) && Field.ConvertFromString((string)value) != null;
        }

        /// <summary>
        /// GetPropertiesSupported
        /// 
        /// Returns whether this object supports sub properties.
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns>true if GetProperties should be called to find the properties of this object; otherwise, false</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // This lets the grid expand the field into sub-properties when the field supports
            // them.
            return Field.SupportsSubProperties;
        }

        /// <summary>
        /// GetProperties
        /// 
        /// Returns the properties for this type.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="value">Value</param>
        /// <param name="attributes">Attributes</param>
        /// <returns>Properties</returns>
        public sealed override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // A null list means no sub-properties, and it is passed through as null. Otherwise the
            // items are copied into an array, because PropertyDescriptorCollection is built from
            // one.
            var properties = Field.GetSubProperties(value);
            if (properties == null)
                return null;
            return new PropertyDescriptorCollection(new System.Collections.Generic.List<PropertyDescriptor>(properties).ToArray());
        }
        #endregion
    }
}
