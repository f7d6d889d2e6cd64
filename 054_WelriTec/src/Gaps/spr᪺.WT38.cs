// The name the halves of the renderer spr᪺ call its colour rule by (WT38 S21): the XtraSpaceResolver field __.cs declares (twin ParagraphLayouter Measurer).
internal partial class spr᪺
{
	private cq ᜦ
	{
		get
		{
			return XtraSpaceResolver;
		}
	}
}
