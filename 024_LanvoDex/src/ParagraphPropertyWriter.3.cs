/*
 * For each element writer of the item, the element first writes into the target. The current style
 * context then gets paragraph sprms: absolute horizontal and vertical positions from the item's
 * left and top edges, converted by UnitConverter.aitb, plus a fixed positioning byte and four
 * flags. The ajgs() call runs after each element's properties.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ParagraphPropertyWriter
{
	public void WriteParagraphProperties(LayoutItem2 item, ActionTarget target)
	{
		foreach (ElementWriter element in item.imu())
		{
			element.__n5feceb66ffc86f38d952786c((ICommandHandler)target);
			StyleContext style = target.aeeu().aefo().wxj();
			// The converted position is narrowed to short, so it must lie between -32768 and
			// 32767.
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPDxaAbs, (short)UnitConverter.aitb(item.imv().Left)));
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPDyaAbs, (short)UnitConverter.aitb(item.imv().Top)));
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPPc, new byte[1] { 240 }));
			// A one-byte array holds a zero, which switches this flag and the three below it off.
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPFWidowControl, new byte[1]));
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPFAutoSpaceDE, new byte[1]));
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPFAutoSpaceDN, new byte[1]));
			style.ajgq().Add(SprmDescriptor.ygz(SprmEnum.sprmPFAdjustRight, new byte[1]));
			style.ajgs();
		}
	}

	public ParagraphPropertyWriter()
	{
	}
}
