/*
 * Pairs one PdfAutomaticField with a location and separate horizontal and vertical scale factors,
 * each read and written through a pair of same-named get and set methods. The field must never be
 * null: every constructor and the Field setter throw ArgumentNullException for it. Location and
 * scales accept any value.
 */
using System.Drawing;
using System;
using LanvoDex.AutomaticFields;

internal class AutomaticFieldPlacement
{
    private PdfAutomaticField field;
    private PointF location = PointF.Empty;
    /// <summary>
    /// Both scales stay at 1 unless the four-argument constructor or a setter supplies another
    /// value.
    /// </summary>
    private float horizontalScale = 1f;
    private float verticalScale = 1f;

    public AutomaticFieldPlacement(PdfAutomaticField field, PointF location) 
    {
        if (field == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f2d",12));
        }

        this.field = field;
        this.location = location;
    }

    public AutomaticFieldPlacement(PdfAutomaticField field, PointF location, float horizontalScale, float verticalScale)
    {
        if (field == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85be8",18));
        }

        this.field = field;
        this.location = location;
        this.horizontalScale = horizontalScale;
        this.verticalScale = verticalScale;
    }

    /// <summary>
    /// Copies through the getters. The field reference is shared, so the copy and the source point
    /// at one PdfAutomaticField object, while location and scales are copied as values.
    /// </summary>
    public AutomaticFieldPlacement(AutomaticFieldPlacement source)
    {
        if (source == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85e08",11));
        }

        this.field = source.Field();
        this.location = source.Location();
        this.horizontalScale = source.HorizontalScale();
        this.verticalScale = source.VerticalScale();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PointF Location()
    {
        return this.location;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Location(PointF value)
    {
        this.location = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfAutomaticField Field()
    {
        return this.field;
    }

    /// <summary>
    /// Keeps the non-null rule that the constructors set, so Field() never returns null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Field(PdfAutomaticField value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85be8",11));
        }

        this.field = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float HorizontalScale()
    {
        return this.horizontalScale;
    }

    /// <summary>
    /// No range check is made, so zero or negative scales are stored as given.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void HorizontalScale(float value)
    {
        this.horizontalScale = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float VerticalScale()
    {
        return this.verticalScale;
    }

    /// <summary>
    /// Setting one scale leaves the other unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void VerticalScale(float value)
    {
        this.verticalScale = value;
    }
}
