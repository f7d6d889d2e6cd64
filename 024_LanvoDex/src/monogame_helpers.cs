/// <summary>
/// Two typed CSS property wrappers and an ordered keyframe set. Each property class is built either
/// from a token reader and token list or from a direct value, and passes its PropertyType to the
/// TypedProperty base. CreateCopy returns an empty instance made through the private constructor,
/// and a static factory gives a default value. KeyframeCollection keys keyframes by position in a
/// SortedDictionary, so enumeration runs in ascending position order and adding at an existing
/// position replaces the earlier keyframe.
/// </summary>
internal class TargetNewProperty : TypedProperty<LanvoDex.General.Paper.Css.Model.TargetNew>
{
    internal TargetNewProperty(CssTokenReader reader, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, reader, tokens)
    {
    }

    internal TargetNewProperty(LanvoDex.General.Paper.Css.Model.TargetNew value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, value)
    {
    }

    private TargetNewProperty()
    {
    }

    protected override CssPropertyBase<PropertyValue<LanvoDex.General.Paper.Css.Model.TargetNew>> CreateCopy()
    {
        // Uses the private constructor, so the new instance gets no property type or value from
        // this call.
        return new TargetNewProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TargetNewProperty CreateWindow()
    {
        return new TargetNewProperty(LanvoDex.General.Paper.Css.Model.TargetNew.Window);
    }
}

internal class SpeakAsProperty : TypedProperty<LanvoDex.General.Paper.Css.Model.SpeakAs>
{
    internal SpeakAsProperty(CssTokenReader reader, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakAs, reader, tokens)
    {
    }

    internal SpeakAsProperty(LanvoDex.General.Paper.Css.Model.SpeakAs value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakAs, value)
    {
    }

    private SpeakAsProperty()
    {
    }

    protected override CssPropertyBase<PropertyValue<LanvoDex.General.Paper.Css.Model.SpeakAs>> CreateCopy()
    {
        // Like the TargetNew copy, this returns an instance built with no property type or value.
        return new SpeakAsProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static SpeakAsProperty CreateNormal()
    {
        return new SpeakAsProperty(LanvoDex.General.Paper.Css.Model.SpeakAs.Normal);
    }
}

internal class KeyframeCollection : System.Collections.Generic.IEnumerable<Keyframe>
{
    internal void Add(Keyframe keyframe)
    {
        // Position is the key, so two keyframes at 0.5 leave one entry, the later one.
        if (keyframes.ContainsKey(keyframe.GetPosition()))
        {
            keyframes[keyframe.GetPosition()] = keyframe;
        }
        else
        {
            keyframes.Add(keyframe.GetPosition(), keyframe);
        }
    }

    public System.Collections.Generic.IEnumerator<Keyframe> GetEnumerator()
    {
        return keyframes.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void CopyTo(System.Array array, int index)
    {
        Keyframe[] items = new Keyframe[keyframes.Count];
        // Goes through a typed temporary array so the values can be written into an untyped
        // System.Array starting at index, which needs room for Count items.
        keyframes.Values.CopyTo(items, 0);
        items.CopyTo(array, index);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount()
    {
        // Counts distinct positions, not calls to Add.
        return keyframes.Count;
    }

    /// <summary>
    /// Sorting by float position means frames added at 1, 0 and 0.25 are enumerated and copied as
    /// 0, 0.25, 1.
    /// </summary>
    private System.Collections.Generic.SortedDictionary<float, Keyframe> keyframes = new System.Collections.Generic.SortedDictionary<float, Keyframe>();

    public KeyframeCollection()
    {
    }
}
