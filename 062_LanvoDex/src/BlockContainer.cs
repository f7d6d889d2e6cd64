/*
 * Writes its child elements between setting a brush from its format and restoring the writer.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

class BlockContainer : ElementList3 {
	internal BlockContainer(FormatAttributes A_0)
		: base(A_0) {
	}

	internal override void WriteTo(sprḦ A_0) {
		A_0.SetBrush(Format());
		foreach (ElementList3 item in this) {
			item.WriteTo(A_0);
		}
		A_0.Restore();
	}
}
