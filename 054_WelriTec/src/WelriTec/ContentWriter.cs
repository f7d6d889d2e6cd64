using System;
using System.Text;
using System.IO;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;


using WelriTec;

using WelriTec.Formatting;

using WelriTec.Collections;








namespace WelriTec
{
    internal class ContentWriter : BaseWriter
	{
 #region Fields

		  private readonly bool useAlternateBooleanFormat;
		  private int nestingLevel;

 #endregion 
        #region Constructor
        public ContentWriter(System.IO.Stream stream, System.Text.Encoding encoding, bool closeOutput, bool useAlternateBooleanFormat)
            : base(stream, encoding, closeOutput)
        {
			this.useAlternateBooleanFormat = useAlternateBooleanFormat;
        }
        public ContentWriter(MarkupWriter writer, bool closeOutput, bool useAlternateBooleanFormat)
            : base(writer, closeOutput)
        {
			this.useAlternateBooleanFormat = useAlternateBooleanFormat;
        }
 #endregion 
        #region Methods
        /// <summary>
        /// write value checking null value and setting bool value for default
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        internal void WriteValue(string name, object value)
		{
			if (value == null)
				return;

			if (value is bool)
			{
				this.WriteBoolFlag(name, (bool)value);
			}
			else if (value is Color)
			{
				this.WriteColor(name, (Color)value);
			}
			else if (value is int)
			{
				this.WriteInt(name, (int)value);
			}
			else if (value is string)
			{
				this.WriteNonEmptyString(name, (string)value);
			}
			else
			{
				this.WriteNonEmptyString(name, value.ToString()); 
			}
		}
 #endregion 
        #region ConvertToTwips
        internal object ScaleToInt(object value, float factor)
		{
			if (value == null)
				return null;
			return Convert.ToInt32((float)value * factor);
		}
 #endregion 
        #region write values
        /// <summary>
        /// write an element with a value checking empty value
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        internal void WriteNonEmptyString(string name, string value)
		{
			if (StringHelper.nns(value))
			{
				this.jha(name);
				this.jhf(GetPrefix(name) + BookmarkStart.b("", 18), value);
				this.jhb();
			}
		}
		/// <summary>
		/// write an element with a value checking null value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteOptionalString(string name, string value)
		{
			if (value != null)
			{
				this.jha(name);
				this.jhf(GetPrefix(name) + BookmarkStart.b("", 3), value);
				this.jhb();
			}
		}
		/// <summary>
		/// write an element with a non empty value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteRequiredString(string name, string value)
		{
			if (!StringHelper.nns(value))
				throw new System.InvalidOperationException(BookmarkStart.b("", 17));
			this.WriteNonEmptyString(name, value);
		}

		/// <summary>
		/// write an element with a color value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteColor(string name, Color value)
		{
			this.WriteNonEmptyString(name, HtmlColorCodec.ColorToHex(value));
		}

		/// <summary>
		/// write an element with an integer value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteInt(string name, int value)
		{
			this.WriteNonEmptyString(name, ValueConverter2.FormatIntegerDefault(value));
		}
		/// <summary>
		/// write an element with a binary value checking null or empty value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteBytes(string name, byte[] value)
		{
			if (value == null || value.Length <= 0) return;
			this.WriteNonEmptyString(name, HtmlColorCodec.ToDelimitedHex(value));
		}
		/// <summary>
		/// write an element with an integer value greater than zero
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WritePositiveInt(string name, int value)
		{
			if (value <= 0) return;
			this.WriteNonEmptyString(name, ValueConverter2.FormatIntegerDefault(value));
		}

		/// <summary>
		/// write a boolean value 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal virtual void WriteBoolFlag(string name, bool value)
		{
			if (value)
			{
				this.jhg(name);
			}
			else
			{
				this.WriteNonEmptyString(name, BookmarkStart.b("", 18));
			}
		}

		/// <summary>
		/// write a boolean value for only true
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteTrueFlag(string name, bool value)
		{
			if (value)
			{
				this.jhg(name);
			}
		}
		/// <summary>
		/// write a value with a non default value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		internal void WriteIntIfDifferent(string name, int value, int defaultValue)
		{
			if (value != defaultValue)
			{
				this.WriteInt(name, value);
			}
		}

