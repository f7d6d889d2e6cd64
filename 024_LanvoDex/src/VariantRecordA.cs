/*
 * Uses the ExtendedRecord3 layout with its own key pattern and the instance codes 0x216 (534) and
 * 0x217 (535). Code 0x217 means the second identifier is present. Code 0x216 gives a padding of
 * 50, and any other instance gives 66.
 */
using System;
using System.IO;

internal class VariantRecordA : ExtendedRecord3
{
	protected override  bool IsExtended()
	{
		return this.GetHeader().GetInstance() == 535;
	}
	
	/// <summary>
	/// This pattern is the one ValidateHeader checks. Its two short values match what ResolveCode
	/// returns.
	/// </summary>
	public static KeyCollection2 CreateBuilder3()
	{
		KeyCollection2 builder = new KeyCollection2();
		builder.SetAltShort((short) 0);
		builder.AddShort(0x216);
		builder.AddShort(0x217);
		builder.SetInt(0xf01b);
		return builder;
	}
	
	protected override  short ResolveCode()
	{
		if (this.GetUid1() != null && this.GetUid2() != null)
		{
			return 0x217;
		}
		else
		{
			return 0x216;
		}
	}
	
	protected override  int GetPadding()
	{
		if (this.GetHeader().GetInstance() != 0x216)
		{
			return 66;
		}
		else
		{
			return 50;
		}
	}
	
	protected override  void ValidateHeader(BinaryReader reader)
	{
		int num = 0x11;
		if (!KeyCollection2.MatchesStream(VariantRecordA.CreateBuilder3(), reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}
}
