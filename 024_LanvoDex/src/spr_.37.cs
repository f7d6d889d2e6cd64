/*
 * Holds a Hashtable that maps spr᫋ keys to int values, a replaceable spr᪼ object and a bounding
 * rectangle. Most overrides return fixed defaults: empty strings, zero floats, 1 from ᜐ, false
 * flags and an undefined font style. Enumerating goes through GetEnumerator over the table's
 * entries. MoveNext, Reset and ᜄ throw InvalidOperationException, so the object itself can't be
 * stepped as an enumerator.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
internal class spr៑ : sprῴ, IEnumerable, IEnumerator
{
	private Hashtable table;
	private spr᪼ details;
	private RectangleF bounds;
	internal spr៑()
	{
		this.table = new Hashtable();
		this.details = new spr᪼();
		this.bounds = RectangleF.Empty;
	}
	internal override PointF ᜂ()
	{
		return this.bounds.Location;
	}
	internal override void ᜀ(PointF A_0)
	{
		// Moves only the location; the width and height of the bounds stay as they were.
		this.bounds.Location = A_0;
	}
	internal override RectangleF ᜆ()
	{
		return this.bounds;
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
		// Centre of the bounds, e.g. X 10 and width 20 give 20.
		return new PointF(this.ᜆ().Width / 2f + this.ᜆ().X, this.ᜆ().Height / 2f + this.ᜆ().Y);
	}
	internal override float ᜍ()
	{
		return 0f;
	}
	internal override FontStyle ᜈ()
	{
		return FontStyle.Undefined;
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
		return this.ᜁ().GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((sprῴ)this).GetEnumerator();
	}
	public override bool MoveNext()
	{
		throw new InvalidOperationException(PdfNamedAction.b("∏", 19));
	}
	bool IEnumerator.MoveNext()
	{
		return ((sprῴ)this).MoveNext();
	}
	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.b("∏", 0));
	}
	void IEnumerator.Reset()
	{
		((sprῴ)this).Reset();
	}
	internal override void ᜀ(sprᱶ A_0)
	{
	}
	internal void ᜀ(spr᫋ A_0, int A_1)
	{
		// Hashtable.Add throws if the key is already present or null.
		this.ᜁ().Add(A_0, A_1);
	}
	internal spr᪼ ᜇ()
	{
		return this.details;
	}
	internal void ᜀ(spr᪼ A_0)
	{
		this.details = A_0;
	}
	internal override bool ᜎ()
	{
		return false;
	}
	public override object ᜄ()
	{
		throw new InvalidOperationException(PdfNamedAction.b("えきくけぐげこごさ", 15));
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
		return this.table;
	}
}
