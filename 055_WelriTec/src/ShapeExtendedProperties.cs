/*
 * Groups a shape's flip state, segment list, adjustment, gradient and anchor in one holder. The
 * segment list and anchor are created on first read and have no setters, so callers change them
 * through the returned object, while the adjustment and gradient stay null until set.
 */
using WelriTec.Core.DataStreamParser;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class ShapeExtendedProperties
{
    private bool flipped;
    /// <summary>
    /// Kept apart from the flipped flag; setting one does not change the other.
    /// </summary>
    private FlipOrientation flipOrientation;
    private List<Segment> segments;
    private ShapeAdjustment geometry;
    private GradientFill gradient;
    private Anchor anchor;

    internal ShapeExtendedProperties()
    {
    }

    [SpecialName]
    internal bool GetFlipped()
    {
        return this.flipped;
    }

    [SpecialName]
    internal void SetFlipped(bool value)
    {
        this.flipped = value;
    }

    [SpecialName]
    internal FlipOrientation GetFlipOrientation()
    {
        return this.flipOrientation;
    }

    [SpecialName]
    internal void SetFlipOrientation(FlipOrientation value)
    {
        this.flipOrientation = value;
    }

    [SpecialName]
    internal List<Segment> GetSegments()
    {
        // Each call after the first returns the same list, so items added through one call are
        // seen by every later caller.
        if (this.segments == null)
        {
            this.segments = new List<Segment>();
        }
        return this.segments;
    }

    [SpecialName]
    internal ShapeAdjustment GetGeometry()
    {
        return this.geometry;
    }

    [SpecialName]
    internal void SetGeometry(ShapeAdjustment value)
    {
        this.geometry = value;
    }

    [SpecialName]
    internal GradientFill GetGradient()
    {
        return this.gradient;
    }

    [SpecialName]
    internal void SetGradient(GradientFill value)
    {
        this.gradient = value;
    }

    [SpecialName]
    internal Anchor GetAnchor()
    {
        if (this.anchor == null)
        {
            this.anchor = new Anchor();
        }
        return this.anchor;
    }
}
