/*
 * Lets designers and property grids turn Margins objects into text and back, and into an
 * InstanceDescriptor for code generation. Text is parsed by splitting on the first character of
 * the culture's list separator and reading exactly four floats; output joins Left, Right, Top and
 * Bottom with that separator plus a space. For expandable editing, GetProperties fixes the order
 * of the sub-properties, and CreateInstance rebuilds a Margins object from a dictionary keyed by
 * the same four names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

internal sealed class PaddingConverter : ExpandableObjectConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        bool result;
        if (sourceType == typeof(string))
        {
            result = true;
        }
        else
        {
            result = base.CanConvertFrom(context, sourceType);
        }
        return result;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        bool result;
        if (destinationType == typeof(InstanceDescriptor))
        {
            result = true;
        }
        else
        {
            result = base.CanConvertTo(context, destinationType);
        }
        return result;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string text = string.Empty;
        string[] array = null;
        float[] array2 = null;
        TypeConverter converter = null;
        if (!(value is string))
        {
            // Non-string input goes to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
        text = ((string)value).Trim();
        if (text.Length == 0)
        {
            // Empty or whitespace-only text converts to null rather than throwing.
            return null;
        }
        if (culture == null)
        {
            culture = CultureInfo.CurrentCulture;
        }
        // With the en-US separator ',', "1, 2, 3, 4" splits into "1", " 2", " 3" and " 4".
        char c = culture.TextInfo.ListSeparator[0];
        char[] separator = new char[]
        {
            c
        };
        array = text.Split(separator);
        array2 = new float[array.Length];
        converter = TypeDescriptor.GetConverter(typeof(float));
        for (int i = 0; i < array2.Length; i++)
        {
            // Every piece is parsed before the count is checked, so a piece that isn't a number
            // throws from the float converter first.
            array2[i] = (float)converter.ConvertFromString(context, culture, array[i]);
        }
        // "1,2,3" parses into three values and ends here with an ArgumentException.
        if (array2.Length != 4)
        {
            throw new ArgumentException("InvalidArgument");
        }

        // Values reach the constructor in the order they appeared in the text.
        return new Margins(array2[0], array2[1], array2[2], array2[3]);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        object result;
        if (destinationType == null)
        {
            // Checked before anything else, so even non-Margins values throw on a null destination
            // type.
            throw new ArgumentNullException("destinationType");
        }
        if (value is Margins)
        {
            Margins margins = (Margins)value;
            if (destinationType == typeof(string))
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                string text = culture.TextInfo.ListSeparator + " ";
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(float));
                string[] array = new string[4];
                int num = 0;
                array[num++] = converter.ConvertToString(context, culture, margins.Left);
                array[num++] = converter.ConvertToString(context, culture, margins.Right);
                array[num++] = converter.ConvertToString(context, culture, margins.Top);
                array[num++] = converter.ConvertToString(context, culture, margins.Bottom);
                // With Left 1, Right 2, Top 3, Bottom 4 and the en-US culture this yields "1, 2,
                // 3, 4".
                result = string.Join(text, array);
            }
            else
            {
                ConstructorInfo constructor = null;
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // Looks for a public constructor taking four floats; if there is none,
                    // constructor stays null and the base converter handles the request.
                    constructor = typeof(Margins).GetConstructor(new Type[]
                    {
                        typeof(float),
                        typeof(float),
                        typeof(float),
                        typeof(float)
                    });
                }
                if (constructor != null)
                {
                    object[] arguments = new object[]
                    {
                        margins.Left,
                        margins.Right,
                        margins.Top,
                        margins.Bottom
                    };
                    result = new InstanceDescriptor(constructor, arguments);
                }
                else
                {
                    result = base.ConvertTo(context, culture, value, destinationType);
                }
            }
        }
        else
        {
            result = base.ConvertTo(context, culture, value, destinationType);
        }
        return result;
    }

    public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
    {
        // Each entry is cast straight to float, so a missing key or a non-float value throws; the
        // entries are passed positionally in Left, Top, Width, Height key order.
        return new Margins((float)propertyValues["RectangleConverterLeft"], (float)propertyValues["RectangleConverterTop"], (float)propertyValues["RectangleConverterWidth"], (float)propertyValues["RectangleConverterHeight"]);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        // Signals the property grid to rebuild the whole value through CreateInstance whenever one
        // sub-property is edited.
        return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(Margins), attributes);
        string[] array = new string[4];
        array[0] = "RectangleConverterLeft";
        array[1] = "RectangleConverterTop";
        array[2] = "RectangleConverterWidth";
        string[] array2;
        array2 = array;
        array2[3] = "RectangleConverterHeight";
        // Sort places the named descriptors first in the array's order and then lists any
        // remaining properties by name.
        return properties.Sort(array2);
    }
}
