// The token-list scanner of a CSS property's values (the property's token and its value tokens)
// under the names the 024 property copies call it by (there named TokenReader(token, values):
// LeftColorValue/RightColorValue adwt/adwr/adws, TopLength ReadImportant/Current, TopWidthSpec
// DoIgnore/GetPriority/Current; in the same order as the 015 callers' Validate/FirstValue/IsImportant).
internal partial class DeclarationValues
{
    internal void adwt()
    {
        Validate();
    }

    internal Token adwr()
    {
        return FirstValue;
    }

    internal bool adws()
    {
        return IsImportant;
    }

    internal void ReadImportant()
    {
        Validate();
    }

    internal void DoIgnore()
    {
        Validate();
    }

    internal Token Current()
    {
        return FirstValue;
    }

    internal bool GetPriority()
    {
        return IsImportant;
    }
}
