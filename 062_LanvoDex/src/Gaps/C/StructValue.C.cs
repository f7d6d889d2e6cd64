// Slice C: the names the computed-style accessors read the keyword of a StructValue<T> by: GetCode (015 ElementStyle,
// 45 keyword properties) and ilz (015 FontProperties/LineStackingAccessor/FontFaceRule2, 2684.cs marquee and animation
// accessors), EnumValue (015 BorderResolver border styles, GridStyleResolver grid flow) and Keyword (the
// PropertyResolverBase groups: Background/Bookmark/Column/ColumnRule/DropInitial/Flex/GridRow/Target/Margin).
internal partial class StructValue<T>
{
    public T GetCode()
    {
        return GetValue();
    }

    public T ilz()
    {
        return GetValue();
    }

    public T EnumValue()
    {
        return GetValue();
    }

    public T Keyword()
    {
        return GetValue();
    }
}
