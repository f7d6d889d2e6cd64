/// <summary>
/// Collects paragraph border sprms into six slots (top, left, bottom, right, between and bar) and
/// reports them as named attributes. IsBorderSprm both tests and stores: a caller can pass each
/// sprm through it and keep the ones it rejects for other handlers. The sprm list this type reports
/// is empty, so its content comes out only through GetAttributes.
/// </summary>
internal class BorderProperties : ElementBase
{
	private sprỊ top;

	private sprỊ left;

	private sprỊ bottom;

	private sprỊ right;

	private sprỊ between;

	private sprỊ bar;

	internal bool IsBorderSprm(sprᵽ sprm)
	{
		bool result = true;
		// The operation code is read from the sprm and cast to the enum. The older "80" form and
		// the newer form of each border fill the same field, so whichever comes later in the input
		// wins.
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.ᜀ().ᜀ();
		switch (sprmEnum)
		{
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcTop80:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcTop:
			top = new sprỊ(sprm);
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcLeft80:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcLeft:
			left = new sprỊ(sprm);
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBottom80:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBottom:
			bottom = new sprỊ(sprm);
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcRight80:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcRight:
			right = new sprỊ(sprm);
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBetween80:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBetween:
			between = new sprỊ(sprm);
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBar80:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBar:
			bar = new sprỊ(sprm);
			break;
		// Any other sprm leaves all six fields untouched and returns false.
		default:
			result = false;
			break;
		}
		return result;
	}

	public sprṀ[] GetSprms()
	{
		return new sprṀ[0];
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return GetSprms();
	}

	public spr᷏[] GetAttributes()
	{
		// Six attributes are built in a fixed order, each pairing a name decoded with key 2 with
		// one field. Fields that no sprm set are passed as they stand.
		int key = 2;
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), top));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), left));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), bottom));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), right));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), between));
		list.Add(new spr᷏(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), bar));
		return (spr᷏[])list.ToArray(typeof(spr᷏));
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return GetAttributes();
	}

	internal void WriteBorders(ContentNode node, sprṮ styles)
	{
	}
}
