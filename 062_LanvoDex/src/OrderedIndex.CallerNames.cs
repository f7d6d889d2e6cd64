// The TrueType glyph entry (glyph index, advance width, character code) under the names the font readers
// use: 062 TrueTypeFont2 and 015 TrueTypeFont3 read Index/Width/CharCode/IsEmpty for Primary/Secondary/Limit
// (015 TrueTypeFont3 sets glyph.Width beside glyph.Primary and glyph.Limit = the character code).
partial struct OrderedIndex
{
    public int Index
    {
        get { return Primary; }
        set { Primary = value; }
    }

    public int Width
    {
        get { return Secondary; }
        set { Secondary = value; }
    }

    public int CharCode
    {
        get { return Limit; }
        set { Limit = value; }
    }

    public bool IsEmpty
    {
        get { return IsDegenerate; }
    }
}
