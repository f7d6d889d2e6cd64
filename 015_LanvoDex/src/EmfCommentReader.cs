/*
 * Extracts the text of GDI comment records from EMF data. ParseComments builds a private reader
 * over the bytes, and CollectComments creates the result collection and runs TryCapture. OnEnd
 * adds each comment's decoded UTF-16 text to that collection.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal partial class EmfCommentReader : EmfRecordHandlerBase
{
    private EmfCommentReader(byte[] data)
        : base(new MetafileImage(data), new PageRecorder())
    {
    }

    internal static StringCollection ParseComments(byte[] data)
    {
        EmfCommentReader reader = new EmfCommentReader(data);
        return reader.CollectComments();
    }

    private StringCollection CollectComments()
    {
        // Assigned before TryCapture because OnEnd adds to it; each ParseComments call gets its
        // own reader and list.
        pse = new StringCollection();
        TryCapture(default(SizeF), false);
        return pse;
    }

    protected override void OnEnd()
    {
        if (RecordReader.adot() == GdiEmfRecordType.EmfGdiComment)
        {
            // The comment data is read as a 32-bit byte count followed by that many bytes decoded
            // as UTF-16.
            int length = StreamReader.ReadInt32();
            string text = Encoding.Unicode.GetString(StreamReader.ReadBytes(length));
            // The last character is dropped from non-empty text, so a one-character comment adds
            // an empty string; empty text adds nothing.
            if (text.Length > 0)
                pse.Add(text.Substring(0, text.Length - 1));
        }
    }

    protected override void Initialize()
    {
    }

    protected override ChartSeriesElement __nef2d127de37b942baad06145()
    {
        return null;
    }
}
