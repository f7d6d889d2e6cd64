// Written from its callers for WT131 (session 25): the keyed string attributes of a paragraph item that
// WelriTec/BookmarkStart.cs reads and writes (GetAttrString/SetAttrString for the name, key 227; AttrCollection.GetString
// for the "first,last" table columns, key 243).
using System.Collections.Generic;

namespace WelriTec.Fields
{
	public abstract partial class ParagraphBase
	{
		private ItemAttrCollection m_attrCollection;

		internal ItemAttrCollection AttrCollection
		{
			get
			{
				if (m_attrCollection == null)
				{
					m_attrCollection = new ItemAttrCollection();
				}
				return m_attrCollection;
			}
		}

		internal string GetAttrString(int key)
		{
			return AttrCollection.GetString(key);
		}

		internal void SetAttrString(int key, string value)
		{
			AttrCollection.SetString(key, value);
		}
	}

	/// <summary>
	/// String values of a paragraph item under attribute keys; null for a key never set.
	/// </summary>
	internal class ItemAttrCollection
	{
		private readonly Dictionary<int, string> m_values = new Dictionary<int, string>();

		internal string GetString(int key)
		{
			string value;
			return m_values.TryGetValue(key, out value) ? value : null;
		}

		internal void SetString(int key, string value)
		{
			m_values[key] = value;
		}
	}
}
