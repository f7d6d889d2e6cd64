/*
 * Shared UpcE table built on first use. It inherits every table and layout value from the
 * UpcEanSymbology constructor and changes only the reported mode.
 */
using GaldeVik;

internal partial class UpcESymbology : UpcEanSymbology
{
    private static UpcESymbology zz;

	internal override EncodingMode Orientation()
	{
		return EncodingMode.UpcE;
	}

	internal static UpcESymbology GetInstance()
	{
		if (zz == null)
		{
			zz = new UpcESymbology();
		}
		return zz;
	}

	protected internal UpcESymbology()
	{
	}
}
