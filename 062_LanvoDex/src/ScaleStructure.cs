/*
 * Exposes Weight, Factor and Unit of an XMP structure as typed properties. Each one passes a key
 * string from PdfNamedAction.DecryptString to ᜇ, then reads with ᜅ or ᜆ or writes with ᜀ. Name and
 * Key give the base further strings.
 */
using LanvoDex.Xmp;

internal class ScaleStructure : XmpStructure
{
	public float Weight
	{
		get
		{
			return this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)).ᜅ();
		}
		// A float can't be null, so this setter has no null check, unlike the Unit setter.
		set
		{
			this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)).ᜀ(value);
		}
	}

	public float Factor
	{
		get
		{
			return this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)).ᜅ();
		}
		set
		{
			this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18)).ᜀ(value);
		}
	}

	public string Unit
	{
		get
		{
			return this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)).ᜆ();
		}
		set
		{
			// A null unit throws before ᜇ is called, so nothing is written.
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
			}
			this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)).ᜀ(value);
		}
	}

	protected override string Name
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
		}
	}

	protected override string Key
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 1);
		}
	}

	internal ScaleStructure(XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
		: base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// This override is empty, so this type sets up no entities.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
