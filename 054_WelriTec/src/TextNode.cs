/*
 * Describes one page to save: its index, the output file name, and an optional stream with a flag
 * telling whether the stream stays open after writing. HasStream only checks that a stream was
 * set, and OpenStream wraps the current stream and flag in a new StreamHandle on each call.
 */
using System.IO;

internal class TextNode
{
    internal void SetIndex(int value)
    {
        this.index = value;
    }

    internal StreamHandle OpenStream()
    {
        return new StreamHandle(this.pageStream, this.leaveStreamOpen);
    }

    public Stream get_PageStream()
    {
        return this.pageStream;
    }

    public void set_PageStream(Stream value)
    {
        this.pageStream = value;
    }

    public bool get_LeaveStreamOpen()
    {
        return this.leaveStreamOpen;
    }

    public void set_LeaveStreamOpen(bool value)
    {
        this.leaveStreamOpen = value;
    }

    public string get_FileName()
    {
        return this.fileName;
    }

    public void set_FileName(string value)
    {
        this.fileName = value;
    }

    public int get_Index()
    {
        return this.index;
    }

    internal bool HasStream()
    {
        return this.pageStream != null;
    }

    private Stream pageStream;

    private string fileName;

    private int index;

    private bool leaveStreamOpen;
}
