/*
 * An annotation that holds a point and a label text with its first leading whitespace character
 * removed; visitors reach it through Accept.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal class PointLabel : Annotation
{
    public PointLabel(PointF second_point, string named_action)
    {
        _second_point = PointF.Empty;
        _second_point = second_point;
        // A null name fails here, since Regex.Replace rejects null input.
        _uri = Sanitize(named_action);
    }

    public PointF Position
    {
        get { return _second_point; }
        set { _second_point = value; }
    }

    public string Label
    {
        get { return _uri; }
    }

    public bool HasLeadingMark
    {
        get { return _uri.StartsWith("http"); }
    }

    public override void Accept(Visitor visitor)
    {
        visitor.Visit(this);
    }

    internal static string Sanitize(string name)
    {
        // Because ^\s has no quantifier, only one whitespace character is removed: "  Go" becomes
        // " Go".
        Regex regex = new Regex(@"^\s");
        return regex.Replace(name, @"");
    }

    private PointF _second_point;
    private string _uri;
}
