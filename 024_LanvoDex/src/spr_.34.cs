/*
 * Holds a bounds rectangle, a hashtable mapping spr᫄ objects to int values, and one spr᪶ value.
 * Position and center come from the rectangle, and most other overrides return fixed defaults.
 * Enumerating yields the hashtable's entries as DictionaryEntry items, but this object's own
 * IEnumerator members throw, so callers must go through GetEnumerator.
 */
using System;
using System.Collections;
using System.Drawing;

internal class spr៊ : dd, IEnumerable, System.Collections.IEnumerator
{
	internal spr៊()
	{
		dwz = new Hashtable();
		dwy = new spr᪶();
		dwx = RectangleF.Empty;
	}

	internal override PointF ᜂ()
	{
		return dwx.Location;
	}

	internal override void ᜀ(PointF A_0)
	{
		// Setting Location on the field moves the rectangle and keeps its size.
		dwx.Location = A_0;
	}

	internal override RectangleF ᜆ()
	{
		return dwx;
	}

	internal override string ᜋ()
	{
		return "";
	}

	internal override float ᜅ()
	{
		return 0f;
	}

	internal override PointF ᜑ()
	{
		RectangleF rectangleF = ᜆ();
		// The center is half the size added to the corner: bounds at (10, 20) sized 100 by 40 give
		// (60, 40).
		return new PointF(rectangleF.Width / 2f + ᜆ().X, ᜆ().Height / 2f + ᜆ().Y);
	}

	internal override float ᜍ()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string ᜏ()
	{
		return "";
	}

	internal override float ᜐ()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		return ᜁ().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		// Stepping is refused here; iteration uses the hashtable's enumerator from GetEnumerator.
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	bool System.Collections.IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
	}

	void System.Collections.IEnumerator.Reset()
	{
		Reset();
	}

	internal override void ᜀ(sprᱱ A_0)
	{
	}

	internal void ᜀ(spr᫄ A_0, int A_1)
	{
		// Hashtable.Add throws on a duplicate or null key, so each spr᫄ can be added once.
		ᜁ().Add(A_0, A_1);
	}

	internal spr᪶ ᜇ()
	{
		return dwy;
	}

	internal void ᜀ(spr᪶ A_0)
	{
		dwy = A_0;
	}

	internal override bool ᜎ()
	{
		return false;
	}

	public override object ᜄ()
	{
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	internal override float ᜉ()
	{
		return 0f;
	}

	internal override bool ᜊ()
	{
		return false;
	}

	internal Hashtable ᜁ()
	{
		return dwz;
	}
}
