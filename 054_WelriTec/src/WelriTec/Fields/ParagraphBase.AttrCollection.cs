// Written from its callers: the keyed string attributes of a paragraph item that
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
					m_attrCollection = new ItemAttrCollection(this);
				}
				else if (m_attrCollection.Owner != this)
				{
					// a member-wise clone (DocumentObject.CloneImpl) still points at the original's values: copy them
					m_attrCollection = m_attrCollection.CopyFor(this);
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

		private readonly ParagraphBase m_owner;

		internal ItemAttrCollection(ParagraphBase owner)
		{
			m_owner = owner;
		}

		internal ParagraphBase Owner
		{
			get { return m_owner; }
		}

		internal ItemAttrCollection CopyFor(ParagraphBase owner)
		{
			ItemAttrCollection copy = new ItemAttrCollection(owner);
			foreach (KeyValuePair<int, string> pair in m_values)
			{
				copy.m_values[pair.Key] = pair.Value;
			}
			return copy;
		}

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