		/// <summary>
		/// write an element with checking null conditions
		/// </summary>
		/// <param name="name"></param>
		/// <param name="pairs"></param>
		internal void WriteProperties(string name, params object[] pairs)
		{
			if (WritePairs(name, pairs))
			{
				this.jhb();
			}
		}
		internal bool WritePairs(string name, params object[] pairs)
		{
			object pairValue = null;
			int index;
			int count = pairs.Length / 2;
			bool hasValue = false;
			for (index = 0; index < count; index++)
			{
				pairValue = pairs[index * 2 + 1];
				if (pairValue == null)
					continue;
				if (pairValue is string && (string)pairValue == "")
					continue;
				hasValue = true;
				break;
			}
			if (hasValue)
			{
				this.jha(name);
				for (index = 0; index < count; index++)
				{
					string key = (string)pairs[index * 2];
					object value = pairs[index * 2 + 1];
					this.WriteAnyValue(key, value);
				}
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// write a attribute with value acconting to given conditions
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		internal void WriteIfDifferent(string name, object value, object defaultValue)
		{
			if ((value != null) && !value.Equals(defaultValue))
			{
				this.WriteTypedValue(name, value);
			}
		}
		/// <summary>
		/// converts a objct to suitable string value and writes that attribtue
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteTypedValue(string name, object value)
		{
			if (value is bool)
			{
				this.WriteStringValue(name, ((bool)value) ? BookmarkStart.b("", 16) : BookmarkStart.b("", 16));
			}
			else if (value is Color)
			{
				this.WriteStringValue(name, ColorParser.FormatColor((Color)value));
			}
			else
			{
				this.WriteAnyValue(name, value);
			}
		}
		/// <summary>
		/// writes a boolean attribute when it differs from the default value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		internal void WriteBoolIfDifferent(string name, bool value, bool defaultValue)
		{
			if (value != defaultValue)
			{
				this.jhf(name, value ? BookmarkStart.b("", 5) : BookmarkStart.b("", 5));
			}
		}
		/// <summary>
		/// writes attribute depending upon the value given
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteAnyValue(string name, object value)
		{
			if (value == null)
				return;
			if (value is string)
			{
				this.WriteStringValue(name, (string)value);
			}
			else if (value is int)
			{
				this.WriteIntValue(name, (int)value);
			}
			else if (value is Int16)
			{
				this.WriteIntValue(name, (Int16)value);
			}
			else if (value is float)
			{
				this.WriteStringValue(name, value.ToString());
			}
			else if (value is double)
			{
				this.WriteDoubleValue(name, (double)value);
			}
			else if (value is bool)
			{
				this.WriteBoolValue(name, (bool)value);
			}
			else if (value is Color)
			{
				this.WriteStringValue(name, HtmlColorCodec.ColorToHex((Color)value));
			}
			else if (value is System.DateTime)
			{
				this.WriteStringValue(name, ValueConverter2.FormatDateLong((System.DateTime)value));
			}
			else
			{
				this.WriteStringValue(name, value.ToString());
			}
		}
		/// <summary>
		/// writes the value, or the default value when the value is null
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		internal void WriteIfNotNull(string name, object value, object defaultValue)
		{
			if (value == null)
			{
				value = defaultValue;
			}
			this.WriteAnyValue(name, value);
		}
		/// <summary>
		/// write a attribute for a non empty value
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteStringValue(string name, string value)
		{
			if (!StringHelper.nns(value))
				return;
			this.jhf(name, value);
		}

		internal void WriteStringIfChanged(string name, string value, string defaultValue)
		{
			if ((value != defaultValue))
			{
				this.WriteStringValue(name, value);
			}
		}
		/// <summary>
		/// write a color attribute
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteColorValue(string name, Color value)
		{
			this.jhf(name, HtmlColorCodec.ColorToHex(value));
		}
		/// <summary>
		/// write an integer attribute
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteIntValue(string name, int value)
		{
			this.jhf(name, ValueConverter2.FormatIntegerDefault(value));
		}
		/// <summary>
		/// write a binary attribute
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteBytesValue(string name, byte[] value)
		{
			this.jhf(name, HtmlColorCodec.ToDelimitedHex(value));
		}
		/// <summary>
		/// write a decimal attribute
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal void WriteDoubleValue(string name, double value)
		{
			this.jhf(name, ValueConverter2.FormatDoubleWidthFour(value));
		}

		/// <summary>
		/// write a boolean attribute
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal virtual void WriteBoolValue(string name, bool value)
		{
			if (useAlternateBooleanFormat)
				this.jhf(name, value ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12));
			else
				this.jhf(name, value ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12));
		}
		/// <summary>
		/// write a boolean attribute for a true value only
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		internal virtual void WriteFlagValue(string name, bool value)
		{
			if (value)
			{
				if (useAlternateBooleanFormat)
					this.jhf(name, BookmarkStart.b("", 8));
				else
					this.jhf(name, BookmarkStart.b("", 8));
			}
		}

		/// <summary>
		/// returns the boxed value when it is true, otherwise null
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected static object BoxIfTrue(bool value)
		{
			if (value)
				return value;
			return null;
		}
		/// <summary>
		/// returns the prefix of the attribute
		/// </summary>
		/// <param name="attrKey"></param>
		/// <returns></returns>
		internal static string GetPrefix(string attrKey)
		{
			int separatorIndex = attrKey.IndexOf(':');
			if (separatorIndex > 0)
			{
				return attrKey.Substring(0, separatorIndex + 1);
			}
			return "";
		}
		internal void WriteBorders(string name, bool isCell, params object[] borders)
		{
			Border border;
			int index;
			int count = borders.Length / 2;
			bool hasBorder = false;
			for (index = 0; index < count; index++)
			{
				border = (Border)borders[index * 2 + 1];
				if (border != null && border.IsDefault == false)
				{
					hasBorder = true;
					break;
				}
			}

			if (hasBorder == false)
				return;

			this.jha(name);

			for (index = 0; index < count; index++)
			{
				this.WriteBorder((string)borders[index * 2], (Border)borders[index * 2 + 1], isCell);
			}

			this.jhb();
		}

