/// <summary>
/// Seven optional strings that can be merged and tested. FillMissingFrom copies each of other's
/// non-empty fields only into a field that is null or empty here, so existing values are kept: if
/// this has Primary "x" and other has "y", Primary stays "x", and an empty Secondary takes other's.
/// HasValue looks only at the first four fields, so a set with only Quinary to Septenary filled
/// reports false. Being a struct, calling it on a copy changes only that copy.
/// </summary>
internal struct StringSet
{
    public string Primary;
    public string Secondary;
    public string Tertiary;
    public string Quaternary;
    public string Quinary;
    public string Senary;
    public string Septenary;

    public void FillMissingFrom(StringSet other)
    {
        if (string.IsNullOrEmpty(this.Primary) && !string.IsNullOrEmpty(other.Primary))
            this.Primary = other.Primary;
        if (string.IsNullOrEmpty(this.Secondary) && !string.IsNullOrEmpty(other.Secondary))
            this.Secondary = other.Secondary;
        if (string.IsNullOrEmpty(this.Tertiary) && !string.IsNullOrEmpty(other.Tertiary))
            this.Tertiary = other.Tertiary;
        if (string.IsNullOrEmpty(this.Quaternary) && !string.IsNullOrEmpty(other.Quaternary))
            this.Quaternary = other.Quaternary;
        if (string.IsNullOrEmpty(this.Quinary) && !string.IsNullOrEmpty(other.Quinary))
            this.Quinary = other.Quinary;
        if (string.IsNullOrEmpty(this.Senary) && !string.IsNullOrEmpty(other.Senary))
            this.Senary = other.Senary;
        if (string.IsNullOrEmpty(this.Septenary) && !string.IsNullOrEmpty(other.Septenary))
            this.Septenary = other.Septenary;
    }

    public bool HasValue()
    {
        if (!string.IsNullOrEmpty(this.Primary))
            return true;
        if (!string.IsNullOrEmpty(this.Secondary))
            return true;
        if (!string.IsNullOrEmpty(this.Tertiary))
            return true;
        return !string.IsNullOrEmpty(this.Quaternary);
    }
}
