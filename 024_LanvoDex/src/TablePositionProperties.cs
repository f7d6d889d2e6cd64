/*
 * Collects a table's floating-position settings from sprms and exposes them as element properties.
 * The caller passes sprms one by one to ApplySprm, which stores distances from text, absolute
 * positions and anchors from the sprm payloads. It reports through its return value whether it
 * used each one. BuildProperties then lists all stored values, including fields no sprm has set.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;

internal class TablePositionProperties : ElementBase
{
	private Twips leftFromText;
	private Twips rightFromText;
	private Twips topFromText;
	private Twips bottomFromText;
	private ProviderBase horizontalPosition;
	private ProviderBase verticalPosition;

	/// <summary>
	/// Anchors and alignments start at NullValue, so a table with no sprmTPc reports unset anchors
	/// rather than a default choice.
	/// </summary>
	private WAnchorValue verticalAnchor = WAnchorValue.NullValue;

	private WAnchorValue horizontalAnchor = WAnchorValue.NullValue;

	private WxAlignType horizontalAlignment = WxAlignType.NullValue;

	private WyAlignType verticalAlignment = WyAlignType.NullValue;

	/// <summary>
	/// Switches on the sprm's code. Each case overwrites one field, so a later sprm of the same
	/// kind replaces an earlier one. It returns true for the seven handled codes and false for all
	/// others, which leaves the fields untouched and lets the caller route the sprm elsewhere.
	/// </summary>
	internal bool ApplySprm(sprᵽ sprm)
	{
		SprmEnum sprmEnum = (SprmEnum)sprm.ᜀ().ᜀ();
		switch (sprmEnum)
		{
		case SprmEnum.sprmTDxaFromText:
		{
			// The distance and position cases read the first two payload bytes as an unsigned
			// 16-bit value, so the payload must hold at least two bytes.
			leftFromText = new Twips(BitConverter.ToUInt16(sprm.ᜃ(), 0));
			break;
		}
		case SprmEnum.sprmTDxaAbs:
		{
			horizontalPosition = new ProviderBase(BitConverter.ToUInt16(sprm.ᜃ(), 0));
			break;
		}
		case SprmEnum.sprmTDyaAbs:
		{
			verticalPosition = new ProviderBase(BitConverter.ToUInt16(sprm.ᜃ(), 0));
			break;
		}
		case SprmEnum.sprmTDxaFromTextRight:
		{
			rightFromText = new Twips(BitConverter.ToUInt16(sprm.ᜃ(), 0));
			break;
		}
		case SprmEnum.sprmTDyaFromText:
		{
			topFromText = new Twips(BitConverter.ToUInt16(sprm.ᜃ(), 0));
			break;
		}
		case SprmEnum.sprmTDyaFromTextBottom:
		{
			bottomFromText = new Twips(BitConverter.ToUInt16(sprm.ᜃ(), 0));
			break;
		}
		case SprmEnum.sprmTPc:
		{
			// Bits 7 to 6 select the horizontal anchor and bits 5 to 4 the vertical one. For
			// example, 0x90 gives (0x80 >> 6) = 2, which is Page horizontally, and (0x10 >> 4) =
			// 1, which is Page vertically.
			byte positionCode = sprm.ᜃ()[0];
			int horizontalCode = (positionCode & 0xC0) >> 6;
			int verticalCode = (positionCode & 0x30) >> 4;
			// A code of 3 matches no case, so the anchor keeps its previous value.
			switch (horizontalCode)
			{
			case 1:
				horizontalAnchor = WAnchorValue.Margin;
				break;
			case 0:
				horizontalAnchor = WAnchorValue.Text;
				break;
			case 2:
				horizontalAnchor = WAnchorValue.Page;
				break;
			}
			// The vertical codes map differently from the horizontal ones: 0 means Margin here but
			// Text horizontally, and 2 means Text here but Page horizontally.
			switch (verticalCode)
			{
			case 1:
				verticalAnchor = WAnchorValue.Page;
				break;
			case 0:
				verticalAnchor = WAnchorValue.Margin;
				break;
			case 2:
				verticalAnchor = WAnchorValue.Text;
				break;
			}
			break;
		}
		default:
		{
			return false;
		}
		}
		return true;
	}

	/// <summary>
	/// Returns ten entries in a fixed order. Distances and positions that no sprm set are passed as
	/// null, and anchors or alignments that no sprm set are passed as NullValue.
	/// </summary>
	public sprṀ[] BuildProperties()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.leftFromText));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.rightFromText));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.topFromText));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.bottomFromText));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.verticalAnchor));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.horizontalAnchor));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.horizontalAlignment));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.horizontalPosition));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.verticalAlignment));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 9), this.verticalPosition));
		return (sprṀ[])arrayList.ToArray(typeof(sprṀ));
	}

	sprṀ[] ElementBase.GetProperties()
	{
		return this.BuildProperties();
	}

	/// <summary>
	/// Returns an empty array rather than null, so this element never reports child elements.
	/// </summary>
	public spr᷏[] CreateChildren()
	{
		return new spr᷏[0];
	}

	spr᷏[] ElementBase.GetChildren()
	{
		return this.CreateChildren();
	}

	internal void WriteProperties(ContentNode node, sprṮ styles)
	{
	}
}
