/*
 * Builds text from an optional prefix, the output of the abstract hook __n5feceb66ffc86f38d952786c
 * and an optional suffix, all appended to one StringBuilder. FormatDateTime first asks the base
 * formatter for a result, passing false for resolve. Only when that result is in Deferred mode
 * does it build the affixed text and set it as Resolved. Any other mode is returned as the base
 * produced it. Format parsing and registration are left empty, so the output depends only on the
 * affixes and the hook.
 */
using System;
using System.Text;

internal abstract class AffixedFormulaPart : DateTimeFormatter
{
    private string prefix;
    private string suffix;
    /// <summary>
    /// Subclasses write their core text here, between the prefix and the suffix.
    /// </summary>
    protected abstract void __n5feceb66ffc86f38d952786c(ParseSettings settings, DateTime dateTime, double value, StringBuilder stringBuilder);
    internal AffixedFormulaPart(ColorTagParser parser, string prefix, string suffix) : base(parser, "")
    {
        this.prefix = prefix;
        this.suffix = suffix;
    }
    internal override StyledText FormatDateTime(ParseSettings settings, DateTime dateTime, double value, bool resolve)
    {
        // False is passed whatever the caller gave for resolve, so the resolve argument of this
        // override is never used.
        StyledText spr = base.FormatDateTime(settings, dateTime, value, false);
        if (spr.Mode() == ProtectionLevel.Deferred)
        {
            StringBuilder stringBuilder = new StringBuilder();
            this.AppendFormatted(settings, dateTime, value, stringBuilder);
            spr.SetText(ProtectionLevel.Resolved, stringBuilder.ToString());
        }
        return spr;
    }
    /// <summary>
    /// Left empty, so no format characters are read and the base is built with an empty format
    /// string.
    /// </summary>
    protected override void ParseFormat(char[] chars, int start, int length)
    {
    }
    internal string Prefix
    {
        get
        {
            return this.prefix;
        }
        set
        {
            this.prefix = value;
        }
    }
    internal string Suffix
    {
        get
        {
            return this.suffix;
        }
        set
        {
            this.suffix = value;
        }
    }
    public void AppendFormatted(ParseSettings settings, DateTime dateTime, double value, StringBuilder stringBuilder)
    {
        // A null prefix or suffix is skipped, and an empty one appends nothing, so both cases give
        // the same output.
        if (this.prefix != null)
        {
            stringBuilder.Append(this.prefix);
        }
        this.__n5feceb66ffc86f38d952786c(settings, dateTime, value, stringBuilder);
        if (this.suffix != null)
        {
            stringBuilder.Append(this.suffix);
        }
    }
    public override void Register(FormatContext context)
    {
    }
}
