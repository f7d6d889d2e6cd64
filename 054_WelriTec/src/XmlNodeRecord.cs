/// <summary>
/// Holds one XML node's name, type, value, space and language settings, plus a list of NamePath
/// attributes. Initialize resets the record so it can be reused for another node. GetOrAddAttribute
/// is the only path that adds attributes, and the lookup, removal and copy methods all match
/// attributes by label.
/// </summary>
internal class XmlNodeRecord
{
	internal System.Xml.XmlNodeType NodeType;

	internal string Value;

	internal System.Xml.XmlSpace Space;

	internal string Lang;

	internal bool IsEmpty;

	internal string Name;

	internal CommandOption Schema;

	internal ValueContext Context;

	internal bool IsResolved;

	private ObjectList attributes = new ObjectList(10);

	public void Initialize(string name, System.Xml.XmlNodeType nodeType, string value)
	{
		Value = value;
		Name = name;
		NodeType = nodeType;
		Space = System.Xml.XmlSpace.None;
		Lang = null;
		IsEmpty = true;
		// Only the count is reset here; any NamePath objects already held by the list are left in
		// place for TakeNext to return.
		attributes.Count = 0;
		Schema = null;
	}

	public NamePath GetOrAddAttribute(string label, string fullName, char separator, bool ignoreCase)
	{
		int i = 0;
		int num = attributes.Count;
		NamePath result = null;
		for (; i < num; i++)
		{
			result = (NamePath)attributes[i];
			string existingLabel = result.Label;
			string newLabel = label;
			if (string.Equals(existingLabel, newLabel, ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal))
			{
				// A duplicate label returns null rather than the existing entry. Case sensitivity
				// follows ignoreCase here, while RemoveAttribute and IndexOfAttribute always
				// ignore case.
				return null;
			}
		}
		result = (NamePath)attributes.TakeNext();
		if (result == null)
		{
			result = new NamePath();
			// Stores the new NamePath in the slot just taken, at index Count-1, so the list keeps
			// it.
			attributes[attributes.Count - 1] = result;
		}
		result.Initialize(label, fullName, separator);
		return result;
	}

	public void RemoveAttribute(string label)
	{
		int num = 0;
		int num2 = attributes.Count;
		for (; num < num2; num++)
		{
			NamePath attribute = (NamePath)attributes[num];
			if (string.Equals(attribute.Label, label, System.StringComparison.OrdinalIgnoreCase))
			{
				attributes.RemoveAt(num);
				break;
			}
		}
	}

	public void CopyAttributesFrom(XmlNodeRecord source)
	{
		for (int i = 0; i < source.attributes.Count; i++)
		{
			NamePath attribute = (NamePath)source.attributes[i];
			// Passing false makes matching case-sensitive, so labels such as "id" and "ID" are
			// both copied.
			GetOrAddAttribute(attribute.Label, attribute.FullName, attribute.Separator, false).Parent = attribute.Parent;
		}
	}

	public int GetAttributeCount()
	{
		return attributes.Count;
	}

	public int IndexOfAttribute(string label)
	{
		int num = 0;
		int num2 = attributes.Count;
		for (; num < num2; num++)
		{
			NamePath attribute = (NamePath)attributes[num];
			if (string.Equals(attribute.Label, label, System.StringComparison.OrdinalIgnoreCase))
			{
				return num;
			}
		}
		return -1;
	}

	public NamePath GetAttributeAt(int index)
	{
		if (index >= 0 && index < attributes.Count)
		{
			return (NamePath)attributes[index];
		}
		// Any out-of-range index, negative or too large, yields null instead of throwing.
		return null;
	}
}
