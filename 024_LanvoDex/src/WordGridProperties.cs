/*
 * Holds a section's document-grid settings. ApplySprm reads the first two bytes of a recognised
 * sprm's operand as a 16-bit integer and stores a grid type, character spacing or line pitch.
 * GetModifiers then reports those three values, and the explicit ElementBase members forward to
 * GetModifiers and GetDescriptors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.Security;


internal class WordGridProperties : ElementBase
{
	internal enum WdocGridValue
	{
		[Description("default")]
		Default,
		[Description("lines")]
		Lines,
		[Description("lines-and-chars")]
		Lines_and_chars,
		[Description("snap-to-char")]
		Snap_to_chars,
		[Description("null value")]
		NullValue
	}

	/// <summary>
	/// Starts as NullValue, so a grid never set by a sprm can be told apart from an explicit
	/// Default.
	/// </summary>
	private WordGridProperties.WdocGridValue documentationGrid = WordGridProperties.WdocGridValue.NullValue;
	private MergeSpan linePitch;
	private MergeSpan charSpace;


	/// <summary>
	/// Returns true only for the three grid sprm codes; any other code changes nothing and returns
	/// false.
	/// </summary>
	internal bool ApplySprm(sprᵽ sprm)
	{
		switch (sprm.ᜀ().ᜀ())
		{
			case SprmEnum.sprmSClm:
				short gridType = BitConverter.ToInt16(sprm.ᜃ(), 0);
				// Operand 1 maps to Lines_and_chars and 2 to Lines, not the enum's declaration
				// order; values outside 0–3 keep the previous grid but still return true.
				if (gridType == 0)
					this.documentationGrid = WordGridProperties.WdocGridValue.Default;
				if (gridType == 1)
					this.documentationGrid = WordGridProperties.WdocGridValue.Lines_and_chars;
				if (gridType == 2)
					this.documentationGrid = WordGridProperties.WdocGridValue.Lines;
				if (gridType == 3)
					this.documentationGrid = WordGridProperties.WdocGridValue.Snap_to_chars;
				return true;
			case SprmEnum.sprmSDxtCharSpace:
				this.charSpace = new MergeSpan(BitConverter.ToInt16(sprm.ᜃ(), 0));
				return true;
			case SprmEnum.sprmSDyaLinePitch:
				this.linePitch = new MergeSpan(BitConverter.ToInt16(sprm.ᜃ(), 0));
				return true;
			default: return false;
		}
	}

	public sprṀ[] GetModifiers()
	{
		ArrayList list = new ArrayList();
		// Each entry holds one stored value in a fixed order: grid type, line pitch, character
		// spacing.
		list.Add(new sprṀ(PdfNamedAction.b("", 3), documentationGrid));
		list.Add(new sprṀ(PdfNamedAction.b("", 3), this.linePitch));
		list.Add(new sprṀ(PdfNamedAction.b("", 3), charSpace));
		return (sprṀ[])list.ToArray(typeof(sprṀ));
	}

	sprṀ[] ElementBase.ᜀ()
	{
		return this.GetModifiers();
	}

	public spr᷏[] GetDescriptors()
	{
		// This element has no descriptors, so a new empty array is returned on every call.
		return new spr᷏[0];
	}

	spr᷏[] ElementBase.ᜁ()
	{
		return this.GetDescriptors();
	}
}
