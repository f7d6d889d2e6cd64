/// <summary>
/// Tags a set of format attributes with the element's ZId, keeps three flags beside them, and later
/// hands the element's position and size, the flags and the attributes to a renderer.
/// </summary>
internal class AttributedBlock : cp
{
    private readonly bool thirdFlag;

    private readonly bool firstFlag;

    private readonly FormatAttributes attributes;

    private readonly bool secondFlag;

    internal AttributedBlock(sprខ element, bool firstOption, bool secondOption, bool thirdOption, FormatAttributes formatAttributes)
    {
        ᜁ = element;
        firstFlag = firstOption;
        secondFlag = secondOption;
        attributes = formatAttributes;
        // This must follow the element assignment above. Hashtable.Add throws if the caller's
        // attributes already hold a ZId, and the caller's own object keeps the entry.
        attributes.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId, (object)ᜁ.ᜅ());
        thirdFlag = thirdOption;
    }

    internal override void ᜀ(sprᤴ renderer)
    {
        renderer.ᜀ((global::System.Drawing.PointF)new global::System.Drawing.PointF(ᜁ.ᜇ().Left, ᜁ.ᜇ().Top), ᜁ.ᜇ().Size, ᜁ.ᜈ(), firstFlag, secondFlag, thirdFlag, attributes);
    }
}
