using System;
using LanvoDex.Actions;

internal class RuleWrapper : TypedWrapper
{
	/// <summary>
	/// Chooses the inner record type from the header Extent that TypedWrapper peeked. Any of the
	/// three values not listed here throws.
	/// </summary>
	protected override void SetKind(int kind)
	{
		switch (kind)
		{
		case 61458:
			this.Inner = new SegmentDescriptor();
			return;
		case 61460:
			this.Inner = new PairRecord();
			return;
		case 61463:
			this.Inner = new ExtendedHeaderRecord();
			return;
		}
		throw new Exception(PdfNamedAction.DecryptString("", 11));
	}
}
