/*
 * Groups a run of layout elements with the superscript and subscript elements attached to it, and
 * turns them into one unit for bounds, rendering, font style and text output. Main elements live
 * in the inherited list, while superscripts and subscripts go into two lazily created lists that
 * are guarded by flags. Every change to the contents recomputes a cached union rectangle.
 * BuildFragments flattens all three lists into sorted text fragments and images, then joins
 * adjacent fragments with computed spacing. The font style is cached and recalculated lazily after
 * the contents change.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// 带上标和下标的文本元素
/// </summary>
internal class StyledTextGroup : ElementList
{
    #region 字段
    /// <summary>
    /// 字体风格所占比例的阈值
    /// </summary>
    private static float sizeThreshold = 0.7f;
    /// <summary>
    /// 文本片段的比较器
    /// </summary>
    private static IComparer fragmentComparer = TextFragment.CreateComparer();
    /// <summary>
    /// Set true by AddSuperscript; every read of the superscripts list checks this flag first,
    /// since the list stays null until the first superscript is added.
    /// </summary>
    private bool hasSuperscripts;
    /// <summary>
    /// Set true by AddSubscript; it guards the subscripts list the same way hasSuperscripts guards
    /// superscripts.
    /// </summary>
    private bool hasSubscripts;
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// Cached union of the main elements' box and all superscript and subscript boxes;
    /// CalculateBounds rebuilds it and the Location setter shifts it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed; the Style getter then calls CalculateFontStyle and stores
    /// the result here.
    /// </summary>
    private FontStyle fontStyle;
    #endregion

    #region 构造函数
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="elements">元素集合</param>
    internal StyledTextGroup(ElementList elements)
    {
        // Bounds are recomputed after each element is added, so the cache is current at every step
        // of the loop.
        for (int i = 0; i < elements.Count; i++)
        {
            ((IElementSink)this).Add(elements.ElementAt(i));
            CalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="sequence">元素序列</param>
    internal StyledTextGroup(ElementSequence sequence)
    {
        foreach (ElementWrapper wrapper in sequence)
        {
            ((IElementSink)this).Add(wrapper.Element);
            // Each wrapper is released only after its element has been added to this group.
            wrapper.Release();
            CalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="lineElements">元素集合</param>
    internal StyledTextGroup(ArrayList lineElements)
        : base(lineElements)
    {
        // The base constructor has already filled the list, so a single recalculation covers every
        // element.
        CalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="textElement">文本元素</param>
    internal StyledTextGroup(TextElement textElement)
        : base(textElement)
    {
        CalculateBounds();
        fontStyle = FontStyle.Undefined;
    }
    #endregion

    #region 方法

    #region 绘制
    /// <summary>
    /// 绘制元素及其上标、下标的边界
    /// </summary>
    /// <param name="context">绘制上下文</param>
    internal override void Render(RenderContext context)
    {
        // The main elements draw first and their boxes second, so subscripts and then superscripts
        // are painted over them, each with its own pen.
        base.Render(context);
        BoundsPainter.Draw(context, Bounds, BoundsPainter.TextPen);
        if (hasSubscripts)
        {
            subscripts.Render(context);
            BoundsPainter.Draw(context, subscripts.Bounds, BoundsPainter.SubscriptPen);
        }
        if (hasSuperscripts)
        {
            superscripts.Render(context);
            BoundsPainter.Draw(context, superscripts.Bounds, BoundsPainter.SuperscriptPen);
        }
    }
    #endregion

    #region 加入元素
    /// <summary>
    /// 加入元素，不能加入时返回false
    /// </summary>
    /// <param name="element">元素</param>
    /// <returns></returns>
    internal override bool CanContain(LayoutElement element)
    {
        // Text and image elements are passed to the base check and leave result true; only
        // unrecognised element types set it false.
        bool result = true;
        if (element is TextElement || element is ImageElement)
        {
            base.CanContain(element);
        }
        else
        {
            StyledTextGroup group = element as StyledTextGroup;
            if (group != null)
            {
                // Another group is merged piece by piece: its main elements join this main list,
                // and its subscripts and superscripts go through AddSubscript and AddSuperscript
                // so this group's flags and lists get set up.
                for (int i = 0; i < group.Count; i++)
                    ((IElementSink)this).Add(group.ElementAt(i));
                if (group.hasSubscripts)
                {
                    for (int i = 0; i < group.subscripts.Count; i++)
                        AddSubscript(group.subscripts.ElementAt(i));
                }
                if (group.hasSuperscripts)
                {
                    for (int i = 0; i < group.superscripts.Count; i++)
                        AddSuperscript(group.superscripts.ElementAt(i));
                }
            }
            else
            {
                // Plain lists and element groups are unpacked, and their elements join the main
                // list with no superscript or subscript role.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementWrapper wrapper in list)
                        ((IElementSink)this).Add(wrapper.Element);
                }
                else
                {
                    ElementGroup elementGroup = element as ElementGroup;
                    if (elementGroup != null)
                    {
                        foreach (ElementWrapper wrapper in elementGroup)
                            ((IElementSink)this).Add(wrapper.Element);
                    }
                    else
                    {
                        // Unsupported types leave the group unchanged, and neither bounds nor font
                        // style are touched.
                        result = false;
                    }
                }
            }
        }
        if (result)
        {
            CalculateBounds();
            // New content can change the style mix, so the cached style is cleared and the next
            // Style read recomputes it.
            fontStyle = FontStyle.Undefined;
        }
        return result;
    }
    #endregion

    #region 加入上标
    /// <summary>
    /// 加入上标
    /// </summary>
    /// <param name="element">上标元素</param>
    internal void AddSuperscript(LayoutElement element)
    {
        // The list is created on first use, and every later call appends to that same list.
        hasSuperscripts = true;
        if (superscripts == null)
            superscripts = new ElementList();
        if (element is TextElement)
        {
            ((IElementSink)superscripts).Add(element);
        }
        else if (element is StyledTextGroup)
        {
            // A nested group is flattened: its main, subscript and superscript elements all become
            // superscripts here, so their own roles are lost.
            StyledTextGroup group = (StyledTextGroup)element;
            for (int i = 0; i < group.Count; i++)
                ((IElementSink)superscripts).Add(group.ElementAt(i));
            if (group.hasSubscripts)
            {
                for (int i = 0; i < group.subscripts.Count; i++)
                    ((IElementSink)superscripts).Add(group.subscripts.ElementAt(i));
            }
            if (group.hasSuperscripts)
            {
                for (int i = 0; i < group.superscripts.Count; i++)
                    ((IElementSink)superscripts).Add(group.superscripts.ElementAt(i));
            }
        }
        else
        {
            // Only TextElement and StyledTextGroup are accepted; any other type throws.
            throw new InvalidOperationException("");
        }
        CalculateBounds();
    }
    #endregion

    #region 加入下标
    /// <summary>
    /// 加入下标
    /// </summary>
    /// <param name="element">下标元素</param>
    internal void AddSubscript(LayoutElement element)
    {
        // Mirrors AddSuperscript. A nested group's main, subscript and superscript elements all
        // become subscripts of this group.
        hasSubscripts = true;
        if (subscripts == null)
            subscripts = new ElementList();
        if (element is TextElement)
        {
            ((IElementSink)subscripts).Add(element);
        }
        else if (element is StyledTextGroup)
        {
            StyledTextGroup group = (StyledTextGroup)element;
            for (int i = 0; i < group.Count; i++)
                ((IElementSink)subscripts).Add(group.ElementAt(i));
            if (group.hasSubscripts)
            {
                for (int i = 0; i < group.subscripts.Count; i++)
                    ((IElementSink)subscripts).Add(group.subscripts.ElementAt(i));
            }
            if (group.hasSuperscripts)
            {
                for (int i = 0; i < group.superscripts.Count; i++)
                    ((IElementSink)subscripts).Add(group.superscripts.ElementAt(i));
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        CalculateBounds();
    }
    #endregion

    #region 计算边界
    /// <summary>
    /// 计算包含上标和下标的边界
    /// </summary>
    private void CalculateBounds()
    {
        // The base recalculation refreshes boundingBox, which seeds the union before the attached
        // elements widen it.
        base.RecalculateBounds();
        bounds = boundingBox.ToRectangle();
        // Superscripts can only push the box up, left or right, never down. For example, a box
        // with Top 10 and Height 20 meeting a superscript with Top 4 becomes Top 4 and Height 26,
        // so the Bottom stays at 30.
        if (hasSuperscripts)
        {
            for (int i = 0; i < superscripts.Count; i++)
            {
                RectangleF elementBounds = superscripts.ElementAt(i).Bounds;
                if (bounds.Top > elementBounds.Top)
                {
                    // Height is grown before Y is moved, so the old Top is still available to
                    // measure how far the box has to grow.
                    bounds.Height = bounds.Height + (bounds.Top - elementBounds.Top);
                    bounds.Y = elementBounds.Y;
                }
                if (bounds.Left > elementBounds.Left)
                {
                    bounds.Width = bounds.Width + (bounds.Left - elementBounds.Left);
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right)
                {
                    bounds.Width = bounds.Width + (elementBounds.Right - bounds.Right);
                }
            }
        }
        // Subscripts can only push the box down, left or right, never up. Growing Height alone
        // moves Bottom while Top stays fixed.
        if (hasSubscripts)
        {
            for (int i = 0; i < subscripts.Count; i++)
            {
                RectangleF elementBounds = subscripts.ElementAt(i).Bounds;
                if (bounds.Bottom < elementBounds.Bottom)
                {
                    bounds.Height = bounds.Height + (elementBounds.Bottom - bounds.Bottom);
                }
                if (bounds.Left > elementBounds.Left)
                {
                    bounds.Width = bounds.Width + (bounds.Left - elementBounds.Left);
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right)
                {
                    bounds.Width = bounds.Width + (elementBounds.Right - bounds.Right);
                }
            }
        }
    }
    #endregion

    #region 计算字体属性
    /// <summary>
    /// 计算字体属性
    /// </summary>
    private void CalculateFontStyle()
    {
        // Counts characters per style in slots 0 Regular, 1 Bold and 2 Italic. An element with
        // both Bold and Italic flags adds its length to both slots, so the shares can add up to
        // more than 1.
        float[] TypeChar = new float[3];//0正 1粗 2斜
        int totalLength = 0;
        for (int i = 0; i < Count; i++)
        {
            LayoutElement element = ElementAt(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
                TypeChar[0] += element.Text.Length;
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
                TypeChar[1] += element.Text.Length;
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
                TypeChar[2] += element.Text.Length;
            totalLength += element.Text.Length;
        }
        // Turns each count into a share of all characters in the main list; superscripts and
        // subscripts are not counted.
        for (int i = 0; i < 3; i++)
            TypeChar[i] /= totalLength;
        bool isChanged = false;
        for (int i = 0; i < 3; i++)
        {
            // Every style over the threshold is ORed into fontStyle, so more than one can be set
            // at once, and the ORs build on whatever value fontStyle held when the method began.
            if (TypeChar[i] > sizeThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        isChanged = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        isChanged = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        isChanged = true;
                        break;
                }
            }
        }
        // If no style passes the threshold, for example 5 bold and 5 regular characters giving 0.5
        // each, the group is reported as Mixed.
        if (!isChanged)
            fontStyle = FontStyle.Mixed;
    }
    #endregion

    #region 生成文本片段
    /// <summary>
    /// 生成文本片段，片段之间用空格补齐
    /// </summary>
    /// <param name="option">传给文本片段的选项</param>
    /// <param name="recognitionMode">识别模式</param>
    /// <param name="lineStart">行的起始坐标</param>
    /// <param name="spaceWidth">空格宽度</param>
    /// <returns></returns>
    internal ArrayList BuildFragments(bool option, RecognitionMode recognitionMode, float lineStart, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        // An empty group yields an empty list without collecting fragments.
        if (IsEmpty)
            return result;
        // Fragments come back sorted by fragmentComparer, with superscript, subscript and main
        // text interleaved by position and images mixed in.
        ArrayList fragments = CollectFragments(option);
        StringBuilder sb = new StringBuilder(Count);
        TextFragment current = null;
        TextFragment previous = null;
        // padding counts the spacing characters inserted into the fragment being built, and is
        // added to its PaddingCount when that fragment is emitted.
        int padding = 0;
        // The same remainder variable is passed by reference into every GetSpacing call, so each
        // call can use what the previous one left over.
        float remainder = 0f;
        for (int index = 0; index < fragments.Count; index++)
        {
            TextFragment fragment = fragments[index] as TextFragment;
            if (fragment != null)
            {
                // Only the very first fragment gets leading spaces, measured from the start of the
                // line.
                if (index == 0)
                {
                    string leading = fragment.GetSpacing(lineStart, spaceWidth, ref remainder);
                    if (leading.Length > 0)
                        fragment.Text = leading + fragment.Text;
                }
                if (current != null)
                {
                    // The previous fragment's text and the gap up to the new fragment's position
                    // are added to the text being built.
                    sb.Append(current.Text);
                    string gap = fragment.GetSpacing(current.X + current.Size.Width, spaceWidth, ref remainder);
                    padding += gap.Length;
                    if (gap.Length > 0)
                        sb.Append(gap);
                    // While fragments continue one another, the text keeps building; a break emits
                    // the accumulated text under the older fragment and starts a new run.
                    if (!fragment.ContinuesFrom(current))
                    {
                        current.Text = sb.ToString();
                        current.PaddingCount = current.PaddingCount + padding;
                        sb.Length = 0;
                        padding = 0;
                        // A superscript or subscript fragment that ends a run takes the anchor of
                        // the fragment that follows it.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                            current.Anchor = fragment.Anchor;
                        result.Add(current);
                    }
                }
            }
            else
            {
                ImageElement image = fragments[index] as ImageElement;
                if (image != null)
                {
                    if (current != null)
                    {
                        sb.Append(current.Text);
                        // Spacing before an image is added only in Default recognition mode.
                        if (recognitionMode == RecognitionMode.Default)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = image.Bounds.Right - current.Bounds.Right;
                            float charWidth = current.CharWidth;
                            // The distance between right edges is converted into character widths.
                            // For example, with a distance of 27 and a CharWidth of 10 the ratio
                            // is 2.7, whole is 2, and since the 0.7 remainder exceeds 0.6 three
                            // spaces are added. A ratio of 2.5 gives two spaces, and any ratio of
                            // 0.6 or less gives none.
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaceCount = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < spaceCount; i++)
                                    spaces.Append(' ');
                            }
                            sb.Append(spaces.ToString());
                        }
                        current.Text = sb.ToString();
                        current.PaddingCount = current.PaddingCount + padding;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                            current.Anchor = fragment.Anchor;
                        result.Add(current);
                    }
                    // An image ends the current run, so the image goes into the output on its own
                    // and all run state is reset.
                    previous = null;
                    current = null;
                    result.Add(image);
                    sb.Length = 0;
                    padding = 0;
                }
            }
            if (current != null)
                previous = current;
            // For an image entry fragment is null, so current becomes null and the next text
            // fragment starts a new run.
            current = fragment;
        }
        if (current == null)
            return result;
        // Flushes the run that is still open when the loop ends: the pending text, spacing
        // measured with the previous fragment, and the last fragment's own text are joined into
        // the last fragment.
        if (sb.Length != 0 && previous != null)
        {
            string tail = previous.GetSpacing(current.X + current.Size.Width, spaceWidth, ref remainder);
            // An empty tail still adds one to padding.
            if (tail == "")
                padding++;
            current.PaddingCount = current.PaddingCount + padding;
            current.Text = string.Concat(sb.ToString(), tail, current.Text);
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// 收集上标、下标和正文的片段并排序
    /// </summary>
    /// <param name="option">传给文本片段的选项</param>
    /// <returns></returns>
    private ArrayList CollectFragments(bool option)
    {
        ArrayList fragments = new ArrayList();
        // Superscripts and subscripts only contribute TextElements; images come only from the main
        // list.
        if (hasSuperscripts)
        {
            foreach (ElementWrapper wrapper in superscripts)
            {
                TextElement textElement = wrapper.Element as TextElement;
                if (textElement != null)
                    fragments.Add(new TextFragment(textElement, option, SuperscriptStateEnum.Superscript));
            }
        }
        if (hasSubscripts)
        {
            foreach (ElementWrapper wrapper in subscripts)
            {
                TextElement textElement = wrapper.Element as TextElement;
                if (textElement != null)
                    fragments.Add(new TextFragment(textElement, option, SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ElementWrapper wrapper in this)
        {
            TextElement textElement = wrapper.Element as TextElement;
            if (textElement != null)
            {
                fragments.Add(new TextFragment(textElement, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageElement image = wrapper.Element as ImageElement;
                if (image != null)
                    fragments.Add(image);
            }
        }
        // The order in which fragments were added is not kept; the comparer alone decides the
        // final order.
        fragments.Sort(fragmentComparer);
        return fragments;
    }
    #endregion

    #endregion

    #region 属性

    #region 获取矩形区域
    /// <summary>
    /// 矩形区域
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            // Returns the cached union, so the value covers superscripts and subscripts, not only
            // the main elements.
            return bounds;
        }
    }
    #endregion

    #region 获取上标和下标元素
    /// <summary>
    /// 下标和上标元素的序列
    /// </summary>
    internal ElementSequence FlattenedElements
    {
        get
        {
            // Holds only the attached elements, subscripts first and then superscripts; the main
            // elements are left out.
            ElementSequence sequence = new ElementSequence();
            if (hasSubscripts)
            {
                foreach (ElementWrapper wrapper in subscripts)
                    sequence.Append(wrapper);
            }
            if (hasSuperscripts)
            {
                foreach (ElementWrapper wrapper in superscripts)
                    sequence.Append(wrapper);
            }
            return sequence;
        }
    }
    #endregion

    #region 转换为文本
    /// <summary>
    /// 按位置排序后的文本
    /// </summary>
    internal override string Text
    {
        get
        {
            // Without superscripts or subscripts, the base text is returned unchanged.
            if (!(hasSubscripts | hasSuperscripts))
                return base.Text;
            ArrayList lineElementList = new ArrayList();
            for (int i = 0; i < Count; i++)
                lineElementList.Add(ElementAt(i));
            if (hasSubscripts)
            {
                for (int i = 0; i < subscripts.Count; i++)
                    lineElementList.Add(subscripts.ElementAt(i));
            }
            if (hasSuperscripts)
            {
                for (int i = 0; i < superscripts.Count; i++)
                    lineElementList.Add(superscripts.ElementAt(i));
            }
            // Main, subscript and superscript elements are put into one list and sorted by
            // position before joining, so their text comes out in reading order rather than list
            // order.
            ElementSorter.Sort(lineElementList);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lineElementList.Count; i++)
                sb.Append(((LayoutElement)lineElementList[i]).Text);
            // A line break is appended only on this merged path.
            sb.Append(Environment.NewLine);
            return sb.ToString();
        }
    }
    #endregion

    #region 获取内容区域
    /// <summary>
    /// 内容区域
    /// </summary>
    internal new RectangleF ContentBounds
    {
        get
        {
            // Hides the base member with new rather than overriding it, and returns the base
            // value, which leaves out the attached elements.
            return base.ContentBounds;
        }
    }
    #endregion

    #region 获取文本元素的字体风格
    /// <summary>
    /// 字体风格
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            // The style is computed lazily the first time it is read after the group was built or
            // changed through CanContain.
            if (fontStyle == FontStyle.Undefined)
                CalculateFontStyle();
            return fontStyle;
        }
    }
    #endregion

    #region 获取或设置文本在XY轴方向的起始坐标
    /// <summary>
    /// XY轴方向的坐标
    /// </summary>
    internal override PointF Location
    {
        get
        {
            // With no main elements, the location of the first subscript is used, then that of the
            // first superscript; if all three lists are empty the getter throws.
            if (Count != 0)
                return base.Location;
            if (hasSubscripts)
                return subscripts.ElementAt(0).Location;
            if (hasSuperscripts)
                return superscripts.ElementAt(0).Location;
            throw new InvalidOperationException("Character element is empty!");
        }
        set
        {
            // The offset is measured from the main elements' location, and all three lists are
            // shifted by the same amount so they keep their relative placement.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (hasSubscripts)
                subscripts.Offset(offset);
            if (hasSuperscripts)
                superscripts.Offset(offset);
            // The cached union is not recalculated here, so it is moved by the same offset to stay
            // in step with the moved elements.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }
    #endregion

    #region 获取是否有下标
    /// <summary>
    /// 是否有下标
    /// </summary>
    internal bool IsSubscripted
    {
        get
        {
            // True after any AddSubscript call, including one reached while merging another group
            // through CanContain.
            return hasSubscripts;
        }
    }
    #endregion

    #region 获取是否有上标
    /// <summary>
    /// 是否有上标
    /// </summary>
    internal bool IsSuperscripted
    {
        get
        {
            // True after any AddSuperscript call, including one reached while merging another
            // group through CanContain.
            return hasSuperscripts;
        }
    }
    #endregion

    #endregion
}
