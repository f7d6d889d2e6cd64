/*
 * Splits an ordered list of layout spans into lines no wider than a width taken from the
 * WidthProvider. It returns one ParagraphLayout2 per line, each viewing a range of the original
 * list. Transform resets the cursor state through Init, then repeats a cycle. TryConsumeSpace
 * takes leading spaces and the next other span regardless of width, CheckNewLine adds spans while
 * they fit or until a line break, FindWord pulls in trailing spaces, and addNewLine closes the
 * line at the cursor.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

class LineLayoutBuilder:IListTransformer, IListTransform 
{
    /// <summary>
    /// width of the current line
    /// </summary>
    protected double CurrentWidth;
    /// <summary>
    /// cur element index
    /// </summary>
    protected int CurrentIndex;
    /// <summary>
    /// line max width allowed
    /// </summary>
    protected double maxWidth;
    /// <summary>
    /// line list
    /// </summary>
    protected ArrayList lines;
    /// <summary>
    /// inner element list
    /// </summary>
    protected ArrayList sourceItems;
    /// <summary>
    /// line start element index
    /// </summary>
    protected int lineStartIndex;

    public ArrayList Transform(ArrayList curLine, WidthProvider parameters)
    { 

		Init(curLine);
		maxWidth = parameters.buildWidth();
		
		while (CurrentIndex < sourceItems.Count)
		{
            // A line break found by TryConsumeSpace ends the line at once, without calling
            // CheckNewLine. Example with maxWidth 10 and spans Word 4, Space 1, Word 4, Space 1,
            // Word 4: the first word gives width 4. CheckNewLine reaches 10 and stops before the
            // last word because 14 > 10. The first line holds four spans, and the last word forms
            // the second line.
            if (TryConsumeSpace() || CheckNewLine())
			{
                addNewLine();
				continue;
			}
            // This point is reached when a span did not fit. Spaces at the break stay on the
            // finished line, so the next line starts at a non-space span.
            FindWord();
            addNewLine();
		}
		if (CurrentIndex != lineStartIndex)
		{
            addNewLine();
		}
		return lines;
	}

    protected virtual void Init(ArrayList A_0)
    {
        lines = new ArrayList();
        sourceItems = A_0;
        lineStartIndex = 0;
        CurrentIndex = 0;
        CurrentWidth = 0;
    }

    private void addNewLine()
    {
        // The window spans from lineStartIndex up to the cursor. The line starts again from there,
        // with zero width.
        ArrayListWindow spanLite = new ArrayListWindow(sourceItems);
        spanLite.Seek(lineStartIndex);
        spanLite.EndOffset = CurrentIndex;
        ParagraphLayout2 line = new ParagraphLayout2(maxWidth, spanLite);
        lines.Add(line);
        lineStartIndex = CurrentIndex;
        CurrentWidth = 0;
    }

    protected virtual bool TryConsumeSpace()
    {
        while (CurrentIndex < sourceItems.Count)
        {
            ILayoutSpan cur = (ILayoutSpan)sourceItems[CurrentIndex];
            CurrentWidth += cur.Length();

            if (cur.SpanType == BasicLayoutSpanType.BreakLine)
            {
                CurrentIndex++;
                return true;
            }
            else if (cur.SpanType == BasicLayoutSpanType.Space)
            {
                CurrentIndex++;
            }
            else
            {
                // The first non-space span is taken even if it is wider than maxWidth. Every cycle
                // therefore consumes at least one span, and the loop always advances.
                CurrentIndex++;
                return false;
            }
        }
        return false;
    }


    protected virtual bool CheckNewLine()
    {
        while (CurrentIndex < sourceItems.Count)
        {
            ILayoutSpan cur = (ILayoutSpan)sourceItems[CurrentIndex];
            if (cur.SpanType == BasicLayoutSpanType.BreakLine)
            {
                CurrentIndex++;
                return true;
            }
            if (NeedNew(cur.Length()))
            {
                return false;
            }

            CurrentWidth += cur.Length();
            CurrentIndex++;
        }
        return false;
    }

    protected virtual void FindWord()
    {
        while (CurrentIndex < sourceItems.Count)
        {
            ILayoutSpan cur = (ILayoutSpan)sourceItems[CurrentIndex];
            if (cur.SpanType != BasicLayoutSpanType.Space)
            {
                return;
            }
            CurrentWidth += cur.Length();
            CurrentIndex++;
        }
    }

    protected virtual bool NeedNew(double A_0)
    {
        // The test is strictly greater, so a span that brings the width exactly to maxWidth still
        // fits.
        return ((CurrentWidth + A_0) > maxWidth);
    }
}
