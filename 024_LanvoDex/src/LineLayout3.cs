/*
 * Lays out one paragraph as lines of text and hands those lines to a Geometry or a layout tree.
 * Layout must run first: it splits the measurable context into tokens, then merges them into lines
 * using the font source's merger and a width limit. Until then Tokens is null and Words is empty.
 * Render and BuildContent only read the resulting line list, combining it with the context's
 * format for the font, brush, spacing and alignment.
 */
using System;
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LineLayout3 : Box2
{
    private readonly IMeasurable context;
    private readonly IFontSource fontSource;
    private ArrayList tokens;
    private ArrayList words = new ArrayList();
    public LineLayout3(IMeasurable context, IFontSource fontSource)
    {
        this.context = context;
        this.fontSource = fontSource;
    }
    public ArrayList Tokens
    {
        get { return tokens; }
    }
    public ArrayList Words
    {
        get { return words; }
    }
    public void Layout(double width)
    {
        TokenSplitter splitter = new TokenSplitter();
        tokens = splitter.Split(Context);
        IListMerger merger = fontSource.GetListMerger();
        IScalarSource widthSource = new OffsetValueSource(Context.GetFormat(), width);
        words = merger.Merge(tokens, widthSource);
    }
    public void Render(Geometry geometry)
    {
        RenderWords(geometry, false);
    }
    /// <summary>
    /// Every line is drawn with the same font and brush; only the vertical offset and the alignment
    /// vary by position.
    /// </summary>
    public void RenderWords(Geometry geometry, bool flag)
    {
        for (int index = 0; index < words.Count; index++)
        {
            IPointTransform line = (IPointTransform)words[index];
            double offset = GetLineOffset(index);
            geometry.AddLine(line, Context.GetFormat().GetFont(), offset, Context.GetFormat().GetBrush(), GetAlignment(index), flag);
        }
    }
    /// <summary>
    /// Later lines advance by the line spacing. The first line adds space-before only when it is
    /// non-negative: spacing 12 with space-before 6 gives 18. A negative space-before makes the
    /// first offset 0.
    /// </summary>
    private double GetLineOffset(int index)
    {
        if (index != 0)
        {
            return Context.GetFormat().GetLineSpacing();
        }
        if (Context.GetFormat().GetSpaceBefore() >= 0.0)
        {
            return Context.GetFormat().GetLineSpacing() + Context.GetFormat().GetSpaceBefore();
        }
        return 0.0;
    }
    /// <summary>
    /// The last line of a justified paragraph is left-aligned so it is not stretched; every other
    /// line keeps the format's alignment.
    /// </summary>
    private TextAlignment GetAlignment(int index)
    {
        if (index != words.Count - 1)
        {
            return Context.GetFormat().GetAlignment();
        }
        if (Context.GetFormat().GetAlignment() != TextAlignment.Justified)
        {
            return Context.GetFormat().GetAlignment();
        }
        return TextAlignment.Left;
    }
    /// <summary>
    /// Empty lines contribute no matrix.
    /// </summary>
    public TreeNode BuildContent()
    {
        LayoutElement2 element = new LayoutElement2();
        foreach (IPointTransform line in words)
        {
            if (!line.IsEmpty())
            {
                element.Add3(line.GetMatrix());
            }
        }
        return element;
    }
    public IMeasurable Context
    {
        get { return context; }
    }
}
