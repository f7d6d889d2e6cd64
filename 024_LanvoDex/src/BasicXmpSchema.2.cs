/*
 * Exposes a basic XMP schema over an XmpMetadata object, reporting XmpSchemaType.BasicSchema and
 * supplying its prefix and namespace URI through overrides of XmpSchema. Each typed accessor
 * builds a property key with PdfNamedAction.b and hands it to inherited helpers, returning the
 * value as a string, Uri or DateTime. The array accessors ask for Bag or Alt arrays by passing an
 * XmpArrayType. Setters for string and Uri values reject null before anything is written. The
 * DateTime setters have no such check, since DateTime is a value type.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class BasicXmpSchema : XmpSchema
{
	/// <summary>
	/// Only the constructor of this class is shown, and it only forwards the metadata to XmpSchema.
	/// </summary>
	protected internal BasicXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}

	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.BasicSchema;
	}

	protected override string GetPrefix()
	{
		return PdfNamedAction.b("сқᒭ\u0902௡௨௧௅ᨫభ_బᆳᠵྯ\u0f31ྩྉྥ़ིྱࡩ࡝\u0883\u0823\u082f", 13);
	}

	protected override string GetNamespaceUri()
	{
		// The same key is given to all three PdfNamedAction.b calls below, so each of them is
		// given identical arguments.
		int key = 18;
		// Searches the serialized XML of the owning metadata for the produced text.
		if (Xmp.XmlData.InnerXml.ToString().Contains(PdfNamedAction.b("вқᒪ\u0903\u0be2௭௧ᨹఱైႭྭཱི\u0ebf༊༞྅", key)))
		{
			return PdfNamedAction.b("вқᒪ\u0903\u0be2௭௧ᨹఱైႭྭཱི\u0ebf༊༞྅", key);
		}
		return PdfNamedAction.b("вқᒪ\u0903\u0be2௭௧ᨹఱైႭྭཱི\u0ebf༊༞྅", key);
	}

	public spr⃜ GetBagProperty()
	{
		return ᜀ(PdfNamedAction.b("тқᒻ\u0901௦௩௦᨜ఴౙႥྯཡྵཏྵ\u0eb0༃༞᪌\u0ff5ཎ\u0fc5࿋", 11), XmpArrayType.Bag);
	}

	public spr⃜ GetBagValues()
	{
		return ᜀ(PdfNamedAction.b("сқᒦ\u0902\u0be7ே௲ᨠష౩Ⴕྵཤྦྷྨྏ༂༞\u1ed5\u0ff5ཎ\u0fc5࿋", 15), XmpArrayType.Bag);
	}

	public string GetText()
	{
		return ᜅ(PdfNamedAction.b("рқᒯ\u0903ௗ௨௭ᨷద_\u0c4eႽྩྉྥ़ིྱ࡭ࡹࠅ࠯࠹࠯", 16)).ᜆ();
	}

	public void SetText(string value)
	{
		// The null check runs before the property is looked up, so a rejected value leaves the
		// stored property unchanged.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("сқᒭ\u0902௡௨௧௅ᨫభ_బᆳᠵྯ\u0f31ྩྉྥ़ིྱࡩ࡝\u0883\u0823\u082f", 1));
		}
		ᜅ(PdfNamedAction.b("сқᒭ\u0902௡௨௧௅ᨫభ_బᆳᠵྯ\u0f31ྩྉྥ़ིྱࡩ࡝\u0883\u0823\u082f", 1)).ᜀ(value);
	}

	public string GetTitle()
	{
		return ᜅ(PdfNamedAction.b("вқᒪ\u0903\u0be2௭௧ᨹఱైႭྭཱི\u0ebf༊༞྅", 11)).ᜆ();
	}

	public void SetTitle(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("рқᒰ\u0902௨௦௭க\u0d51ᄷ\u1c54\u1cd8ോၿᇽ\u1350᭺᩾ᮾᴆ᥺ᵘ᝶🐄", 0));
		}
		ᜅ(PdfNamedAction.b("рқᒰ\u0902௨௦௭க\u0d51ᄷ\u1c54\u1cd8ോၿᇽ\u1350᭺᩾ᮾᴆ᥺ᵘ᝶🐄", 0)).ᜀ(value);
	}

	public Uri GetUri()
	{
		return ᜅ(PdfNamedAction.b("сқᒠ\u0901௣௵௣ᨣొ_ဵᇿ\u1360᭬᩼ᯀᴺ᥼ᵜ🜒🔦", 1)).ᜃ();
	}

	public void SetUri(Uri value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("тқᒻ\u0901௦௩௦᨜ఴౙႥྯཡྵཏྵ\u0eb0༃༞᪌\u0ff5ཎ\u0fc5࿋", 15));
		}
		ᜅ(PdfNamedAction.b("тқᒻ\u0901௦௩௦᨜ఴౙႥྯཡྵཏྵ\u0eb0༃༞᪌\u0ff5ཎ\u0fc5࿋", 15)).ᜀ(value);
	}

	public string GetDescription()
	{
		return ᜅ(PdfNamedAction.b("тқᒻ\u0901\u0be2ௗᨳమౢৡႲྷྍྪ྿\u0eac༃缎\u0fbfཅ࿧࿋࿫", 7)).ᜆ();
	}

	public void SetDescription(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("уқᒾ\u0900\u0be5௧ᨭమౣ_ယᆝᠨྪྶ\u0eb0༃缎\u0fbfཅ࿧࿋࿫", 9));
		}
		ᜅ(PdfNamedAction.b("уқᒾ\u0900\u0be5௧ᨭమౣ_ယᆝᠨྪྶ\u0eb0༃缎\u0fbfཅ࿧࿋࿫", 9)).ᜀ(value);
	}

	/// <summary>
	/// The date accessors return or accept DateTime values, not strings.
	/// </summary>
	public DateTime GetCreated()
	{
		return ᜅ(PdfNamedAction.b("тқᒹ\u0901\u0be6\u0bed௦᨞ీ", 1)).ᜂ();
	}

	public void SetCreated(DateTime value)
	{
		ᜅ(PdfNamedAction.b("уқᒮ\u0902௩௦ᨤస౫ഥႹྩྃ\u0f6d\u0f69\u0f78࿫\u0efc࿗ိ", 14)).ᜀ(value);
	}

	public DateTime GetModified()
	{
		return ᜅ(PdfNamedAction.b("сқᒦ\u0902ௗᨭ", 8)).ᜂ();
	}

	public void SetModified(DateTime value)
	{
		ᜅ(PdfNamedAction.b("тқᒸ\u0900ᨭపౝ", 7)).ᜀ(value);
	}

	public DateTime GetPublished()
	{
		return ᜅ(PdfNamedAction.b("уқᒭ\u0902ௌᨴఽ౯", 9)).ᜂ();
	}

	public void SetPublished(DateTime value)
	{
		ᜅ(PdfNamedAction.b("сқᒬ\u0903ᨬఽ౗_ᆶ᠞ྮ࿉༣༮଄଎", 5)).ᜀ(value);
	}

	/// <summary>
	/// This is the only accessor that asks for an ordered alternative (Alt) array. The others ask
	/// for unordered Bag arrays.
	/// </summary>
	public spr⃜ GetAltArray()
	{
		return ᜀ(PdfNamedAction.b("сқᒭ\u0902\u0be7ே", 0), XmpArrayType.Alt);
	}

	public spr⃜ GetTagBag()
	{
		return ᜀ(PdfNamedAction.b("тқᒻ\u0901௦௩௦᨜\u1ae9ᬾ\u1c51ᳳ᳭ᵧ᭡᭫᭤", 7), XmpArrayType.Bag);
	}
}
