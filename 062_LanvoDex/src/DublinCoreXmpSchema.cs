/*
 * Exposes the Dublin Core properties of an XmpMetadata packet as typed accessors built on the base
 * XmpSchema helpers. Each accessor gets its property name from PdfNamedAction.DecryptString with
 * its own integer key. That name then goes to a base lookup: ᜀ with an XmpArrayType for arrays, ᜆ
 * for single values, or ᜅ for entries. The writers throw on a null value before touching the
 * property.
 */
using System;
using LanvoDex.Xmp;
using LanvoDex.Actions;

internal class DublinCoreXmpSchema : XmpSchema
{
	/// <summary>
	/// Lets callers identify this schema as Dublin Core.
	/// </summary>
	public override XmpSchemaType ᜋ()
	{
		return XmpSchemaType.DublinCoreSchema;
	}

	protected override string ᜏ()
	{
		int key = 7;
		return PdfNamedAction.DecryptString("", key);
	}

	protected override string ᜃ()
	{
		int key = 15;
		return PdfNamedAction.DecryptString("", key);
	}

	public sprᢧ ReadBagA()
	{
		int key = 1;
		sprᢧ array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Bag);
		return array;
	}

	public string ReadTextA()
	{
		int key = 1;
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		return property.ᜆ();
	}

	public void WriteTextA(string value)
	{
		int key = 5;
		if (value == null)
		{
			// The same decoded string serves as the exception's parameter name and as the property
			// name below.
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(value);
	}

	/// <summary>
	/// Chooses the array kind from the raw XML. If InnerXml contains the decoded string, the
	/// property is read as a Bag, otherwise as a Seq. The test is a plain substring match, so a
	/// match anywhere in the inner XML counts.
	/// </summary>
	public sprᢧ ReadBagOrSeq()
	{
		int key = 4;
		sprᢧ array;
		if (XmlData.InnerXml.Contains(PdfNamedAction.DecryptString("", key)))
		{
			array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Bag);
		}
		else
		{
			array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Seq);
		}
		return array;
	}

	public sprᢧ ReadSeq()
	{
		int key = 1;
		sprᢧ array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Seq);
		return array;
	}

	/// <summary>
	/// Entries are fetched with ᜅ rather than ᜆ, and the result is returned unchecked.
	/// </summary>
	public sprẽ ReadEntryA()
	{
		int key = 16;
		sprẽ entry = ᜅ(PdfNamedAction.DecryptString("", key));
		return entry;
	}

	public string ReadTextB()
	{
		int key = 19;
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		return property.ᜆ();
	}

	public void WriteTextB(string value)
	{
		int key = 0;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(value);
	}

	public sprᢧ ReadBagB()
	{
		int key = 13;
		sprᢧ array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Bag);
		return array;
	}

	public sprᢧ ReadBagC()
	{
		int key = 15;
		sprᢧ array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Bag);
		return array;
	}

	public sprẽ ReadEntryB()
	{
		int key = 4;
		sprẽ entry = ᜅ(PdfNamedAction.DecryptString("", key));
		return entry;
	}

	public string ReadTextC()
	{
		int key = 2;
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		return property.ᜆ();
	}

	public void WriteTextC(string value)
	{
		int key = 19;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(value);
	}

	public sprᢧ ReadBagD()
	{
		int key = 12;
		sprᢧ array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Bag);
		return array;
	}

	public sprẽ ReadEntryC()
	{
		int key = 13;
		sprẽ entry = ᜅ(PdfNamedAction.DecryptString("", key));
		return entry;
	}

	public sprᢧ ReadBagE()
	{
		int key = 6;
		sprᢧ array = ᜀ(PdfNamedAction.DecryptString("", key), XmpArrayType.Bag);
		return array;
	}

	protected internal DublinCoreXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// base.CreateEntity runs before the property is looked up and set. The one decoded string is
	/// used both as the property name and as the value stored.
	/// </summary>
	protected override void CreateEntity()
	{
		int key = 5;
		base.CreateEntity();
		spr᷁ property = ᜆ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(PdfNamedAction.DecryptString("", key));
	}
}
