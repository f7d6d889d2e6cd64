/*
 * Reads justification from paragraph and table property modifiers into one field that starts as
 * NullValue. TryApplySprm sets that field from an opcode and its operand. WriteJustification and
 * GetOperands later expose the field.
 */
using System;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class JustificationSprm : ElementBase
{
	internal enum WjcValue
	{
		[Description("left")]
		Left,
		[Description("center")]
		Center,
		[Description("right")]
		Right,
		[Description("both")]
		Both,
		[Description("medium-kashida")]
		Medium_kashida,
		[Description("distribute")]
		Distribute,
		[Description("list-tab")]
		List_tab,
		[Description("high-kashida")]
		High_kashida,
		[Description("low-kashida")]
		Low_kashida,
		[Description("thai-distribute")]
		Thai_distribute,
		[Description("null value")]
		NullValue
	}

	/// <summary>
	/// Stays NullValue until a recognised modifier sets it; WriteJustification handles that through
	/// its default case.
	/// </summary>
	private WjcValue justification = WjcValue.NullValue;

	public WjcValue Justification
	{
		get
		{
			return justification;
		}
		set
		{
			justification = value;
		}
	}

	/// <summary>
	/// Returns false only for opcodes other than sprmPJc80, sprmPJc, sprmTJc90 and sprmTJc. An
	/// unmapped operand value still returns true and leaves justification unchanged.
	/// </summary>
	internal bool TryApplySprm(Sprm sprm)
	{
		bool result = true;
		SprmEnum sprmEnum = (SprmEnum)sprm.GetOpcode().GetValue();
		if (sprmEnum <= SprmEnum.sprmPJc)
		{
			// The two paragraph opcodes read the same byte differently: 3 gives Low_kashida here
			// but Both under sprmPJc, and codes above 5 are ignored here.
			if (sprmEnum == SprmEnum.sprmPJc80)
			{
				switch (sprm.GetOperand()[0])
				{
				case 0:
					justification = WjcValue.Left;
					break;
				case 1:
					justification = WjcValue.Center;
					break;
				case 2:
					justification = WjcValue.Right;
					break;
				case 3:
					justification = WjcValue.Low_kashida;
					break;
				case 4:
					justification = WjcValue.Medium_kashida;
					break;
				case 5:
					justification = WjcValue.High_kashida;
					break;
				}
			}
			else if (sprmEnum == SprmEnum.sprmPJc)
			{
				switch (sprm.GetOperand()[0])
				{
				case 0:
					justification = WjcValue.Left;
					break;
				case 1:
					justification = WjcValue.Center;
					break;
				case 2:
					justification = WjcValue.Right;
					break;
				case 3:
					justification = WjcValue.Both;
					break;
				case 4:
					justification = WjcValue.Distribute;
					break;
				case 5:
					justification = WjcValue.List_tab;
					break;
				case 6:
					justification = WjcValue.High_kashida;
					break;
				case 7:
					justification = WjcValue.Low_kashida;
					break;
				case 8:
					justification = WjcValue.Thai_distribute;
					break;
				}
			}
			else
			{
				result = false;
			}
		}
		else if (sprmEnum == SprmEnum.sprmTJc90 || sprmEnum == SprmEnum.sprmTJc)
		{
			// Reads two operand bytes in machine byte order, so on a little-endian machine bytes
			// 01 00 give Center; only 0 to 2 are mapped.
			switch (BitConverter.ToUInt16(sprm.GetOperand(), 0))
			{
			case 0:
				justification = WjcValue.Left;
				break;
			case 1:
				justification = WjcValue.Center;
				break;
			case 2:
				justification = WjcValue.Right;
				break;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal void WriteJustification(ContentNode node)
	{
		// Both and Distribute share one value, and the default case covers NullValue and every
		// kashida, list-tab and Thai value.
		NodeAttribute attribute = new NodeAttribute(PdfNamedAction.b("", 8));
		switch (justification)
		{
		case WjcValue.Left:
			attribute.SetValue(PdfNamedAction.b("", 8));
			break;
		case WjcValue.Center:
			attribute.SetValue(PdfNamedAction.b("", 8));
			break;
		case WjcValue.Right:
			attribute.SetValue(PdfNamedAction.b("", 8));
			break;
		case WjcValue.Both:
		case WjcValue.Distribute:
			attribute.SetValue(PdfNamedAction.b("", 8));
			break;
		default:
			attribute.SetValue(PdfNamedAction.b("", 8));
			break;
		}
		node.AddItem(attribute);
		// Distribute alone adds a second attribute after the first.
		if (justification == WjcValue.Distribute)
		{
			node.AddItem(new NodeAttribute(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8)));
		}
	}

	public Operand[] GetOperands()
	{
		return new Operand[1]
		{
			new Operand(PdfNamedAction.b("", 11), justification)
		};
	}

	public ChildElement[] GetChildren()
	{
		return new ChildElement[0];
	}

	ChildElement[] ElementBase.GetChildren()
	{
		return GetChildren();
	}
}
