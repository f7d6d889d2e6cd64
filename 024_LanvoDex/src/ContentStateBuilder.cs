/*
 * Builds an spr2788 state from the base reader's accessors in the first override, returns that
 * state's element, and afterwards ORs the state's flags into the layout options.
 */
using System.Windows.Forms;

internal class ContentStateBuilder : RecordReaderBase
{
	private spr2788 state;

	public ContentStateBuilder(ByteArrayStream A_0, LayoutOptions A_1)
		: base(A_0, A_1)
	{
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		state = new spr2788(lci(), lcf(), qvs, lcj(), lch());
	}

	protected override VisualElement __nef2d127de37b942baad06145()
	{
		return state.akbm();
	}

	protected override void ApplyStateFlags()
	{
		state.akbt(qvt.agmq());
		LayoutOptions obj = lch();
		obj.asis(obj.asir() | state.akbo());
	}
}
