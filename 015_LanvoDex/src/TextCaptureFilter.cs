/*
 * Captures text that starts at "[" and ends at "]", and tracks nesting depth so that inner bracket
 * pairs stay inside one token. AdvancePosition changes the depth on bracket bytes and appends
 * every byte. ExtractSegment lets the token end only when the depth is back at zero, and
 * NotifyOwner copies the collected text into CapturedText before handing off to the base. Reset
 * clears the text and the depth before reuse.
 */
using System.Text;

internal class TextCaptureFilter : PatternNode
{
    #region private field
    private string immediateName;
    private StringBuilder name;
    private int levelOfBrackets;
    #endregion
    #region constructor
    public TextCaptureFilter(PatternNode parentTokenizer, byte[] data)
        : base(parentTokenizer, data)
    {
        SetFinished(true);
        this.StartMarkers = new byte[][] { Encoding.ASCII.GetBytes("[") };
        this.EndMarkers = new byte[][] { Encoding.ASCII.GetBytes("]") };
        name = new StringBuilder();
    }
    #endregion
    #region public methods
    /// <summary>
    /// Gets or sets the text captured for the current token.
    /// </summary>
    public string CapturedText
    {
        get
        {
            return immediateName;
        }
        set
        {
            immediateName = value;
        }
    }
    /// <summary>
    /// Resets the captured text and the bracket level.
    /// </summary>
    public override void Reset()
    {
        // Null means nothing has been captured since the last reset.
        immediateName = null;
        name = new StringBuilder();
        levelOfBrackets = 0;
        base.Reset();
    }
    #endregion
    #region override methods
    protected override byte[] ExtractSegment(int pdfEncodedByteIndex, out int tokenEnd)
    {
        tokenEnd = -1;
        byte[] delimiter = Encoding.ASCII.GetBytes("");
        // A match counts only at depth zero; inside nested brackets null is returned so scanning
        // goes on.
        if (ByteArrayHelper.MatchesAt(Data, pdfEncodedByteIndex, delimiter))
        {
            if (levelOfBrackets == 0)
            {
                tokenEnd = pdfEncodedByteIndex;
                return delimiter;
            }
        }
        return null;
    }
    protected override void AdvancePosition(int index)
    {
        switch (Data[index])
        {
            // 93 is ASCII ']' and 91 is '['; the depth changes before the byte is appended, so the
            // brackets themselves are part of the captured text.
            case 93:
                levelOfBrackets--;
                break;
            case 91:
                levelOfBrackets++;
                break;
        }
        name.Append(Encoding.ASCII.GetString(new[] { Data[index] }));
        base.AdvancePosition(index);
    }
    protected override void NotifyOwner()
    {
        // CapturedText is set before the base notification, so the owner can read it when it is
        // notified.
        immediateName = name.ToString();
        base.NotifyOwner();
    }
    #endregion
}
