/*
 * On construction, runs Initialize and then caches each spacing's Top under its Left key. Load
 * copies the owner's stream unchanged when IsBoldFlag is false and otherwise hands the context to
 * TrueTypeFontReader; ReadTable always throws InvalidOperationException.
 */
using System;

internal class ResourceWriter3 : ResolverBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsDirty()
	{
		return true;
	}

	public ResourceWriter3(FontDescriptor ownerDocument)
		: base(ownerDocument)
	{
		Initialize();
		CacheSpacings();
	}

	private void CacheSpacings()
	{
		foreach (Spacing2 spacing in GetContext().FontTable().uhd())
		{
			GetCache().ahnt(spacing.Left(), (object)spacing.Top());
		}
	}

	protected override int ComputeIndex(int id)
	{
		// Ids map to indexes unchanged.
		return id;
	}

	public override void Load(System.IO.Stream destination)
	{
		if (!GetContext().IsBoldFlag())
		{
			using (System.IO.Stream stream = GetContext().Owner().__n4e07408562bedb8b60ce05c1())
			{
				DataUtilities.CopyStream(stream, destination);
			}
			return;
		}
		new TrueTypeFontReader().Save(GetContext(), destination);
	}

	public override System.Collections.Hashtable ReadTable()
	{
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ュャㅣヱ㽤㈮዁丷ъेबाड़ஶురడ习时豫え阼ㄾ偺᝾ⅿⅹ㔹彥኏먯㙭㕴", 18));
	}
}