		internal void WriteBorder(string name, Border border, bool isCell)
		{
			if (border == null)
				return;

			if (border.IsChanged == false && border.BorderType == BorderStyle.None)
				return;

			if (border.BorderType == BorderStyle.Cleared)
			{
				this.WriteProperties(name,
					BookmarkStart.b("", 17),
					BookmarkStart.b("", 17));
				return;
			}

			this.WriteBorderCore(name, border, isCell);
		}
		protected virtual void WriteBorderCore(string name, Border border, bool isCell)
		{

		}

		internal virtual void WriteNode(ShadingInfo shading)
		{
		}

        internal void WriteStringWithPrefix(string name, string value)
        {
            if (StringHelper.nns(value))
                this.WriteFormattedPair(name, value, BookmarkStart.b("", 12));
        }
        protected void WriteFormattedPair(string name, string first, string second)
        {
            this.WriteProperties(name,
              BookmarkStart.b("", 7), first,
                BookmarkStart.b("", 7), second);
        }
		internal void WriteStrings(string name, string first, string second, string third, string fourth)
		{
			if (!StringHelper.nns(first) && !StringHelper.nns(second) && !StringHelper.nns(third) && !StringHelper.nns(fourth))
				return;
			this.jha(name);
			this.WriteStringWithPrefix(BookmarkStart.b("", 18), first);
			this.WriteStringWithPrefix(BookmarkStart.b("", 18), second);
			this.WriteStringWithPrefix(BookmarkStart.b("", 18), third);
			this.WriteStringWithPrefix(BookmarkStart.b("", 18), fourth);
			this.jhb();
		}
		internal void WriteFormattedList(string name, string first, string second)
		{
			this.WriteStringValue(name, string.Format(BookmarkStart.b("", 9), first, second).TrimEnd(new char[] { ',' }));
		}
		internal void WriteFormattedTriple(string name, string first, string second, string third)
		{
			this.WriteStringValue(name, string.Format(BookmarkStart.b("", 19), first, second, third) .TrimEnd(new char[] { ',' }));
		}

		internal void WriteMeasure(string name, PreferredWidth width)
		{
			if (width == null)
				return;

			int widthValue = (int)width.GetWidthValue();
			switch (width.ResolvedWidthType)
			{
				case WidthUnit2.Auto:
					widthValue = 0;
				
					break;
				case WidthUnit2.Percentage:
					widthValue = (int)(width.GetWidthValue() * 50f);
				
					break;
				case WidthUnit2.Point:
					widthValue = (int)(width.GetWidthValue() * 20f);
				
					break;
			}
		    this.WriteFormattedPair(name, ValueConverter2.FormatIntegerDefault(widthValue), EmptyMarker.WidthTypeName((WelriTec.WidthType)width.ResolvedWidthType));
		}

		internal void WriteMeasureValue(string name, PreferredWidth width)
		{
			if (width == null)
				return;

			int widthValue = (int)width.GetWidthValue();
		    switch (width.ResolvedWidthType)
		    {
		        case WidthUnit2.Auto:
		            widthValue = 0;

		            break;
		        case WidthUnit2.Percentage:
		            widthValue = (int)(width.GetWidthValue() * 50f);

		            break;
		        case WidthUnit2.Point:
		            widthValue = (int)width.GetWidthValue();

		            break;
		    }
		    this.WriteFormattedPair(name, ValueConverter2.FormatIntegerDefault(widthValue), EmptyMarker.WidthTypeName((WelriTec.WidthType)width.ResolvedWidthType));
		}


		internal virtual void WriteUnsupportedField(FormatRevision2 revision, string name, int value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 0));
		}

		internal virtual void ApplyIntSetting(CloneableWrapper setting, int value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 2));
		}


		internal virtual void ApplyFlagSetting(CloneableWrapper setting, string name, bool value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 15));
		}
		internal virtual void Reset()
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 18));
		}


		internal virtual void ApplyBoolSetting(RevisionKind kind, bool value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 11));
		}

		internal virtual void ApplyNumberSetting(CountTarget target, int value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 10));
		}
		internal virtual void UpdateIntSetting(CloneableWrapper setting, int value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 15));
		}

		internal virtual void UpdateFlagSetting(CloneableWrapper setting, string name, bool value)
		{
			throw new System.NotImplementedException(BookmarkStart.b("", 13));
		}
  		internal virtual bool IsEmptyContent()
		{
			return false;
		}


		internal void BeginNesting()
		{
			this.nestingLevel++;
		}

		internal void EndNesting()
		{
			this.nestingLevel--;
		}
		internal bool IsNested()
		{
			return this.nestingLevel > 0;
		}
        #endregion 
    }
}
