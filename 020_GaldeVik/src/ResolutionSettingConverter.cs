/*
 * Converts ResolutionSize values to and from text and supports designer editing and code
 * serialization. ConvertFrom parses "width, height, type" using the culture's list separator.
 * ConvertTo joins the three parts back into text or builds an InstanceDescriptor that points at
 * the (float, float, ResolutionType) constructor. CreateInstance rebuilds a value from edited
 * sub-properties, and GetProperties returns those sub-properties in a fixed order. The nested
 * ResolutionTypeConverter offers every ResolutionType except Graphics as a standard value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using GaldeVik;
using GaldeVik.WebUI;


internal sealed class ResolutionSettingConverter : ExpandableObjectConverter
{
  #region private inner classes
  internal sealed class ResolutionTypeConverter : EnumConverter
  {
    public ResolutionTypeConverter()
      : base(typeof(ResolutionType))
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext A_0)
    {
      // The filtered list is built once and cached in Values, so later calls return the same
      // collection.
      if (Values == null)
      {
        // The base call fills Values with every enum member; the copy below then removes Graphics
        // from it.
        base.GetStandardValues(A_0);
        ArrayList arrayList = new ArrayList(Values);
        arrayList.Remove(ResolutionType.Graphics);
        Values = new StandardValuesCollection(arrayList);
      }
      return Values;
    }
  }

  #endregion

  #region override methods

  public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
  {
    if (sourceType == typeof(string))
    {
      return true;
    }
    return base.CanConvertFrom(context, sourceType);
  }

  public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
  {
    if (destinationType == typeof(InstanceDescriptor))
    {
      return true;
    }
    return base.CanConvertTo(context, destinationType);
  }

  public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
  {
    object result;
    if (value is string)
    {
      string text = ((string)value).Trim();
      // Blank or whitespace-only text yields 96 by 96 with UseDpi.
      if (text.Length == 0)
      {
        return new ResolutionSize(96f, 96f, ResolutionType.UseDpi);
      }
      if (culture == null)
      {
        culture = CultureInfo.CurrentCulture;
      }
      try
      {
        // Only the first character of the culture's list separator is used to split the text.
        char c = culture.TextInfo.ListSeparator[0];
        string[] array = text.Split(new char[]
        {
          c
        });
        float[] array2 = new float[2];
        ResolutionType a_ = ResolutionType.UseDpi;
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(float));
        // Exactly two numbers are read and any parts after the third are ignored; fewer than two
        // parts throws inside the try.
        for (int i = 0; i < 2; i++)
        {
          array2[i] = (float)converter.ConvertFromString(context, culture, array[i]);
        }
        if (array.Length >= 3)
        {
          // The optional third part is trimmed and matched case-insensitively; when it is absent
          // the type stays UseDpi.
          a_ = (ResolutionType)Enum.Parse(typeof(ResolutionType), array[2].Trim(), true);
        }
        result = new ResolutionSize(array2[0], array2[1], a_);
      }
      catch (Exception)
      {
        // On any parse failure the base converter handles the string, which for a plain string
        // throws NotSupportedException.
        result = base.ConvertFrom(context, culture, value);
      }
    }
    else
    {
      result = base.ConvertFrom(context, culture, value);
    }
    return result;
  }

  public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
  {
    object result;
    if (destinationType == null)
    {
      throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("lnko", 19));
    }
    if (destinationType == typeof(string) && value is ResolutionSize)
    {
      if (culture == null)
      {
        culture = CultureInfo.CurrentCulture;
      }
      // The joiner is the list separator followed by a second fixed piece of text.
      string text = culture.TextInfo.ListSeparator + BarCodeHtmlHelper.DecodeString("", 19);
      TypeConverter converter = TypeDescriptor.GetConverter(typeof(float));
      string[] array
        = new string[3];
      int j = 0;

      ResolutionSize value2 = (ResolutionSize)value;
      array[j++] = converter.ConvertToString(context, culture, value2.Width);
      array[j++] = converter.ConvertToString(context, culture, value2.Height);
      // The type is written by enum name, so the text round-trips through the Enum.Parse in
      // ConvertFrom.
      array[j++] = Enum.GetName(typeof(ResolutionType), value2.Resolution);
      return string.Join(text, array);
    }
    else
    {
      if (destinationType == typeof(InstanceDescriptor) && value is ResolutionSize)
      {
        ResolutionSize size = (ResolutionSize)value;
        try
        {
          // If the constructor cannot be found or reflection throws, control falls through to the
          // base conversion below.
          ConstructorInfo constructor
            = typeof(ResolutionSize).GetConstructor(new Type[] { typeof(float),typeof(float),typeof(ResolutionType) });
          if (constructor != null)
          {
            return new InstanceDescriptor(constructor, new object[]
              {
                size.Width, size.Height, size.Resolution
              });
          }
        }
        catch (Exception)
        {
        }
      }
    }
    // Every other value and destination type goes to the base converter.
    result = base.ConvertTo(context, culture, value, destinationType);
    return result;
  }

  public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
  {
    // The two size values must already be boxed floats or the casts throw; the third value is
    // converted through ToString and parsed case-insensitively, so either an enum or its name
    // works.
    return new ResolutionSize((float)propertyValues[BarCodeHtmlHelper.DecodeString("wmQmUZSE]PSgUn", 6)], (float)propertyValues[BarCodeHtmlHelper.DecodeString("", 6)], (ResolutionType)Enum.Parse(typeof(ResolutionType), propertyValues[BarCodeHtmlHelper.DecodeString("", 6)].ToString().Trim(), true));
  }

  public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
  {
    return true;
  }

  public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext A_0, object A_1, Attribute[] A_2)
  {
    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(ResolutionSize), A_2);
    // PropertyDescriptorCollection.Sort puts the named properties first, in this order, and sorts
    // any others alphabetically after them.
    return properties.Sort(new string[]
      {
        BarCodeHtmlHelper.DecodeString("wnQwX^U", 16), BarCodeHtmlHelper.DecodeString("", 16), BarCodeHtmlHelper.DecodeString("", 16)
      });
  }

  public override bool GetPropertiesSupported(ITypeDescriptorContext A_0)
  {
    return true;
  }

  #endregion
}
