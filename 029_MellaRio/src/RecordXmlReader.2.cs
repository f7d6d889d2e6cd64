using System;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class RecordXmlReader
{
	private static String RelNamespace;
	private static IComparer FileVersionComparer = new RecordComparer();

	/// <summary>
	/// Extract all relationships into a list, in the order of the xml
	/// </summary>
	internal static ArrayList ReadRecordList(XmlTextReader reader)
	{
		Setup(reader);

		if (reader.IsEmptyElement)
		{
			return null;
		}

		ArrayList coll = new ArrayList();
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.Element)
			{
				if ((reader.LocalName == RecordTableEnumerator.GetString("", 4)) &&
					ReferenceEquals(reader.NamespaceURI, RelNamespace))
				{
					// load the relationship
					FileLocation tmprel = ParseRelationship(reader);
					coll.Add(tmprel);
				}
				else
				{
					//this is not a relationship, so skip over it
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}

		return coll;
	}

	/// <summary>
	/// Extract all relationships into a hashtable keyed by the Id of the relationship
	/// </summary>
	internal static Hashtable ReadRecordTable(XmlTextReader reader)
	{
		Setup(reader);

		if (reader.IsEmptyElement)
		{
			// empty relationship section
			return null;
		}

		Hashtable table = new Hashtable();
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.Element)
			{
				if ((reader.LocalName == RecordTableEnumerator.GetString("", 7)) &&
					ReferenceEquals(reader.NamespaceURI, RelNamespace))
				{
					// load the relationship
					FileLocation tmprel = ParseRelationship(reader);
					table.Add(tmprel.prefix, tmprel);
				}
				else
				{
					//this is not a relationship, so skip over it
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}

		return table;
	}

	/// <summary>
	/// Extract relationship xml into a pre-defined format
	/// </summary>
	private static FileLocation ParseRelationship(XmlTextReader reader)
	{
		FileLocation rel = new FileLocation();

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
					continue;
				if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
				{
					rel.prefix = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
				{
					rel.suffix = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
				{
					rel.path = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.GetString("", 1))
				{
					rel.separator = reader.Value;
				}
			}
		}
		else
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", 1));
		}

		reader.MoveToElement();
		reader.Skip();

		return rel;
	}

	/// <summary>
	/// Basically do the following
	/// * all whitespace is significant
	/// * register the relationships namespace in the name table
	/// * check that the reader stands on the relationships element
	/// </summary>
	private static void Setup(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nt = reader.NameTable;
		RelNamespace = nt.Add(RecordTableEnumerator.GetString("", 9));

		reader.MoveToContent();

		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", 9));
		}

		if (!ReferenceEquals(reader.NamespaceURI, RelNamespace))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", 9));
		}

		if (reader.LocalName != RecordTableEnumerator.GetString("", 9))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.GetString("", 9));
		}
	}

	/// <summary>
	/// Will look through the provided hashtable of relationships and return
	/// the Target of the first Relationship whose RelationshipType matches type.
	/// If no relationship is found, null is returned.
	/// </summary>
	internal static String GetValueByName(Hashtable table, String type)
	{
		if (table == null)
		{
			return null;
		}

		if (table.Count == 0)
		{
			return null;
		}

		foreach (FileLocation rel in table.Values)
		{
			if (rel.suffix.Equals(type))
			{
				return rel.path;
			}
		}

		return null;
	}

	/// <summary>
	/// Will look through the provided hashtable of relationships and return
	/// the first Relationship object whose RelationshipType matches type.
	/// If no relationship is found, null is returned.
	/// </summary>
	/// <param name="table">Hashtable to search.</param>
	/// <param name="type">Relationship type to match.</param>
	/// <returns>The first Relationship in the collection which
	///          matches the type, or null if not found.</returns>
	internal static FileLocation FindRecordByName(Hashtable table, string type)
	{
		if (table == null)
		{
			return null;
		}

		if (table.Count == 0)
		{
			return null;
		}

		foreach (FileLocation rel in table.Values)
		{
			if (rel.suffix.Equals(type))
			{
				return rel;
			}
		}

		return null;
	}

	/// <summary>
	/// Will look through the provided hashtable of relationships and return
	/// the first Relationship object whose Id matches the id provided.
	/// If no relationship is found, null is returned.
	/// </summary>
	internal static FileLocation FindRecordByKey(Hashtable table, String id)
	{
		if (table == null)
		{
			return null;
		}

		if (table.Count == 0)
		{
			return null;
		}

		foreach (FileLocation rel in table.Values)
		{
			if (rel.prefix == id)
			{
				return rel;
			}
		}

		return null;
	}

	/// <summary>
	/// Will look through the provided relationship collection and return
	/// the first Relationship object whose Id matches the type provided.
	/// If no relationship is found, null is returned.
	/// </summary>
	/// <param name="coll">Collection of Relationship objects to search.</param>
	/// <param name="type">Relationship ID to check for matching.</param>
	/// <returns>The first Relationship in the collection which
	///          matches the provided id, or null if not found.</returns>
	internal static FileLocation FindRecordInList(ArrayList coll, String type)
	{
		if (coll == null)
		{
			return null;
		}

		if (coll.Count == 0)
		{
			return null;
		}

		foreach (FileLocation rel in coll)
		{
			if (rel.prefix == type)
			{
				return rel;
			}
		}

		return null;
	}

	/// <summary>
	/// Will return all relationships of the specified type,
	/// sorted with the record comparer
	/// </summary>
	/// <param name="table">The hashed table of relationships</param>
	/// <param name="typeFilter">Type of relationship</param>
	/// <returns>all relationships of specified type</returns>
	internal static ArrayList CollectRecordsByName(Hashtable table, String typeFilter)
	{
		ArrayList list = new ArrayList();

		if (table == null)
		{
			return list;
		}

		if (table.Count == 0)
		{
			return list;
		}

		foreach (FileLocation rel in table.Values)
		{
			if (rel.suffix == null)
			{
				continue;
			}

			if (rel.suffix.Equals(typeFilter))
			{
				list.Add(rel);
			}
		}

		list.Sort(FileVersionComparer);
		return list;
	}

	/// <summary>
	/// Will look through the provided hashtable of relationships and add
	/// all Relationship objects whose RelationshipType matches typeFilter to list.
	/// </summary>
	/// <param name="table">Hashtable to search.</param>
	/// <param name="list">List receiving the relationships matching type</param>
	/// <param name="typeFilter">Relationship type to match.</param>
	internal static void CollectRecordsInto(Hashtable table,
		ArrayList list, String typeFilter)
	{
		if (table == null)
		{
			return;
		}

		if (table.Count == 0)
		{
			return;
		}

		if (list == null)
		{
			return;
		}

		foreach (FileLocation rel in table.Values)
		{
			if (rel.suffix.Equals(typeFilter))
			{
				list.Add(rel);
			}
		}
	}
}
