/*
 * Gathers the bytes of a stream into text while tracking square-bracket depth, and accepts a
 * tab-based two-byte end marker only when that depth is zero. ProcessByte updates the shared depth
 * counter and text buffer for each byte, ReadBlock checks for the marker, Finish publishes the
 * buffer through Text, and Reset clears all of this state.
 */
using System;
using System.Text;
internal class BracketTextFilter : TIFFStreamEncoder
{
    private string strTag;

    private StringBuilder tagName;

    /// <summary>
    /// Bracket depth: each '[' adds one and each ']' subtracts one, so a stray ']' makes it
    /// negative.
    /// </summary>
    private int counter;
    public BracketTextFilter(TIFFStreamEncoder parent, byte[] tiffdoc) : base(parent, tiffdoc)
    {
        
        char c = Convert.ToChar(0x41);

        this.setApplyPrediction(true);     

        // Both tag sets hold the same marker that ReadBlock matches.
        this.compressionTags = new byte[][] { System.Text.Encoding.ASCII.GetBytes("\t"[0] + "" + c) };
        this.decompressionTags = new byte[][] { System.Text.Encoding.ASCII.GetBytes("\t"[0] + "" + c) };

        this.tagName = new StringBuilder();

    }

    public string Text
    {
        get { return strTag; }
        set { strTag = value; }
    }

    public override void Reset()
    {
        // set it to null
        strTag = null;
        tagName = new StringBuilder();
        counter = 0;
        // invoke reset on base
        base.Reset();
    }

    protected override byte[] ReadBlock(int nOffset, out int writeOffset)
    {
        // Stays -1 whenever null is returned.
        writeOffset = -1;
        byte[] endMarker = System.Text.Encoding.ASCII.GetBytes("\t"[0] + "" + Convert.ToChar(0x41));
        // find end
        if (!ByteMatcher.bytematch(bytes, nOffset, endMarker))
            return null;
        // brackets must be balanced
        if (counter != 0)
            return null;
        // Reached only when the marker matches at nOffset with balanced brackets; for example,
        // after "[a]" the counter is back at 0.
        writeOffset = nOffset;
        return endMarker;
    }

    protected override void ProcessByte(int nOffset)
    {
        if (bytes[nOffset] == '[')
            counter++;
        else if (bytes[nOffset] == ']')
            counter--;
        // Each byte is decoded on its own as ASCII, so bytes above 127 become '?'.
        tagName.Append(System.Text.Encoding.ASCII.GetString(new byte[] { bytes[nOffset] }));
        base.ProcessByte(nOffset);
    }

    /// <summary>
    /// Text holds the gathered bytes only after this runs; after Reset it is null.
    /// </summary>
    protected override void Finish()
    {
        // set the tag name
         strTag = tagName.ToString();
        // continue
        base.Finish();
    }
}
