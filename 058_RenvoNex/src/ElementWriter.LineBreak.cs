// Written from its callers: the hard line break of the plain-text writer (WordMarkupConverter, UrlRequestWriter and
// NodeWriter call it at paragraph ends, <br> and new-line tokens; FlushPending and WriteBufferedText end the held line
// with it). It ends the current line: an owed break first, then the held text (with the quote prefix when it starts
// the line); pending spaces at the line end are dropped, except the one after a "--" line (the "-- " signature
// separator, which IsValid tracks); then CR LF, and the next line starts fresh.
partial class ElementWriter
{
    public void WriteLineBreak()
    {
        if (this.NeedsNewline)
        {
            this.Output.Write("\r\n");
            this.outputLength += 2;
            this.LineBreakWritten = true;
            this.NeedsNewline = false;
        }
        if (this.Formatted)
        {
            if (this.FlushedLength == 0 && this.SkipLeading && (this.Position != 0 || this.Depth != 0))
            {
                int i = 0;
                while (i < this.Depth)
                {
                    this.Output.Write('>');
                    i++;
                }
                if (this.Position != 0 && (this.Depth != 0 || this.Buffer[0] == '>' || this.Buffer[0] == ' '))
                    this.Output.Write(' ');
            }
            if (this.Position > this.FlushedLength)
            {
                this.Output.Write(this.Buffer, 0, this.Position - this.FlushedLength, escapeEnabled ? this : null);
                this.FlushedLength = this.Position;
            }
        }
        if (this.IsValid && this.Position == 2 && this.PendingSpaces != 0)
        {
            this.Output.Write(' ');
            this.Position++;
        }
        this.Output.Write("\r\n");
        this.outputLength += this.Position + 2;
        this.LineBreakWritten = true;
        this.Position = 0;
        this.FlushedLength = 0;
        this.LineBase = 0;
        this.PendingSpaces = 0;
        this.PendingBreakPos = 0;
        this.WrapLimit = 0;
        this.Wrapped = false;
        this.IsValid = true;
    }
}
