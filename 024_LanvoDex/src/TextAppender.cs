/*
 * Gathers text in a StringBuilder: each set call appends its value through a format string, Text
 * returns everything appended so far, and both flags always report true.
 */
using System.Text;
using LanvoDex.Actions;

internal class TextAppender : IFlaggedValue
{
	private StringBuilder builder = new StringBuilder();
	public string Text()
	{
		return builder.ToString();
	}
	public bool IsSet()
	{
		return true;
	}
	public bool IsAlternateSet()
	{
		return true;
	}
	public void SetRaw(string value)
	{
		builder.AppendFormat(PdfNamedAction.b("屁崣元䝻箽䙿顁铃闅肇簉匋⁍⅏⅑≓∕≗⑙⍛⁝❟⇡♣⍥★⍩℟", 10), value);
	}
	public void SetAlternateRaw(string value)
	{
		builder.AppendFormat(PdfNamedAction.b("屁崣元䝻箽䙿顁铃闅肇簉匋≍≏", 2), value);
	}
}
