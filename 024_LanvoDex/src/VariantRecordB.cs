/*
 * Uses the ExtendedRecord3 layout with its own key pattern and the instance codes 0x542 and 0x543.
 * Code 0x543 means the second identifier is present. Code 0x542 gives a padding of 50, and any
 * other instance gives 66.
 */
using System;
using System.IO;

internal class VariantRecordB : ExtendedRecord3
{
	/// <summary>
	/// This pattern is the one ValidateHeader checks. Its two short values match what ResolveCode
	/// returns.
	/// </summary>
	public static KeyCollection2 CreateBuilder2()
	{
		KeyCollection2 builder = new KeyCollection2();
		builder.SetAltShort((short) 0);
		builder.AddShort(0x542);
		builder.AddShort(0x543);
		builder.SetInt(0xf01c);
		return builder;
	}
	
	protected override  bool IsExtended()
	{
		return this.GetHeader().GetInstance() == 0x543;
	}
	
	protected override  short ResolveCode()
	{
		if (this.GetUid1() != null && this.GetUid2() != null)
		{
			return 0x543;
		}
		else
		{
			return 0x542;
		}
	}
	
	protected override  int GetPadding()
	{
		if (this.GetHeader().GetInstance() != 0x542)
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
		int num = 0x13;
		if (!KeyCollection2.MatchesStream(VariantRecordB.CreateBuilder2(), reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}
}
