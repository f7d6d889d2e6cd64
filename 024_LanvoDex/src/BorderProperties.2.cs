/// <summary>
/// Collects a paragraph's border settings from sprm records into six slots (top, left, bottom,
/// right, between, bar) and reports them as a fixed list of labelled fields. A caller feeds records
/// one at a time to ParseBorderFlag, which fills the matching slot, and later reads them back
/// through GetProperties.
/// </summary>
internal class BorderProperties : ActionBase4 {
	private Border2 top;

	private Border2 left;

	private Border2 bottom;

	private Border2 right;

	private Border2 between;

	private Border2 bar;

	/// <summary>
	/// Returns true and stores a new Border2 built from the record when the sprm code is a border
	/// code. Any other code returns false and leaves every slot unchanged, so the caller can offer
	/// the record to another parser. Both forms of each code (with and without the 80 suffix) share
	/// one slot, so the record that arrives last wins.
	/// </summary>
	internal bool ParseBorderFlag(SprmRecord record) {
		bool result = true;
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)record.Sprm.aaff();
		switch (sprmEnum) {
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcTop80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcTop:
				top = new Border2(record);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcLeft80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcLeft:
				left = new Border2(record);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBottom80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBottom:
				bottom = new Border2(record);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcRight80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcRight:
				right = new Border2(record);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBetween80:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBetween:
				between = new Border2(record);
				break;
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBar:
			case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPBrcBar80:
				bar = new Border2(record);
				break;
			default:
				result = false;
				break;
		}
		return result;
	}

	/// <summary>
	/// Always empty; the borders are exposed only as properties.
	/// </summary>
	public ChildNode[] GetChildNodes() {
		return new ChildNode[0];
	}

	/// <summary>
	/// Always yields six entries in the order top, left, bottom, right, between, bar, including
	/// slots no record has filled.
	/// </summary>
	public FormField[] GetProperties() {
		System.Collections.ArrayList arrayList;
		int num = 4;
		arrayList = new System.Collections.ArrayList();
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), top));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), left));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), bottom));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), right));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), between));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), bar));
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}

	internal void WriteBorder(ElementWriter writer, RenderContext2 context) {
	}
}
