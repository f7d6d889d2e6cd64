/*
 * Groups page layout elements into a section of lines and measures how those lines are spaced.
 * ContainerSection.ProcessElement routes each incoming element by type. Styled or text elements
 * that overlap the section strongly are merged into an existing StyledElement at the same height,
 * or else added as entries. Nested containers are flattened, and plain TextElements are wrapped
 * before being routed again. The spacing methods then read line Y positions to derive gaps, a mean
 * spacing and a line height, with parent-section and element-height fallbacks. LayoutFrame is a
 * fixed-style element whose enumeration yields the key-to-integer pairs stored by Register.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ContainerSection : LayoutContainer {
    /// <summary>
    /// Minimum overlap ratio (0.75) that a styled or text element must reach, in either direction,
    /// before it can be merged into an existing entry.
    /// </summary>
    private static float Threshold;
    private static float Tolerance;
    static ContainerSection() {
        Threshold = 0.75f;
        Tolerance = 1.5f;
    }
    /// <summary>
    /// The base layout runs first, and the section outline is then drawn over its bounds with
    /// SectionPen.
    /// </summary>
    internal override void ApplyLayout(RenderContext A_0) {
        base.ApplyLayout(A_0);
        RenderHelper.DrawRectangle(A_0, Bounds(), RenderHelper.SectionPen);
    }
    /// <summary>
    /// Returns true for every element kind it recognizes and false only when the element is none of
    /// them, in which case nothing is added.
    /// </summary>
    internal override bool ProcessElement(LayoutElement A_0) {
        bool result = true;
        if (A_0 is StyledElement || A_0 is TextElement2)
        {
            // The ratio is checked in both argument orders, so either element mostly covering the
            // other qualifies.
            if (GeometryHelper.OverlapRatio(A_0, this) >= Threshold || GeometryHelper.OverlapRatio(this, A_0) >= Threshold)
            {
                bool flag = false;
                // The first entry whose location Y and bounds Y are both close to the new
                // element's, and which is a StyledElement, absorbs it; the break limits this to
                // one merge.
                foreach (ElementEntry entry in this)
                {
                    PointF pointF = entry.Element().Location();
                    if (!GeometryHelper.AreClose(pointF.Y, A_0.Location().Y))
                    {
                        continue;
                    }
                    RectangleF rectangle = entry.Element().Bounds();
                    if (!GeometryHelper.AreClose(rectangle.Y, A_0.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (!(entry.Element() is StyledElement))
                    {
                        continue;
                    }
                    ((StyledElement)entry.Element()).ProcessElement(A_0);
                    flag = true;
                    break;
                }
                // When no entry matched, the base class adds the element as its own entry.
                if (!flag)
                {
                    base.ProcessElement(A_0);
                }
            }
            else
            {
                base.ProcessElement(A_0);
            }
            return result;
        }
        // A nested section is flattened: each child re-enters ProcessElement, so its own type
        // picks its branch.
        ContainerSection section = A_0 as ContainerSection;
        if (section != null)
        {
            foreach (ElementEntry entry in section)
            {
                ProcessElement(entry.Element());
            }
            return result;
        }
        TextElement textElement = A_0 as TextElement;
        if (textElement != null)
        {
            // Wrapping a plain TextElement lets the recursive call send it down the styled branch
            // above.
            StyledElement styledElement = new StyledElement(textElement);
            ProcessElement(styledElement);
            return result;
        }
        LayoutContainer container = A_0 as LayoutContainer;
        // Any other container is flattened the same way as a section.
        if (container != null)
        {
            foreach (ElementEntry entry in container)
            {
                ProcessElement(entry.Element());
            }
            return result;
        }
        result = false;
        return result;
    }
    internal override void ProcessElements(System.Collections.ArrayList A_0)
    {
        foreach (LayoutElement value in A_0)
        {
            this.ProcessElement(value);
        }
    }
    internal int IndexOfLine(LayoutElement A_0)
    {
        for (int num = 1; num < this.LineCount(); num++)
        {
            System.Drawing.PointF pointF = this.LineAt(num).Location();
            if (pointF.Y == A_0.Location().Y)
            {
                return num - 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns A_1 - A_0 - 1 gaps between consecutive lines starting at A_0; with A_0 = 1 and A_1 =
    /// 4 it returns line2-line1 and line3-line2. A_1 may equal LineCount because the highest line
    /// read is A_1 - 1.
    /// </summary>
    internal ArrayList ComputeGaps(int A_0, int A_1)
    {
        if (A_0 >= 0 && A_1 <= this.LineCount())
        {
            ArrayList list = new ArrayList();
            int num = A_1 - A_0 - 1;
            for (int num2 = 0; num2 < num; num2++)
            {
                double item = this.LineAt(num2 + A_0 + 1).Location().Y - this.LineAt(num2 + A_0).Location().Y;
                list.Add(item);
            }
            return list;
        }
        // Thrown when A_0 is negative or A_1 is past LineCount.
        throw new System.ArgumentException("Unable to find the characters space width at specified index!" + this.ToString());
    }
    /// <summary>
    /// Yields one Y difference per line after the first, so Ys 10, 24, 38 give [14, 14]; zero or
    /// one line gives an empty list.
    /// </summary>
    internal ArrayList ComputeSpacings()
    {
        ArrayList list = new ArrayList();
        if (this.LineCount() <= 1)
        {
            return list;
        }
        double num = this.LineAt(0).Location().Y;
        for (int num2 = 1; num2 < this.LineCount(); num2++)
        {
            double current = this.LineAt(num2).Location().Y;
            double item = current - num;
            list.Add(item);
            num = current;
        }
        return list;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal float Spacing()
    {
        double num = 0.0;
        if (this.LineCount() > 2)
        {
            num = MathUtil.Mean(this.ComputeSpacings());
            num /= this.Margin();
        }
        else
        {
            num = 0.0;
        }
        return (float)num;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal float TotalHeight()
    {
        double num = 0.0;
        if (this.LineCount() > 1)
        {
            num = MathUtil.Mean(this.ComputeSpacings());
            num *= 2.0;
            // Math.Round uses banker's rounding by default, so a value exactly halfway rounds to
            // the even number.
            num = Math.Round(num);
            num /= 2.0;
        }
        else
        {
            // With one line or none, the height is borrowed from a parent section, using this
            // section's own spacing there or, failing a match, the parent's height, which may
            // recurse upward.
            if (this.Parent() != null)
            {
                ContainerSection parent = this.Parent() as ContainerSection;
                if (parent != null)
                {
                    ArrayList spacings = parent.ComputeSpacings();
                    int index = parent.IndexOfLine(this);
                    if (index > -1)
                    {
                        num = (double)spacings[index];
                    }
                    else
                    {
                        num = parent.TotalHeight();
                    }
                    // A small borrowed value (under 6) is replaced by this section's own height
                    // when that is more than 1 unit taller.
                    if (num < 6.0 && this.Bounds().Height - num > 1.0)
                    {
                        num = this.Bounds().Height;
                    }
                }
            }
            // Still zero with exactly one line: the tallest element wins, each TextElement2
            // counting as 1 and any other element as its height plus 0.5.
            if (num == 0.0 && this.LineCount() == 1)
            {
                for (int num2 = 0; num2 < this.LineAt(0).ElementCount(); num2++)
                {
                    TextElement2 textElement = this.LineAt(0).ElementAt(num2) as TextElement2;
                    if (textElement == null)
                    {
                        num = Math.Max(num, this.LineAt(0).ElementAt(num2).Bounds().Height + 0.5);
                    }
                    else
                    {
                        num = Math.Max(num, 1.0);
                    }
                }
            }
        }
        // 12 is the fallback when no step produced a value; negative results return 0.
        if (num == 0.0)
        {
            num = 12.0;
        }
        if (num < 0.0)
        {
            return 0f;
        }
        return (int)num;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        return DefaultAlignment();
    }
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }
    /// <summary>
    /// Fills the per-line offsets from the section's edges and anchor. The method returns false at
    /// once if any line holds a TextElement2; the break leaves only the inner loop, but flag stays
    /// false. A_0 gets one left offset per line. A_1 (anchor X) and A_2 (right) skip the last line
    /// unless there is only one line. The result is true only when at least one of those was added,
    /// so zero lines give false.
    /// </summary>
    private bool ComputeEdgeOffsets(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
    {
        bool flag = true;
        A_0 = new ArrayList();
        A_1 = new ArrayList();
        A_2 = new ArrayList();
        for (int line = 0; line < this.LineCount(); line++)
        {
            for (int element = 0; element < this.LineAt(line).ElementCount(); element++)
            {
                if (this.LineAt(line).ElementAt(element) is TextElement2)
                {
                    flag = false;
                    break;
                }
            }
        }
        if (!flag)
        {
            return flag;
        }
        flag = false;
        for (int num = 0; num < this.LineCount(); num++)
        {
            double left = this.LineAt(num).Bounds().Left;
            A_0.Add(Math.Abs(left - this.Bounds().Left));
            if (num != this.LineCount() - 1 || this.LineCount() == 1)
            {
                double right = this.LineAt(num).Bounds().Right;
                A_2.Add(Math.Abs(right - this.Bounds().Right));
                double anchor = this.LineAt(num).Anchor().X;
                A_1.Add(Math.Abs(anchor - this.Anchor().X));
                flag = true;
            }
        }
        return flag;
    }
}
/// <summary>
/// Enumeration runs over positionMap entries through GetEnumerator; the frame's own IEnumerator
/// members throw InvalidOperationException, so it cannot act as its own cursor.
/// </summary>
internal class LayoutFrame : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator {
    private System.Collections.Hashtable positionMap;
    private FrameStyle styleSettings;
    private System.Drawing.RectangleF bounds;
    public override System.Collections.IEnumerator GetEnumerator() {
        return PositionMap().GetEnumerator();
    }
    /// <summary>
    /// The explicit interface members forward to the overrides, so both call paths behave the same.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return ((LayoutElement)this).GetEnumerator();
    }
    public override bool MoveNext() {
        throw new System.InvalidOperationException("" + (0xc8d3b98 ^ -469403689));
    }
    bool System.Collections.IEnumerator.MoveNext() {
        return ((LayoutElement)this).MoveNext();
    }
    public override void Reset() {
        throw new System.InvalidOperationException("" + (0x5bc63e6 ^ 1731130022));
    }
    void System.Collections.IEnumerator.Reset() {
        ((LayoutElement)this).Reset();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Hashtable PositionMap() {
        return positionMap;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FrameStyle Style() {
        return styleSettings;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStyle(FrameStyle A_0) {
        styleSettings = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(System.Drawing.PointF A_0) {
        bounds.Location = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF Location() {
        return bounds.Location;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF Bounds() {
        return bounds;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsFixed() {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string Caption() {
        return "";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object CurrentItem() {
        throw new System.InvalidOperationException("" + (2108383193 ^ 1337211021));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float Rotation() {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float Padding() {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsLocked() {
        return false;
    }
    /// <summary>
    /// Midpoint of the bounds: bounds (10, 20, 100, 40) give (60, 40).
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF Center() {
        System.Drawing.RectangleF rectangleF = Bounds();
        return new System.Drawing.PointF(rectangleF.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float Margin() {
        return 0f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string Title() {
        return "";
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float Scale() {
        return 1f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Emphasis() {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Starts with an empty map, a default FrameStyle and empty bounds.
    /// </summary>
    internal LayoutFrame() {
        positionMap = new System.Collections.Hashtable();
        styleSettings = new FrameStyle();
        bounds = System.Drawing.RectangleF.Empty;
    }
    internal override void Apply(RenderContext A_0) {
    }
    /// <summary>
    /// Hashtable.Add throws ArgumentException for a key already registered and
    /// ArgumentNullException for a null key.
    /// </summary>
    internal void Register(ElementKey A_0, int A_1) {
        PositionMap().Add(A_0, A_1);
    }
}
