/*
 * Keeps created and modified times and a revision number, and mirrors each one into a dictionary
 * exposed as the wrapped PDF element.
 */
using System;
using LanvoDex.Actions;

internal class TimestampTracker : IPdfWrapper
{
    private DateTime created = DateTime.Now;
    private DateTime modified = DateTime.Now;
    private PdfDictionary dictionary = new PdfDictionary();
    private int revision;

    /// <summary>
    /// The field initializers leave the dictionary empty; calling the setters here is what writes
    /// the two time entries.
    /// </summary>
    public TimestampTracker()
    {
      this.Created = DateTime.Now;
      this.Modified = DateTime.Now;
    }

    public DateTime Created
    {
      get { return this.created; }
      set
      {
        this.created = value;
        this.dictionary.SetValue((string) ProgramInfo.Pda().Clone(), value);
      }
    }

    public DateTime Modified
    {
      get { return this.modified; }
      set
      {
        this.modified = value;
        this.dictionary.SetValue((string) WarningInfo.Pda().Clone(), value);
      }
    }

    internal int Revision
    {
      get { return this.revision; }
      set
      {
        // Only a change is written, so the default revision of 0 gets no dictionary entry unless
        // it is set back to 0 after another value.
        if (this.revision == value)
          return;
        this.revision = value;
        this.dictionary.SetValue(PdfNamedAction.b("", 3), this.revision);
      }
    }

    PdfObject IPdfWrapper.Element
    {
      get { return this.dictionary; }
    }
}
