/*
 * Assigns a style its built-in identifier, index and name, based on the given name and the
 * collection, after checking the arguments.
 */
using System;
using WelriTec.Documents;

internal class StyleNameApplier
{
    private StyleNameApplier() {}

    internal static void ApplyStyleProperties(String name, WelriTec.Collections.StyleCollection styles, Boolean isUserStyle, WelriTec.Documents.Style style)
    {
        BuiltInStyleId styleId;
        Int32 index;
        SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("\x00041Cw", 12));
        StringHelper.CheckNotNull(styles, WelriTec.BookmarkStart.b("\x00041DW", 12));
        StringHelper.CheckNotNull(style, WelriTec.BookmarkStart.b("\x00041DJ", 12));
        if (isUserStyle)
        {
            styleId = BuiltInStyleId.User;
        }
        else
        {
            styleId = EmptyMarker.ParseStyleIdentifier(name);
        }

        // For a non-user identifier, the name is replaced by the identifier's name lookup, with
        // the given name passed as the default.
        if (styleId != BuiltInStyleId.User)
        {
            name = EmptyMarker.StyleIdentifierNameWithDefault(styleId, name);
        }

        // An identifier already present in the collection is changed to User, so a second copy of
        // a built-in style becomes a user style.
        if (styles.InnerList.Contains(styleId))
        {
            styleId = BuiltInStyleId.User;
        }

        index = ValueHelper2.GetStyleIndex(styleId);
        // When GetStyleIndex returns 4095, the collection allocates a new index instead.
        if (index == 4095)
        {
            index = styles.AllocateStyleIndex();
        }

        style.SetStyleId(styleId);
        style.Istd = index;
        style.Name = name;
    }
}
