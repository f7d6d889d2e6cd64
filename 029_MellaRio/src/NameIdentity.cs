/*
 * Describes a defined name tied to a pivot field and gives generated names a scope-text prefix.
 * The field constructor picks a scope, then scans the full names of the fields in
 * Source.sheet.anyl and appends a number to make its base name distinct. FullName adds the scope
 * prefix only while IsGenerated is set, and BaseName2 stores a user name and clears that flag.
 * CopyFrom copies every field except Source.
 */
using System;

internal class NameIdentity
{
    internal CellKind2 Scope;
    internal Alignment8 Reference;
    internal int Ordinal;
    internal int Rank;
    internal short Kind;
    internal string alias;
    internal string BaseName;
    internal PivotField2 Source;
    internal bool IsGenerated;
    internal NameIdentity()
    {
    }
    internal NameIdentity(PivotField2 field)
    {
        string prefix = null;
        int prefixLength = 0;
        int suffix = 0;
        string otherName = null;
        bool digitsOnly = default;
        char[] chars = null;
        int position = 0;
        int number = default;
        this.Source = field;
        this.IsGenerated = true;
        // Fields that have an Sx definition or are Sx-enabled get Standard scope; all others get
        // Extended.
        if (this.Source.HasSxDefinition())
        {
            this.Scope = CellKind2.Standard;
        }
        else if (this.Source.IsSxEnabled())
        {
            this.Scope = CellKind2.Standard;
        }
        else
        {
            this.Scope = CellKind2.Extended;
        }
        this.BaseName = this.Source.GetDisplayName();
        // Lowercasing both this prefix and each candidate name makes the match ignore case.
        prefix = (EnumTextConverter.DescribeErrorCode(this.Scope) + "!" + this.BaseName).ToLower();
        prefixLength = prefix.Length;
        foreach (PivotField2 other in this.Source.sheet.anyl)
        {

            otherName = other.attributes.FullName().ToLower();
            if (otherName.Length < prefixLength)
            {
                continue;
            }
            if (otherName.StartsWith(prefix))
            {
                // An exact match sets suffix to 1, so if nothing later raises it, the base name
                // gets 2 appended.
                if (otherName.Length == prefixLength)
                {
                    suffix = 1;
                    continue;
                }
                digitsOnly = true;
                chars = otherName.ToCharArray();
                position = prefixLength;
                // The tail after the prefix must be all digits; a name made of the prefix plus
                // "2b" is skipped.
                while (position < chars.Length)
                {

                    if (chars[position] >= '0' && chars[position] <= '9')
                    {
                        position++;
                        continue;
                    }
                    digitsOnly = false;
                    break;
                }
                if (!digitsOnly)
                {
                    continue;
                }
                number = int.Parse(otherName.Substring(prefixLength));
                // Only a larger number replaces suffix. For example, if the exact prefix is met
                // first and then the prefix plus "3", suffix ends at 3 and a base name "Total"
                // becomes "Total4".
                if (number <= suffix)
                {
                    continue;
                }
                suffix = number;
            }
        }
        if (suffix != 0)
        {
            this.BaseName = this.BaseName + (suffix + 1);
        }
        return;
    }
    internal void CopyFrom(NameIdentity source)
    {
        this.Scope = source.Scope;
        this.Reference = source.Reference;
        this.Ordinal = source.Ordinal;
        this.Rank = source.Rank;
        this.Kind = source.Kind;
        this.alias = source.Alias();
        this.BaseName = source.BaseName;
        this.IsGenerated = source.IsGenerated;
        return;
    }
    internal string Alias()
    {
        return this.alias;
    }
    internal void Alias(string value)
    {
        this.alias = value;
        return;
    }
    internal string FullName()
    {
        if (this.IsGenerated)
        {
            return EnumTextConverter.DescribeErrorCode(this.Scope) + "!" + this.BaseName;
        }
        return this.BaseName;
    }
    internal void BaseName2(string value)
    {
        this.BaseName = value;
        this.IsGenerated = false;
        return;
    }
}
