/*
 * Builds line groups of page elements and measures their vertical spacing. ElementGroup.Accept
 * routes each incoming element. Text and scripted runs are merged into a same-line scripted run
 * when they overlap the group enough, and are appended otherwise. Nested groups and composites are
 * flattened, and containers are wrapped as scripted runs first. ComputeDeltas turns the children's
 * Y locations into consecutive gaps. AverageGap and PreferredHeight average those gaps, and
 * PreferredHeight falls back to the parent group's gap, then to child heights, then to 12.
 * ElementSequence is an element with empty bounds whose enumeration walks its keyed attribute
 * table.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Groups elements that lie on shared lines.
/// </summary>
internal class ElementGroup : CompositeElement
{
    /// <summary>
    /// Minimum overlap ratio, tested in either direction, that sends a text element or scripted run
    /// down the merge path in Accept.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float LineTolerance;

    /// <summary>
    /// Assigns the defaults once for the type; because these are mutable statics, changing them
    /// affects every group.
    /// </summary>
    static ElementGroup()
    {
        OverlapThreshold = 0.75f;
        LineTolerance = 1.5f;
    }

    public ElementGroup()
    {
    }

    internal override void Render(RenderContext context)
    {
        // Children are drawn first, so the debug outline of the group's bounds lands on top of
        // them.
        base.Render(context);
        DebugOverlay.DrawBounds(context, Bounds, DebugOverlay.GroupBrush);
    }

    /// <summary>
    /// Returns true for scripted runs, text elements, groups, containers and composites, and false
    /// for anything else, which adds nothing.
    /// </summary>
    internal override bool Accept(ElementBase element)
    {
        if (element is ScriptedRun || element is TextElement)
        {
            // Overlap is checked both ways, so a small element inside a large group and a large
            // element covering a small group both pass; a ratio of 0.8 either way clears 0.75.
            if (GeometryHelper.OverlapRatio(element, this) >= OverlapThreshold
                || GeometryHelper.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                // The element merges into the first child scripted run whose Location.Y is close
                // under AreClose's default tolerance and whose Bounds.Y is within 1.5, and the
                // search then stops.
                foreach (ElementItem item in this)
                {
                    if (!GeometryHelper.AreClose(item.Element.Location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    if (!GeometryHelper.AreClose(item.Element.Bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(item.Element is ScriptedRun))
                    {
                        continue;
                    }
                    ((CompositeElement)item.Element).Accept(element);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    base.Accept(element);
                }
                return true;
            }
            // Elements that overlap too little are still appended as direct children, only without
            // the merge search.
            base.Accept(element);
            return true;
        }

        // A nested group's items are re-fed one by one, so each can merge with this group's runs.
        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementItem item in group)
            {
                Accept(item.Element);
            }
            return true;
        }

        ContainerElement container = element as ContainerElement;
        if (container != null)
        {
            // Wrapping the container makes the recursive call take the scripted-run path above.
            ScriptedRun run = new ScriptedRun(container);
            Accept(run);
            return true;
        }

        CompositeElement composite = element as CompositeElement;
        if (composite != null)
        {
            foreach (ElementItem item in composite)
            {
                Accept(item.Element);
            }
            return true;
        }
        return false;
    }

    internal override void AcceptAll(ArrayList elements)
    {
        // List order decides which run each element merges into; rejected elements are silently
        // dropped because the return value is ignored.
        foreach (ElementBase element in elements)
        {
            Accept(element);
        }
    }

    /// <summary>
    /// Gets the average vertical gap between the elements, relative to the padding.
    /// </summary>
    internal float AverageGap
    {
        get
        {
            double gap;
            // Needs at least two gaps; for example, gaps 12 and 14 with Padding 2 give 6.
            if (Count > 2)
            {
                gap = StatisticsHelper.Average(ComputeDeltas());
                gap /= Padding;
            }
            else
            {
                gap = 0d;
            }
            return (float)gap;
        }
    }

    /// <summary>
    /// Gaps between consecutive children in the half-open range [start, end): start 2 and end 5
    /// yield Y3−Y2 and Y4−Y3. When end is at or before start, the result is an empty list.
    /// </summary>
    internal ArrayList ComputeRangeDeltas(int start, int end)
    {
        if (start < 0 || end > Count)
        {
            throw new ArgumentException(string.Concat("Invalid range: ", ToString()));
        }
        ArrayList deltas = new ArrayList();
        int length = end - start - 1;
        for (int i = 0; i < length; i++)
        {
            double delta = ElementAt(i + start + 1).Location.Y - ElementAt(i + start).Location.Y;
            deltas.Add(delta);
        }
        return deltas;
    }

    internal ArrayList ComputeDeltas()
    {
        // Gives Count−1 gaps: Y values 100, 112 and 125 give 12 and 13, while zero or one child
        // gives an empty list.
        ArrayList deltas = new ArrayList();
        if (Count > 1)
        {
            double previous = ElementAt(0).Location.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = ElementAt(i).Location.Y;
                deltas.Add(current - previous);
                previous = current;
            }
        }
        return deltas;
    }

    internal int FindIndex(ElementBase element)
    {
        // An exact Y match at child i returns i−1, the ComputeDeltas index of the gap ending at
        // that child; the first child is never matched.
        for (int i = 1; i < Count; i++)
        {
            if (ElementAt(i).Location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets the preferred line height of the group.
    /// </summary>
    internal float PreferredHeight
    {
        get
        {
            double height = 0d;
            if (Count > 1)
            {
                // The mean is rounded to the nearest half point: gaps 12, 13 and 13.5 average
                // 12.83, which doubles to 25.67, rounds to 26 and halves to 13.
                ArrayList deltas = ComputeDeltas();
                height = StatisticsHelper.Average(deltas);
                height *= 2d;
                // Math.Round rounds halves to even by default, so 24.5 becomes 24.
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                // A lone child borrows its parent's gap ending at this group, or the parent's
                // preferred height when FindIndex finds no match.
                ElementGroup parent = Parent as ElementGroup;
                if (parent != null)
                {
                    ArrayList parentDeltas = parent.ComputeDeltas();
                    int index = parent.FindIndex(this);
                    if (index <= -1)
                    {
                        height = parent.PreferredHeight;
                    }
                    else
                    {
                        height = (double)parentDeltas[index];
                    }
                    // A borrowed gap below 6 gives way to the group's own height; a gap of 4 with
                    // a height of 10 yields 10.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            if (height == 0d)
            {
                // Non-text parts of the single child count their height plus 0.5, while text parts
                // only guarantee at least 1.
                if (Count == 1)
                {
                    for (int i = 0; i < ElementAt(0).ElementCount; i++)
                    {
                        TextElement text = ElementAt(0).ElementAt(i) as TextElement;
                        if (text == null)
                        {
                            height = Math.Max(height, ElementAt(0).ElementAt(i).Bounds.Height + 0.5);
                        }
                        else
                        {
                            height = Math.Max(height, 1d);
                        }
                    }
                }
                if (height == 0d)
                {
                    height = 12d;
                }
            }

            // Negative results, from children ordered upward, clamp to 0; other values are
            // truncated, so 12.5 returns 12.
            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}

/// <summary>
/// Represents an empty sequence of elements with keyed attributes.
/// </summary>
class ElementSequence : ElementBase, IEnumerable, IEnumerator
{
    /// <summary>
    /// Only the location of this rectangle is ever set here, so its width and height stay 0.
    /// </summary>
    private RectangleF _bounds;
    private CanvasLayer _container;
    private Hashtable _attributes;

    /// <summary>
    /// Creates a new instance of the <see cref="ElementSequence"/> class.
    /// </summary>
    internal ElementSequence()
    {
        _attributes = new Hashtable();
        _container = new CanvasLayer();
        _bounds = RectangleF.Empty;
    }

    /// <summary>
    /// Yields DictionaryEntry key/index pairs from the attribute table, in hash order.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        return this.Attributes.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// MoveNext, Reset and Current all throw, so callers must enumerate through GetEnumerator.
    /// </summary>
    public override bool MoveNext()
    {
        throw new InvalidOperationException();
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        return this.MoveNext();
    }

    public override void Reset()
    {
        throw new InvalidOperationException();
    }

    void System.Collections.IEnumerator.Reset()
    {
        this.Reset();
    }

    internal override void Render(RenderContext context)
    {
        return;
    }

    internal void Register(ElementKey key, int index)
    {
        // Hashtable.Add throws ArgumentException on a duplicate key, so each key registers once.
        this.Attributes.Add(key, index);
    }

    /// <summary>
    /// Gets the keyed attributes of the sequence.
    /// </summary>
    internal Hashtable Attributes
    {
        get
        {
           
            return _attributes;
        }

    }

    /// <summary>
    /// Gets or sets the layer that holds the sequence.
    /// </summary>
    internal CanvasLayer Container
    {
        get
        {
            return _container;
        }
        set
        {
            _container = value;
        }
    }

    /// <summary>
    /// Gets a <see cref="PointF"/> structure that represents the relative location of the sequence 
    /// in the document owner that contains it.(in point)
    /// </summary>
    internal override PointF Location
    {
        get
        {
         
            return _bounds.Location;
        }
        set
        {
        
            _bounds.Location = value;
        }
    }

    /// <summary>
    /// Gets the <see cref="RectangleF"/> that represents the bounds of the sequence.
    /// The relative location to the document owner that contains it.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
    
            return _bounds;
        }
    }

    /// <summary>
    /// Gets the center point of the bounds.
    /// </summary>
    internal override PointF Center
    {
        get
        {
            RectangleF bounds = Bounds;
            // With zero size, this equals Location.
            return new PointF(bounds.Width / 2f + Bounds.X, Bounds.Height / 2f + Bounds.Y);
        }
    }

    /// <summary>
    /// Gets the label of the sequence.
    /// </summary>
    internal override string Label
    {
        get
        {
          
            return "";
        }

    }

    /// <summary>
    /// Neutral values: no rotation, padding or spacing, upright, unfixed, scale 1.
    /// </summary>
    internal override float Angle
    {
        get
        {
   
            return 0f;
        }

    }

    internal override float Padding
    {
        get
        {
            return 0f;
        }
    }

    internal override bool IsFixed
    {
        get
        {
  
            return false;
        }
    }

    internal override float LineSpacing
    {
        get
        {

            return 0f;
        }
    }

    internal override bool IsItalic
    {
        get
        {
            return false;
        }
    }

    public override object Current
    {
        get
        {
    
                throw new InvalidOperationException();
            
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle TextStyle
    {
        get
        {
            return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    internal override float ScaleFactor
    {
        get
        {
            return 1f;
        }
    }

    internal override string FontName
    {
        get
        {
            return "";
        }
    }
}
