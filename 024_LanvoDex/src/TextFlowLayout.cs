using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Cut out lines according to the boundaries of the container.
/// </summary>
internal class TextFlowLayout : LayoutBase
{
    protected readonly IResultProvider context;

    /// <summary>
    /// the width of current line.
    /// </summary>
    protected double currentWidth;

    /// <summary>
    /// current index in spans.
    /// </summary>
    protected int position;

    /// <summary>
    /// the max width of the current line.
    /// </summary>
    protected double maxWidth;

    /// <summary>
    /// 当前行取到的弹性盒的列表
    /// </summary>
    protected ArrayList lines;

    /// <summary>
    /// 由tokenizer分词得到的弹性盒的列表
    /// </summary>
    protected ArrayList spans;

    /// <summary>
    /// 当前从哪个弹性盒开始
    /// </summary>
    protected int lineStart;

    public TextFlowLayout() : this((IResultProvider)null)
    {
    }

    public TextFlowLayout(IResultProvider context)
    {
        this.context = context;
    }

    /// <summary>
    /// 进行取行的动作
    /// </summary>
    /// <param name="tokenList">tokenization后的弹性盒子列表</param>
    /// <param name="requiredWidth">每行的最大宽度</param>
    /// <returns>ArrayList(简化弹性盒后的行数组)</returns>
    public ArrayList Layout(ArrayList tokenList, ITextWidth requiredWidth)
    {
        this.Reset(tokenList);
        while (this.position < this.spans.Count)
        {
            // Width is read again for every line, so each line can have its own maximum.
            this.maxWidth = requiredWidth.ᜀ();
            // TryConsumeBreak always takes at least one span while any remain, so the loop ends
            // and a span wider than maxWidth still gets a line of its own.
            if (!this.TryConsumeBreak() && !this.TryConsumeWord())
            {
                // Reached when the next span would overflow or spans ran out; trailing spaces join
                // this line so the next line does not start with them.
                this.SkipTrailingSpace();
            }
            this.CommitLine();
        }
        return this.lines;
    }

    /// <summary>
    /// 准备取弹性盒
    /// </summary>
    /// <param name="tokenList">tokenization后的弹性盒子列表</param>
    protected virtual void Reset(ArrayList tokenList)
    {
        this.lines = new ArrayList();
        // The list is kept by reference, not copied.
        this.spans = tokenList;
        this.lineStart = 0;
        this.position = 0;
        this.currentWidth = 0.0;
    }

    /// <summary>
    /// 将一个区域的弹性盒子列表（简化后）组成一个简化盒子
    /// </summary>
    private void CommitLine()
    {
        spr᫈ filteredList = new spr᫈(this.spans);
        filteredList.ᜀ(this.lineStart);
        filteredList.ᜃ(this.position);
        LineResult flexLine = new LineResult(this.maxWidth, filteredList, this.context, this);
        this.lines.Add(flexLine);
        // The next line begins at the first span not yet taken, and its width restarts at zero.
        this.lineStart = this.position;
        this.currentWidth = 0.0;
    }

    /// <summary>
    /// Takes leading spaces and the next span; stops at a line break.
    /// </summary>
    /// <returns>true if a line break was taken, otherwise false</returns>
    protected virtual bool TryConsumeBreak()
    {
        while (this.position < this.spans.Count)
        {
            spr᷒ element = (spr᷒)this.spans[this.position];
            // Width is added for every span taken here, a line break included.
            this.currentWidth = this.currentWidth + element.ᜁ();
            switch (element.SpanType())
            {
                case BasicLayoutSpanType.BreakLine:
                    {
                        this.position = this.position + 1;
                        return true;
                    }
                // Leading spaces are taken without checking the width.
                case BasicLayoutSpanType.Space:
                    {
                        this.position = this.position + 1;
                        break;
                    }
                // The first non-space span is taken even if it is wider than maxWidth.
                default:
                    {
                        this.position = this.position + 1;
                        return false;
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Takes spans while they fit into the line; stops at a line break.
    /// </summary>
    /// <returns>true if a line break was taken, otherwise false</returns>
    protected virtual bool TryConsumeWord()
    {
        while (position < spans.Count)
        {
            spr᷒ local = (spr᷒)spans[position];
            // A break ends the line without adding its width.
            if (local.SpanType() == BasicLayoutSpanType.BreakLine)
            {
                position++;
                return true;
            }
            // FitsWidth is true when the span would overflow; that span is left for the next line.
            // With maxWidth 100 and currentWidth 95, a span of 5 is taken and a span of 6 is left.
            if (this.FitsWidth(local.ᜁ()))
            {
                return false;
            }
            currentWidth = currentWidth + local.ᜁ();
            position++;
        }
        return false;
    }

    /// <summary>
    /// 跳过后面的空格弹性盒
    /// </summary>
    protected virtual void SkipTrailingSpace()
    {
        while (position < spans.Count)
        {
            spr᷒ local = (spr᷒)spans[position];
            if (local.SpanType() != BasicLayoutSpanType.Space)
            {
                return;
            }
            currentWidth = currentWidth + local.ᜁ();
            position++;
        }
    }

    /// <summary>
    /// 判断弹性盒加到当前行后是否超出最大宽度
    /// </summary>
    /// <param name="width">弹性盒宽度</param>
    /// <returns>如果超出返回true，否则返回false</returns>
    protected virtual bool FitsWidth(double width)
    {
        // Strict comparison, so a line that reaches exactly maxWidth still fits.
        return this.currentWidth + width > this.maxWidth;
    }
}
