/*
 * Stores a field's kind, name, description and tag, and converts between FieldKind and
 * ArgumentSpec. The two static converters are inverses over the same four members, Text, Number,
 * Date and Boolean, and throw InvalidOperationException for any other value. Kind() converts the
 * stored FieldKind on every call, so a kind outside those four throws only when Kind() is called,
 * not at construction. Each instance creates its own LinkSource, which Options() returns.
 */
using System;

internal class ValueMapper
{
    private readonly FieldKind kind;
    private readonly string name;
    private readonly string description;
    private readonly string tag;
    private readonly LinkSource options = new LinkSource();

    internal ValueMapper(FieldKind kind, string name, string description, string tag)
    {
        this.kind = kind;
        this.name = name;
        this.description = description;
        this.tag = tag;
    }

    /// <summary>
    /// Every switch case returns, so control reaches the throw only for a FieldKind with no
    /// matching case.
    /// </summary>
    internal static ArgumentSpec ToValueKind(FieldKind value)
    {
        switch (value)
        {
            case FieldKind.Text:
                return ArgumentSpec.Text;

            case FieldKind.Number:
                return ArgumentSpec.Number;

            case FieldKind.Date:
                return ArgumentSpec.Date;

            case FieldKind.Boolean:
                return ArgumentSpec.Boolean;
        }
        throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 3));
    }

    internal static FieldKind ToValueCategory(ArgumentSpec value)
    {
        switch (value)
        {
            case ArgumentSpec.Text:
                return FieldKind.Text;

            case ArgumentSpec.Number:
                return FieldKind.Number;

            case ArgumentSpec.Boolean:
                return FieldKind.Boolean;

            case ArgumentSpec.Date:
                return FieldKind.Date;
        }
        throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 13));
    }

    internal ArgumentSpec Kind()
    {
        return ToValueKind(this.kind);
    }

    internal string Name()
    {
        return this.name;
    }

    internal string Description()
    {
        // Returns an empty string instead of the stored value whenever HasText reports no text, so
        // callers never receive the stored blank or null here.
        if (!SupportUtils.HasText(this.description))
        {
            return "";
        }
        return this.description;
    }

    internal string Tag()
    {
        return this.tag;
    }

    /// <summary>
    /// Returns the same LinkSource instance on every call, so changes made through one result are
    /// seen by all later callers.
    /// </summary>
    internal LinkSource Options()
    {
        return this.options;
    }
}
