using System.Collections.Generic;

namespace WelriTec
{
	/// <summary>
	/// The custom properties of a document, by name.
	/// </summary>
	public partial class CustomDocumentProperties
	{
		private readonly Dictionary<string, DocumentProperty> m_customHash = new Dictionary<string, DocumentProperty>();

		public CustomDocumentProperties()
		{
		}

		internal Dictionary<string, DocumentProperty> CustomHash
		{
			get { return m_customHash; }
		}

		public int Count
		{
			get { return m_customHash.Count; }
		}

		/// <summary>
		/// The property named <paramref name="name" />, or null.
		/// </summary>
		public DocumentProperty this[string name]
		{
			get
			{
				DocumentProperty property;
				return m_customHash.TryGetValue(name, out property) ? property : null;
			}
		}

		/// <summary>
		/// Adds the property, or gives an existing one of that name the new value.
		/// </summary>
		public DocumentProperty Add(string name, object value)
		{
			DocumentProperty property = this[name];
			if (property == null)
			{
				property = new DocumentProperty(name, value);
				m_customHash.Add(name, property);
			}
			else
			{
				property.Value = value;
			}
			return property;
		}

		public void Remove(string name)
		{
			m_customHash.Remove(name);
		}

		public bool Contains(string name)
		{
			return m_customHash.ContainsKey(name);
		}

		/// <summary>
		/// Puts <paramref name="property" /> in the place of the property named <paramref name="name" />.
		/// </summary>
		internal void SetProperty(string name, DocumentProperty property)
		{
			m_customHash[name] = property;
		}
	}
}
