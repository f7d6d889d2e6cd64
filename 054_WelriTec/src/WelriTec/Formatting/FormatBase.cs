using System.Collections.Generic;

namespace WelriTec.Formatting
{
	/// <summary>
	/// Base of the formats (character, paragraph, row, cell, border, ...): a store of property values by key.
	/// A key not set here is taken from the base format (the style's format) and, failing that, from the
	/// default value of the key.
	/// </summary>
	public abstract partial class FormatBase : OwnerHolder
	{
		internal Dictionary<int, object> m_propertiesHash = new Dictionary<int, object>();

		private HashSet<int> m_updatedKeys = new HashSet<int>();

		private FormatBase m_baseFormat;

		private readonly FormatBase m_parentFormat;

		private readonly int m_parentKey;

		protected FormatBase()
		{
		}

		protected FormatBase(Document doc)
			: base(doc)
		{
		}

		protected FormatBase(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		/// <summary>
		/// A format kept inside another one under <paramref name="parentKey" /> (the borders of a paragraph,
		/// the shading of a cell).
		/// </summary>
		protected FormatBase(FormatBase parentFormat, int parentKey)
			: base(parentFormat != null ? parentFormat.Document : null, parentFormat)
		{
			m_parentFormat = parentFormat;
			m_parentKey = parentKey;
		}

		/// <summary>
		/// The value of <paramref name="key" />: set here, else inherited, else the default.
		/// </summary>
		internal object this[int key]
		{
			get
			{
				object value;
				if (m_propertiesHash.TryGetValue(key, out value))
				{
					return value;
				}
				if (m_baseFormat != null)
				{
					return m_baseFormat[key];
				}
				return GetDefValue(key);
			}
			set
			{
				m_propertiesHash[key] = value;
				OnChange(this, key);
			}
		}

		/// <summary>
		/// The format this one inherits unset values from (the style's format), or null.
		/// </summary>
		/// <summary>
		/// The values set on this format, by key.
		/// </summary>
		internal Dictionary<int, object> PropertiesHash
		{
			get { return m_propertiesHash; }
		}

		internal FormatBase BaseFormat
		{
			get { return m_baseFormat; }
			set { m_baseFormat = value; }
		}

		/// <summary>
		/// Makes <paramref name="baseFormat" /> the format this one inherits unset values from (BaseFormat).
		/// </summary>
		internal void ApplyBase(FormatBase baseFormat)
		{
			BaseFormat = baseFormat;
		}

		internal FormatBase ParentFormat
		{
			get { return m_parentFormat; }
		}

		internal int ParentKey
		{
			get { return m_parentKey; }
		}

		internal int Count
		{
			get { return m_propertiesHash.Count; }
		}

		/// <summary>
		/// The key of the <paramref name="index" />th value set on this format (0 to Count - 1), for the writers that walk them.
		/// </summary>
		internal int GetKeyAt(int index)
		{
			return System.Linq.Enumerable.ElementAt(m_propertiesHash.Keys, index);
		}

		/// <summary>
		/// The <paramref name="index" />th value set on this format, the one under GetKeyAt(index).
		/// </summary>
		internal object GetValueAt(int index)
		{
			return System.Linq.Enumerable.ElementAt(m_propertiesHash.Values, index);
		}

		protected virtual object GetDefValue(int key)
		{
			return null;
		}

		/// <summary>
		/// True when no value is set on this format; formats that keep other formats count those too.
		/// </summary>
		internal virtual bool IsDefault
		{
			get { return Count == 0; }
		}

		/// <summary>
		/// The value set on this format itself under <paramref name="key" />, or null (nothing inherited, no default).
		/// </summary>
		internal object GetDirectValue(int key)
		{
			object value;
			return m_propertiesHash.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>
		/// The writers' other name of <see cref="GetDirectValue" />.
		/// </summary>
		internal object GetValue(int key)
		{
			return GetDirectValue(key);
		}

		/// <summary>
		/// The value of <paramref name="key" /> as the format has it: set here, else inherited, else the default.
		/// </summary>
		internal object GetPropertyValue(int key)
		{
			return this[key];
		}

		internal object GetAttr(int key)
		{
			return this[key];
		}

		/// <summary>
		/// The value of <paramref name="key" /> as <see cref="GetAttr" /> gives it, as a number (an enum value's number).
		/// </summary>
		internal int GetIntValue(int key)
		{
			return System.Convert.ToInt32(this[key]);
		}

		// The other names the readers and writers call these accessors by (the same statements stand under both names in
		// parallel renderings: DocumentWriter.3 ᜐ(4005)/dwz(5102) where DocumentConverter and DocumentBuilder.2 have
		// GetPropertyValue(4005)/HasPropertyValue(5102); SectionFormat's GetAttrValue is this[key]).
		internal object ᜐ(int key)
		{
			return this[key];
		}

		internal object GetAttrValue(int key)
		{
			return this[key];
		}

		internal object GetPropValue(int key)
		{
			return this[key];
		}

		/// <summary>
		/// The value set on this format itself (the callers ask HasKey first).
		/// </summary>
		internal object GetStoredValue(int key)
		{
			return GetDirectValue(key);
		}

		internal bool HasPropertyValue(int key)
		{
			return HasValue(key);
		}

		internal bool dwz(int key)
		{
			return HasValue(key);
		}

		internal bool HasAttrValue(int key)
		{
			return HasValue(key);
		}

		/// <summary>
		/// True when <paramref name="key" /> is set on this format itself.
		/// </summary>
		internal bool HasKey(int key)
		{
			return m_propertiesHash.ContainsKey(key);
		}

		/// <summary>
		/// True when <paramref name="key" /> is set here or on a format this one inherits from.
		/// </summary>
		internal virtual bool HasValue(int key)
		{
			return HasKey(key) || (m_baseFormat != null && m_baseFormat.HasValue(key));
		}

		internal void SetAttr(int key, object value)
		{
			this[key] = value;
		}

		internal virtual void Remove(int key)
		{
			if (m_propertiesHash.Remove(key))
			{
				OnChange(this, key);
			}
		}

		internal void ClearFormatting()
		{
			m_propertiesHash.Clear();
			m_updatedKeys.Clear();
		}

		/// <summary>
		/// Marks <paramref name="key" /> as changed since the format was read.
		/// </summary>
		internal void SetPropUpdateFlag(int key)
		{
			m_updatedKeys.Add(key);
		}

		internal bool IsPropUpdated(int key)
		{
			return m_updatedKeys.Contains(key);
		}

		/// <summary>
		/// Called when <paramref name="key" /> of <paramref name="format" /> (this one or a format kept inside it)
		/// changed; the change is passed up to the format this one is kept in.
		/// </summary>
		protected virtual void OnChange(FormatBase format, int key)
		{
			if (m_parentFormat != null)
			{
				m_parentFormat.OnChange(this, m_parentKey);
			}
		}

		/// <summary>
		/// The default of a format kept under <paramref name="key" /> (borders, shading, ...); formats that keep
		/// such formats override it.
		/// </summary>
		protected virtual FormatBase GetDefComposite(int key)
		{
			return null;
		}

		/// <summary>
		/// Keeps <paramref name="value" /> as the format under <paramref name="key" /> and returns it.
		/// </summary>
		protected FormatBase GetDefComposite(int key, FormatBase value)
		{
			m_propertiesHash[key] = value;
			return value;
		}

		/// <summary>
		/// The key of <paramref name="key" /> as seen from the outermost format; formats that keep other formats
		/// map their keys.
		/// </summary>
		internal virtual int GetFullKey(int key)
		{
			return key;
		}

		/// <summary>
		/// A copy of this format with its own store of values.
		/// </summary>
		internal virtual FormatBase Clone()
		{
			FormatBase clone = (FormatBase)MemberwiseClone();
			clone.m_propertiesHash = new Dictionary<int, object>(m_propertiesHash);
			clone.m_updatedKeys = new HashSet<int>(m_updatedKeys);
			return clone;
		}

		/// <summary>
		/// Copies every value set on this format onto <paramref name="destination" />.
		/// </summary>
		internal virtual void CopyPropertiesTo(FormatBase destination)
		{
			foreach (KeyValuePair<int, object> entry in m_propertiesHash)
			{
				destination[entry.Key] = entry.Value;
			}
		}

		/// <summary>
		/// Takes over the values set on <paramref name="source" />.
		/// </summary>
		internal void ImportContainer(FormatBase source)
		{
			source.CopyPropertiesTo(this);
		}

		/// <summary>
		/// ImportContainer under the name the builders call.
		/// </summary>
		internal void CopyFrom(FormatBase source)
		{
			ImportContainer(source);
		}

		internal virtual void ApplyProperty()
		{
		}

		private List<System.Xml.XmlNode> m_xmlProps;

		/// <summary>
		/// Xml property elements of the format kept as read, which the package writers write back after the known ones.
		/// </summary>
		internal List<System.Xml.XmlNode> XmlProps
		{
			get
			{
				if (m_xmlProps == null)
				{
					m_xmlProps = new List<System.Xml.XmlNode>();
				}
				return m_xmlProps;
			}
		}

		// True when the reader kept xml property elements for the format (the package writers then write XmlProps back).
		internal bool HasXmlProps()
		{
			return m_xmlProps != null && m_xmlProps.Count > 0;
		}

		private List<System.IO.Stream> m_xmlProps2010;

		/// <summary>
		/// The format's Word 2010 property elements (w14 and later), each kept as read (its xml in a stream) for writing back.
		/// </summary>
		internal List<System.IO.Stream> XmlProps2010
		{
			get
			{
				if (m_xmlProps2010 == null)
				{
					m_xmlProps2010 = new List<System.IO.Stream>();
				}
				return m_xmlProps2010;
			}
		}
	}
}
