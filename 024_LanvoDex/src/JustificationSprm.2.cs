/// <summary>
/// Holds one justification setting read from a binary property record and writes it back out as
/// attributes. ReadJustification decodes the record's payload into value. WriteJustification turns
/// value into one attribute, or two for Distribute, on a WriteContext, and BuildAttributes exposes
/// value as an Enum. value starts as NullValue and stays that way until a recognised record sets
/// it.
/// </summary>
internal class JustificationSprm : ContentSpec
{
	/// <summary>
	/// Description attributes give each member a text form; NullValue marks that nothing has been
	/// read yet.
	/// </summary>
	internal enum WjcValue
	{
		[System.ComponentModel.Description("left")]
		Left,
		[System.ComponentModel.Description("center")]
		Center,
		[System.ComponentModel.Description("right")]
		Right,
		[System.ComponentModel.Description("both")]
		Both,
		[System.ComponentModel.Description("medium-kashida")]
		Medium_kashida,
		[System.ComponentModel.Description("distribute")]
		Distribute,
		[System.ComponentModel.Description("list-tab")]
		List_tab,
		[System.ComponentModel.Description("high-kashida")]
		High_kashida,
		[System.ComponentModel.Description("low-kashida")]
		Low_kashida,
		[System.ComponentModel.Description("thai-distribute")]
		Thai_distribute,
		[System.ComponentModel.Description("null value")]
		NullValue
	}

	private JustificationSprm.WjcValue value = JustificationSprm.WjcValue.NullValue;

	public JustificationSprm.WjcValue Value
	{
		get { return this.value; }
		set { this.value = value; }
	}

	/// <summary>
	/// Returns false only when the record kind is none of the four handled here; a handled kind
	/// whose payload value has no case still returns true but leaves value unchanged.
	/// </summary>
	internal bool ReadJustification(Sprm sprm)
	{
		bool result = true;
		LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprmEnum = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)sprm.Descriptor().ztu();
		switch (sprmEnum)
		{
		// The same byte means different things per kind: 3 gives Low_kashida here but Both under
		// sprmPJc, and 4 gives Medium_kashida here but Distribute there.
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc80:
			switch (sprm.Payload()[0])
			{
			case 0:
				value = JustificationSprm.WjcValue.Left;
				break;
			case 1:
				value = JustificationSprm.WjcValue.Center;
				break;
			case 2:
				value = JustificationSprm.WjcValue.Right;
				break;
			case 3:
				value = JustificationSprm.WjcValue.Low_kashida;
				break;
			case 4:
				value = JustificationSprm.WjcValue.Medium_kashida;
				break;
			case 5:
				value = JustificationSprm.WjcValue.High_kashida;
				break;
			}
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc:
			switch (sprm.Payload()[0])
			{
			case 0:
				value = JustificationSprm.WjcValue.Left;
				break;
			case 1:
				value = JustificationSprm.WjcValue.Center;
				break;
			case 2:
				value = JustificationSprm.WjcValue.Right;
				break;
			case 3:
				value = JustificationSprm.WjcValue.Both;
				break;
			case 4:
				value = JustificationSprm.WjcValue.Distribute;
				break;
			case 5:
				value = JustificationSprm.WjcValue.List_tab;
				break;
			case 6:
				value = JustificationSprm.WjcValue.High_kashida;
				break;
			case 7:
				value = JustificationSprm.WjcValue.Low_kashida;
				break;
			case 8:
				value = JustificationSprm.WjcValue.Thai_distribute;
				break;
			}
			break;
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc90:
		case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTJc:
			// Both table kinds read two bytes from offset 0 with BitConverter, so the payload must
			// hold at least two bytes, and only 0, 1 and 2 are mapped.
			switch (System.BitConverter.ToUInt16(sprm.Payload(), 0))
			{
			case 0:
				value = JustificationSprm.WjcValue.Left;
				break;
			case 1:
				value = JustificationSprm.WjcValue.Center;
				break;
			case 2:
				value = JustificationSprm.WjcValue.Right;
				break;
			}
			break;
		default:
			result = false;
			break;
		}
		return result;
	}

	internal void WriteJustification(WriteContext context)
	{
		int num = 6;
		XmlAttribute2 attribute = new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", num));
		// Both and Distribute share one branch, and every other value without its own case,
		// including the kashida members, List_tab, Thai_distribute and NullValue, falls to
		// default.
		switch (value)
		{
		case JustificationSprm.WjcValue.Left:
			attribute.agdh(LanvoDex.Actions.PdfNamedAction.b("", num));
			break;
		case JustificationSprm.WjcValue.Center:
			attribute.agdh(LanvoDex.Actions.PdfNamedAction.b("", num));
			break;
		case JustificationSprm.WjcValue.Right:
			attribute.agdh(LanvoDex.Actions.PdfNamedAction.b("", num));
			break;
		case JustificationSprm.WjcValue.Both:
		case JustificationSprm.WjcValue.Distribute:
			attribute.agdh(LanvoDex.Actions.PdfNamedAction.b("", num));
			break;
		default:
			attribute.agdh(LanvoDex.Actions.PdfNamedAction.b("", num));
			break;
		}
		context.ajsz(attribute);
		// Distribute alone gets a second attribute, added after the first one.
		if (value == JustificationSprm.WjcValue.Distribute)
		{
			context.ajsz(new XmlAttribute2(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num)));
		}
	}

	public AttributeEntry[] BuildAttributes()
	{
		int num = 13;
		return new AttributeEntry[1]
		{
			new AttributeEntry(LanvoDex.Actions.PdfNamedAction.b("", num), (System.Enum)value)
		};
	}

	public ChildElement[] BuildEmptyChildren()
	{
		return new ChildElement[0];
	}
}
