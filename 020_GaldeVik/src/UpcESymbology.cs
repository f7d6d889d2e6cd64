using GaldeVik;

internal partial class UpcESymbology : UpcEanSymbology
{
	internal override EncodingMode Kind()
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
