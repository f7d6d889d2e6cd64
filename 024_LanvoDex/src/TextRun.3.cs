/*
 * Holds text, its length and an IHandleContext.
 */
using System.Drawing.Drawing2D;

internal struct TextRun
{
	public string Text;
	public int Length;
	public IHandleContext size;
}
