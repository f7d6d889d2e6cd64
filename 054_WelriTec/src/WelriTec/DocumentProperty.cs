namespace WelriTec
{
	/// <summary>
	/// A named document property and its value (a custom property, or a built-in one by its name).
	/// </summary>
	public class DocumentProperty
	{
		private readonly string m_name;

		private object m_value;

		public DocumentProperty(string name, object value)
		{
			m_name = name;
			m_value = value;
		}

		public string Name
		{
			get { return m_name; }
		}

		public object Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		/// <summary>
		/// A custom property with the variant type it is stored under (the RTF reader, the property-set reader).
		/// </summary>
		internal DocumentProperty(string name, object value, Spire.CompoundFile.Doc.PropertyType type)
			: this(name, value)
		{
			PropertyType = type;
		}

		/// <summary>
		/// A built-in property of the summary or document summary information, by its id.
		/// </summary>
		internal DocumentProperty(Spire.CompoundFile.Doc.BuiltInProperty id, object value)
			: this(null, value)
		{
			PropertyId = id;
		}

		/// <summary>
		/// A property read from a property-set entry: a named (custom) one by its name, an unnamed (built-in) one by its
		/// id, of the summary information when <paramref name="isSummary" /> is set, else of the document summary information.
		/// </summary>
		internal DocumentProperty(IVariantValue value, bool isSummary)
			: this(value.Name(), value.Value())
		{
			PropertyType = (Spire.CompoundFile.Doc.PropertyType)value.VarType();
			if (m_name == null)
			{
				PropertyId = (Spire.CompoundFile.Doc.BuiltInProperty)(isSummary ? value.Id() : value.Id() + 998);
				if (PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.EditTime && m_value is System.DateTime)
				{
					m_value = System.TimeSpan.FromTicks(((System.DateTime)m_value).Ticks);
				}
			}
		}

		/// <summary>
		/// The id of a built-in property; 0 for a custom one.
		/// </summary>
		internal Spire.CompoundFile.Doc.BuiltInProperty PropertyId { get; private set; }

		/// <summary>
		/// The name the property is stored under in its property set (a custom property's name; null for a built-in one).
		/// </summary>
		internal string InternalName
		{
			get { return m_name; }
		}

		/// <summary>
		/// Gives a property-set entry this property's id, value and variant type: a built-in property keeps its own
		/// PIDSI/PIDDSI id, a custom one takes <paramref name="id" />.
		/// </summary>
		internal void FillValue(IVariantValue value, int id)
		{
			int propertyId = (int)PropertyId;
			if (propertyId == 0 || m_name != null)
			{
				propertyId = id;
			}
			else if (propertyId >= (int)Spire.CompoundFile.Doc.BuiltInProperty.Category)
			{
				propertyId -= 998;
			}
			Spire.CompoundFile.Doc.PropertyType type = PropertyType;
			if (type == Spire.CompoundFile.Doc.PropertyType.Empty)
			{
				type = m_value is System.TimeSpan ? Spire.CompoundFile.Doc.PropertyType.DateTime : GetCorrespondTypeByValue(m_value);
			}
			value.SetId(propertyId);
			value.SetValue(m_value);
			value.SetVarType((System.Runtime.InteropServices.VarEnum)type);
		}

		/// <summary>
		/// The variant type the value is written as; Empty when it was not given.
		/// </summary>
		internal Spire.CompoundFile.Doc.PropertyType PropertyType { get; set; }

		/// <summary>
		/// The bookmark or range a linked custom property takes its value from.
		/// </summary>
		internal string LinkSource { get; set; }

		internal PropertyValueType ValueType
		{
			get { return GetValueType(m_value); }
		}

		internal string Text
		{
			get { return System.Convert.ToString(m_value, System.Globalization.CultureInfo.InvariantCulture); }
		}

		internal int Integer
		{
			get { return System.Convert.ToInt32(m_value, System.Globalization.CultureInfo.InvariantCulture); }
		}

		internal int Int32
		{
			get { return Integer; }
		}

		internal bool Boolean
		{
			get { return ToBool(); }
		}

		internal double Double
		{
			get { return ToDouble(); }
		}

		internal bool ToBool()
		{
			return System.Convert.ToBoolean(m_value, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal System.DateTime ToDateTime()
		{
			return System.Convert.ToDateTime(m_value, System.Globalization.CultureInfo.InvariantCulture);
		}

		internal double ToDouble()
		{
			return System.Convert.ToDouble(m_value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The variant type a value is written under, as the property-set writer (OlePropertySet) writes each kind.
		/// </summary>
		internal static Spire.CompoundFile.Doc.PropertyType GetCorrespondTypeByValue(object value)
		{
			if (value is int) return Spire.CompoundFile.Doc.PropertyType.Int32;
			if (value is string) return Spire.CompoundFile.Doc.PropertyType.String;
			if (value is short) return Spire.CompoundFile.Doc.PropertyType.Int16;
			if (value is bool) return Spire.CompoundFile.Doc.PropertyType.Bool;
			if (value is uint) return Spire.CompoundFile.Doc.PropertyType.UInt32;
			if (value is object[]) return Spire.CompoundFile.Doc.PropertyType.ObjectArray;
			if (value is System.DateTime) return Spire.CompoundFile.Doc.PropertyType.DateTime;
			if (value is byte[]) return Spire.CompoundFile.Doc.PropertyType.Blob;
			if (value is double) return Spire.CompoundFile.Doc.PropertyType.Double;
			if (value is string[]) return Spire.CompoundFile.Doc.PropertyType.StringArray;
			return Spire.CompoundFile.Doc.PropertyType.Empty;
		}

		/// <summary>
		/// The value kind of a property value, as the built-in property readers expect each one.
		/// </summary>
		internal static PropertyValueType GetValueType(object value)
		{
			if (value is bool) return PropertyValueType.Boolean;
			if (value is System.DateTime) return PropertyValueType.Date;
			if (value is float) return PropertyValueType.Float;
			if (value is double) return PropertyValueType.Double;
			if (value is int) return PropertyValueType.Int;
			if (value is string) return PropertyValueType.String;
			if (value is byte[]) return PropertyValueType.ByteArray;
			if (value is string[]) return PropertyValueType.StringArray;
			if (value is object[]) return PropertyValueType.ObjectArray;
			if (value is Spire.CompoundFile.Doc.ClipboardValue) return PropertyValueType.ClipData;
			return PropertyValueType.Other;
		}

		public override string ToString()
		{
			return m_value != null ? m_value.ToString() : string.Empty;
		}
	}
}
