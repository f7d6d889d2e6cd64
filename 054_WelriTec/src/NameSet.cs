/// <summary>
/// Groups seven optional strings. FillEmptyFrom copies a field from another set only where this one
/// is null or empty and the other's is not, so existing text is never overwritten and empty sources
/// change nothing. Because NameSet is a struct, calling FillEmptyFrom on a copy, such as one read
/// from a list or property, updates only that copy. HasContent is true when any of Text1 through
/// Text4 is non-empty, while Text5 to Text7 are not counted.
/// </summary>
internal struct NameSet
{
    public string Text1;
    public string Text2;
    public string Text3;
    public string Text4;
    public string Text5;
    public string Text6;
    public string Text7;

    public void FillEmptyFrom(NameSet other)
    {
        if (string.IsNullOrEmpty(this.Text1) && !string.IsNullOrEmpty(other.Text1))
        {
            this.Text1 = other.Text1;
        }
        if (string.IsNullOrEmpty(this.Text2) && !string.IsNullOrEmpty(other.Text2))
        {
            this.Text2 = other.Text2;
        }
        if (string.IsNullOrEmpty(this.Text3) && !string.IsNullOrEmpty(other.Text3))
        {
            this.Text3 = other.Text3;
        }
        if (string.IsNullOrEmpty(this.Text4) && !string.IsNullOrEmpty(other.Text4))
        {
            this.Text4 = other.Text4;
        }
        if (string.IsNullOrEmpty(this.Text5) && !string.IsNullOrEmpty(other.Text5))
        {
            this.Text5 = other.Text5;
        }
        if (string.IsNullOrEmpty(this.Text6) && !string.IsNullOrEmpty(other.Text6))
        {
            this.Text6 = other.Text6;
        }
        if (string.IsNullOrEmpty(this.Text7) && !string.IsNullOrEmpty(other.Text7))
        {
            this.Text7 = other.Text7;
        }
    }

    public bool HasContent()
    {
        if (!string.IsNullOrEmpty(this.Text1))
        {
            return true;
        }
        if (!string.IsNullOrEmpty(this.Text2))
        {
            return true;
        }
        if (!string.IsNullOrEmpty(this.Text3))
        {
            return true;
        }
        return !string.IsNullOrEmpty(this.Text4);
    }
}
