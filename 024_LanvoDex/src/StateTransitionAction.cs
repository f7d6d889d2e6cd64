/*
 * Builds a block template listing type codes 1960 and 1961 under parent 61471, and derives state
 * answers from the header's record type; reading only checks the stream against that template.
 */
using System;
using System.IO;

internal class StateTransitionAction : ActionBase5
{
	public static ByteBlock2 Create()
	{
		ByteBlock2 obj = new ByteBlock2();
		obj.SetFlags(0);
		obj.AddType(1960);
		obj.AddType(1961);
		obj.SetParentType(61471);
		return obj;
	}

	public override ByteBlock2 CreateDefault()
	{
		return Create();
	}

	protected override bool IsFinalState()
	{
		return GetHeader().GetRecordType() == 1961;
	}

	protected override int GetCode()
	{
		if (GetHeader().GetRecordType() != 1960)
		{
			return 33;
		}
		return 17;
	}

	protected override short GetValue()
	{
		// Yields 1960 only when both children exist; a missing child of either kind gives 1961.
		if (GetSecondChild() == null)
		{
			return 1961;
		}
		if (GetFirstChild() != null)
		{
			return 1960;
		}
		return 1961;
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		if (!ByteBlock2.Matches(Create(), A_0))
		{
			throw new Exception(global::LanvoDex.Actions.PdfNamedAction.b("\ufffe䒬目矰硲ᱴ稶穸免综轾萀ㄾ㈀࠲࠴ᠶᠸ", 15));
		}
	}
}
