/// <summary>
/// Holds one name and its hex text, split from a line on ';', and lazily turns the text into code
/// points of four hex digits each, caching the array on first use.
/// </summary>
internal class CodeMapping
{
    private string name;
    private string text;
    private int[] codePoints = null;

    public CodeMapping(string line)
    {
        string[] parts = line.Split(new char[] { ';' });
        // Anything other than exactly one ';' throws ArgumentException.
        if (parts.Length != 2)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        Name = parts[0];
        Text = parts[1].Replace(LanvoDex.Actions.PdfNamedAction.b("", 0), "");
    }

    public CodeMapping(string name, string text) { Name = name; Text = text; }

    /// <summary>
    /// True when the text has more than four characters, such as two code points.
    /// </summary>
    public bool HasLongCode
    {
        get { return Text.Length > 4; }
    }

    public int[] CodePoints
    {
        get
        {
            if (codePoints == null)
            {
                // A tail shorter than four digits is dropped: "00410042" gives {0x41, 0x42}, while
                // "004" gives an empty array, which makes Index throw.
                codePoints = new int[Text.Length / 4];
                for (int i = 0; i < codePoints.Length; i++)
                {
                    codePoints[i] = int.Parse(Text.Substring(i * 4, 4), System.Globalization.NumberStyles.HexNumber);
                }
            }
            return codePoints;
        }
    }

    public string Name
    {
        get { return name; }
        private set { name = value; }
    }

    public string Text
    {
        get { return text; }
        private set { text = value; }
    }

    public int Index
    {
        get { return CodePoints[0]; }
    }

    public override string ToString() { return Name + ';' + Text + '(' + (char)Index + ')'; }
}
