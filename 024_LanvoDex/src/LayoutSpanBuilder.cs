/*
 * Turns the items of an input line into an ordered list of spans: text contexts are split into
 * atomic elements that are grouped into spans, and break items become line-break spans. One shared
 * list is rebuilt on each BuildSpans call and filled by the helper methods in input order. The
 * last span in that list decides whether the next element joins it or starts a new span.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Tokenize a line of elements.
/// </summary>
internal class LayoutSpanBuilder
{
    /// <summary>
    /// 分词后的一个原子级元素块列表
    /// </summary>
    private ArrayList spans;

    /// <summary>
    /// 将Line类型转换为弹性盒列表
    /// </summary>
    public ArrayList BuildSpans(EvalInput input)
    {
        object element;
        // A new list is made on each call, so a list returned earlier is not changed by later
        // calls.
        this.spans = new ArrayList();
        foreach (LayoutItem item in input.ᜀ())
        {
            element = item;
            // Items that are neither LayoutContext nor BreakItem add nothing.
            if (element is LayoutContext)
            {
                this.AddTextSpans((LayoutContext)element);
            }
            else if (element is BreakItem)
            {
                this.AddLineBreak();
            }
        }
        return this.spans;
    }

    /// <summary>
    /// 为换行符新建一个弹性盒
    /// </summary>
    private void AddLineBreak()
    {
        this.spans.Add(new LineBreakSpan());
    }

    /// <summary>
    /// 将TextElement分词
    /// </summary>
    /// <param name="context"></param>
    private void AddTextSpans(LayoutContext context)
    {
        spr᷒ _item = null;
        // Starts from the last span already built, so the first element of this context can join a
        // span left by an earlier context.
        if (this.spans.Count > 0)
        {
            _item = (spr᷒)this.spans[this.spans.Count - 1];
        }
        foreach (ILayoutElement atomicElement in ElementLayoutBuilder.BuildElements(context))
        {
            // When no new span is needed, the element is appended to the current span, which is
            // then cast to sprᴘ.
            bool flag = this.StartsNewSpan(atomicElement, _item);
            if (flag)
            {
                if (atomicElement is SpaceToken)
                {
                    // A SpaceToken gets a LineBreakSpan that holds no element.
                    _item = this.CreateBreakSpan(atomicElement);
                }
                else
                {
                    sprᴘ span = this.CreateSpan(atomicElement);
                    span.ᜀ(atomicElement);
                    _item = span;
                }
            }
            else
            {
                ((sprᴘ)_item).ᜀ(atomicElement);
            }
        }
    }

    /// <summary>
    /// Decides whether an element starts a new span after the given span.
    /// </summary>
    /// <param name="element"></param>
    /// <param name="flexBox"></param>
    private bool StartsNewSpan(ILayoutElement element, spr᷒ flexBox)
    {
        if (flexBox == null)
        {
            return true;
        }
        if (flexBox.SpanType() == BasicLayoutSpanType.BreakLine)
        {
            return true;
        }
        if (flexBox.SpanType() == BasicLayoutSpanType.None && element.ᜆ() != TextTokenType.Word)
        {
            return true;
        }
        // Reached only for a non-null span that is not BreakLine: any span type other than Space
        // keeps the element, so a None span keeps Word elements.
        if (flexBox.SpanType() != BasicLayoutSpanType.Space)
        {
            return false;
        }
        // After a Space span, further spaces join it and any other token starts a new span.
        if (element.ᜆ() == TextTokenType.Space)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 为分词、空格、特殊字符元素新建一个弹性盒
    /// </summary>
    private sprᴘ CreateSpan(ILayoutElement element)
    {
        sprᴘ local1;
        switch (element.ᜆ())
        {
            case TextTokenType.Word:
                {
                    local1 = new WordSpanTypeProvider();
                    break;
                }
            case TextTokenType.SpecialSymbols:
                {
                    local1 = new sprΈ();
                    break;
                }
            case TextTokenType.Space:
                {
                    local1 = new sprΈ();
                    break;
                }
            // Token types other than Word, SpecialSymbols and Space throw.
            default:
                throw new ArgumentOutOfRangeException();
        }
        // The span is added before the caller appends its element, so the list keeps the order of
        // the input.
        this.spans.Add(local1);
        return local1;
    }

    /// <summary>
    /// 为换行符新建一个弹性盒
    /// </summary>
    /// <param name="element"></param>
    private spr᷒ CreateBreakSpan(ILayoutElement element)
    {
        spr᷒ local1 = new LineBreakSpan();
        this.spans.Add(local1);
        return local1;
    }
}
