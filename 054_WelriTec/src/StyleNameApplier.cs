using System;
using WelriTec.Documents;

internal class StyleNameApplier
{
    private StyleNameApplier() {}

    internal static void ApplyStyleProperties(String name, WelriTec.Collections.StyleCollection styles, Boolean isUserStyle, WelriTec.Documents.Style style)
    {
        BuiltInStyleId styleId;
        Int32 index;
        StringHelper.CheckNotEmpty(name, BookmarkStart.b("\x00041Cw", 12));
        StringHelper.CheckNotNull(styles, BookmarkStart.b("\x00041DW", 12));
        StringHelper.CheckNotNull(style, BookmarkStart.b("\x00041DJ", 12));
        if (isUserStyle)
        {
            styleId = BuiltInStyleId.User;
        }
        else
        {
            styleId = (BuiltInStyleId)ColorFormatter.ParseStyleId(name);
        }

        if (styleId != BuiltInStyleId.User)
        {
            name = ColorFormatter.NormalizeName(name);
        }

        if (styles.InnerList.Contains(styleId))
        {
            styleId = BuiltInStyleId.User;
        }

        index = ValueHelper2.GetStyleIndex(styleId);
        if (index == 4095)
        {
            index = styles.AllocateStyleIndex();
        }

        style.SetStyleId(styleId);
        style.Name = name;
    }
}
