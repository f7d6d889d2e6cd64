/*
 * Per-document container of lazily created collections: a string-keyed index of per-object integer
 * maps, two object lists and a field list. Each accessor creates its collection on the first call
 * and returns that same instance afterwards, so callers fill and change it in place.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

internal class DocumentRegistry
{
	private Dictionary<string, Dictionary<DocumentObject, int>> objectIndex;

	private List<DocumentObject> primaryObjects;

	private List<DocumentObject> secondaryObjects;

	private List<Field> fields;

	private Document document;

	internal List<DocumentObject> PrimaryObjects()
	{
		if (primaryObjects == null)
		{
			primaryObjects = new List<DocumentObject>();
		}
		return primaryObjects;
	}

	internal List<DocumentObject> SecondaryObjects()
	{
		if (secondaryObjects == null)
		{
			secondaryObjects = new List<DocumentObject>();
		}
		return secondaryObjects;
	}

	internal Dictionary<string, Dictionary<DocumentObject, int>> ObjectIndex()
	{
		if (objectIndex == null)
		{
			objectIndex = new Dictionary<string, Dictionary<DocumentObject, int>>();
		}
		return objectIndex;
	}

	internal List<Field> Fields()
	{
		if (fields == null)
		{
			fields = new List<Field>();
		}
		return fields;
	}

	public DocumentRegistry(Document document)
	{
		this.document = document;
	}
}
