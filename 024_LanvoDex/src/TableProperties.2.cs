/// <summary>
/// Holds table-level formatting read from a list of sprm records, then reports it as labelled
/// fields or writes part of it to an ElementWriter. ApplyTableProperties first hands the whole list
/// to the base class through qul. It then offers each record to a fresh FloatingTableProperties and
/// reads direction, overlap and banding only from the records that parser rejects. GetProperties
/// lists these local values together with values from base members. Floating settings appear only
/// after ApplyTableProperties has run, because no other code sets floatingProperties.
/// </summary>
internal class TableProperties : PropertyNodeBase, ActionBase4 {
	private ShadingInfo container;

	private FloatingTableProperties floatingProperties;

	private ActionSource source;

	private ActionSource bidiSource;

	/// <summary>
	/// Starts at NullValue; only a no-overlap record whose first operand byte is 1 sets Never, and
	/// nothing sets it back.
	/// </summary>
	private TableProperties.WtableOverlapType overlap = TableProperties.WtableOverlapType.NullValue;

	private NumberValue horizontalBands;

	private NumberValue verticalBands;

	public ShadingInfo Container {
		get {
			return container;
		}
		set {
			container = value;
		}
	}

	internal void ApplyTableProperties(DocumentContext5 context, System.Collections.ArrayList sprms)  {
		SprmRecord record = null;
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum;
		base.qul(context, sprms);
		// A new instance on each call drops floating settings from any earlier call.
		floatingProperties = new FloatingTableProperties();
		System.Collections.IEnumerator enumerator = sprms.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				record = (SprmRecord)enumerator.Current;
				// Records the floating parser accepts are skipped, so their codes never reach the
				// switch below.
				if (floatingProperties.ReadSprm(record)) {
					continue;
				}
				sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)record.Sprm.aaff();
				// Codes not listed here are ignored without error.
				switch (sprmEnum) {
					case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFBiDi:
					case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFBiDi90:
						// Reads the first two operand bytes as a UInt16 in the machine's byte
						// order.
						bidiSource = new ActionSource(System.BitConverter.ToUInt16(record.OperandData, 0));
						break;
					case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTFNoAllowOverlap:
						if (record.OperandData[0] == 1) {
							overlap = TableProperties.WtableOverlapType.Never;
						}
						break;
					case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCHorzBands:
						// Only the first operand byte is used, so the band value lies in 0 to 255.
						horizontalBands = new NumberValue((int)record.OperandData[0]);
						break;
					case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCVertBands:
						verticalBands = new NumberValue((int)record.OperandData[0]);
						break;
				}
			}
		}
		finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		// Dropping an empty floating parser lets WriteContent skip it.
		if (FormField.CountNodes(floatingProperties) == 0) {
			floatingProperties = null;
		}
	}

	public ChildNode[] GetChildNodes() {
		return new ChildNode[0];
	}

	public FormField[] GetProperties() {
		System.Collections.ArrayList arrayList;
		int num = 17;
		arrayList = new System.Collections.ArrayList();
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), container));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), floatingProperties));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), overlap));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), source));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), bidiSource));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), horizontalBands));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), verticalBands));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qui()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), quk()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qum()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qun()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qup()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), quq()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qur()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qus()));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", num), qut()));
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}

	/// <summary>
	/// Dxa and Nil widths are in twentieths of a point, so 1440 gives 72. Pct widths are in
	/// fiftieths of a percent, so 5000 gives 100 followed by the same label the default case
	/// returns alone. The float is converted with the current culture in the Pct case.
	/// </summary>
	internal static string FormatWidth(TableWidth.OmltableWidthPropertyType widthType, int width) {
		switch (widthType) {
			case TableWidth.OmltableWidthPropertyType.Nil:
			case TableWidth.OmltableWidthPropertyType.Dxa:
				return NumberFormatter2.FormatValue(width / 20f);
			case TableWidth.OmltableWidthPropertyType.Pct:
				return string.Concat(width / 50f, LanvoDex.Actions.PdfNamedAction.b("", 3));
			default:
				return LanvoDex.Actions.PdfNamedAction.b("", 3);
		}
	}

	/// <summary>
	/// Writes nothing when a non-empty name is passed. For a null or empty name it emits the
	/// floating settings, the width from qun, and then output from quk and quq, each only when
	/// present.
	/// </summary>
	internal void WriteContent(ElementWriter writer, RenderContext2 context, string name)  {
		if (name != null && name.Length > 0) {
			return;
		}
		if (floatingProperties != null) {
			floatingProperties.ApplyTo(writer, context);
		}
		if (qun() != null) {
			writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), FormatWidth(qun().lkk(), qun().lki().Number)));
		}
		if (quk() != null) {
			quk().wda(writer);
		}
		if (quq() != null) {
			quq().aeod(writer);
		}
	}

	internal enum WtableOverlapType : int {
		[System.ComponentModel.Description("Never")]
		Never = 0,
		[System.ComponentModel.Description("null value")]
		NullValue = 1,
	}
}
