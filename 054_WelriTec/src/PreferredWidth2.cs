/*
 * Stores a preferred width as two keyed entries in the base attribute collection: a float amount
 * under SpacingKey and a WidthUnit2 rule under RuleKey, with defaults of 0 and ZeroWidth when
 * unset. ResolveRule derives the effective rule from both entries, and IsAdjustable and
 * GetSpacingInPoints build on that resolved rule rather than the stored one.
 */
using System;

class PreferredWidth2 : WelriTec.Formatting.WordAttrCollection
{
#region Constants
    internal const Int16 SpacingKey = 0x0001;
    internal const Int16 RuleKey = 0x0002;

#endregion
#region Properties

    internal float LineSpacing
    {
        get { return (float)this[SpacingKey]; }
        set { this[SpacingKey] = value; }
    }
    /// <summary>
    /// A zero or negative amount demotes Point or Percent to ZeroWidth, so -5 with Percent resolves
    /// to ZeroWidth; other rules pass through unchanged.
    /// </summary>
    internal WidthUnit2 ResolveRule()
    {
        WidthUnit2 widthType = (WidthUnit2)this[RuleKey];
        if (!(LineSpacing <= 0))
            return widthType;
        if (widthType == WidthUnit2.Point || widthType == WidthUnit2.Percent)
            return WidthUnit2.ZeroWidth;
        return widthType;
    }

    internal void Rule2(WidthUnit2 value)
    {
        this[RuleKey] = value;
    }

    internal WidthUnit2 Rule()
    {
        return (WidthUnit2)this[RuleKey];
    }

    internal void Rule(WidthUnit2 value)
    {
        this[RuleKey] = value;
    }

    internal bool IsAdjustable()
    {
        return LineSpacing != 0 && ResolveRule() != WidthUnit2.ZeroWidth;
    }

    internal float GetSpacingInPoints()
    {
        // The amount is in twips, 20 per point, so 240 with a Point rule gives 12; any other
        // resolved rule gives 0.
        if (ResolveRule() == WidthUnit2.Point)
            return LineSpacing / 20;
        return 0;
    }
    internal bool HasPointRule()
    {
        return (Rule() == WidthUnit2.Point);
    }

    #endregion

    /// <param name="owner">The formatting object where this attribute collection belongs to</param>
    /// <param name="ownerProp">The property ID indicating what property this attribute collection represents</param>
    public PreferredWidth2(WelriTec.Formatting.FormatBase owner, int ownerProp)
        : base(owner, ownerProp) { }

    internal PreferredWidth2() { }

    internal PreferredWidth2(WidthUnit2 widthType, int nPreferredWidthInTwips)
    {
        Rule2(widthType);
        LineSpacing = nPreferredWidthInTwips;
    }

    internal override void CopyPropertiesTo(WelriTec.Formatting.FormatBase dest)
    {
        PreferredWidth2 destProps = dest as PreferredWidth2;
        // Only entries set on this instance are copied, and the rule is copied in resolved form.
        if (HasKey(SpacingKey))
            destProps.LineSpacing = LineSpacing;
        if (HasKey(RuleKey))
            destProps.Rule2(ResolveRule());
    }

    protected override object GetDefValue(int propKey)
    {
        // Unset keys fall back to these defaults; any other key throws.
        switch (propKey)
        {
            case SpacingKey:
                return 0f;
            case RuleKey:
                return WidthUnit2.ZeroWidth;
            default:
                throw new ArgumentOutOfRangeException("propKey");
        }
    }
}
