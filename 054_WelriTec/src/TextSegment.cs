/*
 * Holds a piece of text with its runs, measured size and scale as public fields, and reports
 * whether it has any runs.
 */
using System;
using System.Drawing;

internal class TextSegment
{
    public TextRun2[] Runs;

    public string Text;

    public SizeF Size;

    public float Scale;

    public System.Boolean IsEmpty
    {
        get { return ((this.Runs == null) || (this.Runs.Length == 0)); }
    }

    public Int32 RunCount
    {
        get { return this.IsEmpty ? 0 : this.Runs.Length; }
    }

    public TextSegment()
    {
    }
}
