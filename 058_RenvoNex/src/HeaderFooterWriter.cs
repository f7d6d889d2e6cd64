internal partial class HeaderFooterWriter : HeaderFooterWriterBase
{
  /// <summary>
  /// Callback passed unchanged into each HtmlTokenizer that CreateWriter builds.
  /// </summary>
  protected ElementCallback Context;
  internal bool HasPendingStore { get { return PendingStore != null; } }
  /// <summary>
  /// Store handed to Attach while the header or footer text is read in its place; TakePendingStore
  /// returns it and clears this field, so HasPendingStore is true only between those two calls.
  /// </summary>
  protected ContentWriter3 PendingStore;
  protected bool IsRoot;
  protected HtmlTokenizer Writer;
  private HtmlWriter htmlOutput;
  /// <summary>
  /// Pipeline from the converter overload, kept after the header when a footer exists so the footer
  /// can reuse it through qgg.
  /// </summary>
  protected ExtractionPipeline TextWriter;
  /// <summary>
  /// Set by Attach: true when the pending store belongs to the header, false when it belongs to the
  /// footer. TakePendingStore branches on it.
  /// </summary>
  protected bool StoreCached;
  internal HeaderFooterWriter(string headerText, string footerText, RenvoNex.Implementation.IO.HeaderFooterNote note, bool isRoot, ElementCallback context)
  {
    this.HeaderText = headerText;    
    this.FooterText = footerText;    
    this.Note = note;    
    this.IsRoot = isRoot;    
    this.Context = context;    
  }

  /// <summary>
  /// Creates htmlOutput only on the first call, giving the header text to gqr and the footer text
  /// to gqq on one instance. Later calls skip that setup and run only the final gqq.
  /// </summary>
  internal override void __n5feceb66ffc86f38d952786c(IDocumentParameters parameters)
  {

    if ((htmlOutput == null))
    {
      if (this.HeaderText != null)
      {
        this.htmlOutput = new HtmlWriter(parameters);
        this.htmlOutput.gqr(this.HeaderText);
      }
      if (this.FooterText != null)
      {
        if (this.htmlOutput == null)
          this.htmlOutput = new HtmlWriter(parameters);
        this.htmlOutput.gqq(this.FooterText);
      }
    }
    this.htmlOutput.gqq();
  }
  private void CreateWriter(string text, ContentWriter output)
  {
    // Tokenizer over the raw text; its third argument is true only for Text notes.
    HtmlTokenizer2 tokenizer = new HtmlTokenizer2(new CharBuffer2(text), false, Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, 64, 8);
    ContentWriter3 source = tokenizer;
    // Html notes wrap the tokenizer in BodyWriter2, while Text notes feed the tokenizer straight
    // to the writer.
    if (this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Html)
    {
      source = new BodyWriter2(tokenizer, null, false, 4096);
    }
    Writer = new HtmlTokenizer(source, output, true, false, this.IsRoot, this.Context, true, false, true, 0, -1, false);
  }
  /// <summary>
  /// Disposes Writer, TextWriter and Tokenizer in turn and nulls each one, so a repeated call skips
  /// them. It then resets and disposes the base.
  /// </summary>
  protected override void __n5feceb66ffc86f38d952786c(bool disposing)
  {
    if (this.Writer != null)
    {
      ((System.IDisposable)this.Writer).Dispose();
      this.Writer = null;
    }
    if (this.TextWriter != null)
    {
      ((System.IDisposable)this.TextWriter).Dispose();
      this.TextWriter = null;
    }
    if (this.Tokenizer != null)
    {
      ((System.IDisposable)this.Tokenizer).Dispose();
      this.Tokenizer = null;
    }
    base.Reset();
    base.__n5feceb66ffc86f38d952786c(disposing);
  }

  /// <summary>
  /// Writes each part at most once: IsOpen records that the header is done, IsModified that the
  /// footer is done. For Text notes the text is bracketed by calls naming P and Class, then closed
  /// by qei in reverse order.
  /// </summary>
  internal void Write(bool header, ContentWriter output)
  {
    if (header)
    {
      if (this.HeaderText != null && !this.IsOpen)
      {
        if ((this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text))
        {
          output.__n5feceb66ffc86f38d952786c(RenvoNex.Implementation.IO.Html.HtmlNameIndex.P);
          output.__n5feceb66ffc86f38d952786c(RenvoNex.Implementation.IO.Html.HtmlNameIndex.Class);
          output.qer();
        }
        this.CreateWriter(HeaderText, output);
        // Pumps the writer until __nd4735e3a265e16eee03f5971 reports true.
        while (!this.Writer.__nd4735e3a265e16eee03f5971())
        {
        }
        IsOpen = true;
        // With a footer still to come, the writer is kept so the footer can feed it through ewl
        // instead of building a new one.
        if (this.FooterText == null)
        {
          ((System.IDisposable)Writer).Dispose();
          this.Writer = null;
        }
        if ((this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text))
        {
          output.qei(RenvoNex.Implementation.IO.Html.HtmlNameIndex.Class);
          output.qei(RenvoNex.Implementation.IO.Html.HtmlNameIndex.P);
        }
      }
      return;
    }
    // A footer request arriving before the header was written marks the header as done, so the
    // header is never emitted after the footer.
    if (this.HeaderText != null && !this.IsOpen)
    {
      this.IsOpen = true;
    }
    if (this.FooterText != null && !this.IsModified)
    {
      if ((this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text))
      {
        output.__n5feceb66ffc86f38d952786c(RenvoNex.Implementation.IO.Html.HtmlNameIndex.P);
        output.__n5feceb66ffc86f38d952786c(RenvoNex.Implementation.IO.Html.HtmlNameIndex.Class);
        output.qer();
      }
      if (this.Writer != null)
      {
        this.Writer.ewl(FooterText, this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text);
      }
      else
      {
        this.CreateWriter(this.FooterText, output);
      }
      while (!this.Writer.__nd4735e3a265e16eee03f5971())
      {
      }
      ((System.IDisposable)Writer).Dispose();
      this.Writer = null;
      // Marks the footer done so a later call does not write it again.
      this.IsModified = true;
      if ((this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text))
      {
        output.qei(RenvoNex.Implementation.IO.Html.HtmlNameIndex.Class);
        output.qei(RenvoNex.Implementation.IO.Html.HtmlNameIndex.P);
      }
    }
  }

  /// <summary>
  /// Follows the same header and footer flow as Write, but it drives an ExtractionPipeline into the
  /// converter instead of an HtmlTokenizer into a ContentWriter.
  /// </summary>
  internal override void __n5feceb66ffc86f38d952786c(bool header, HtmlBodyConverter converter)
  {
    HtmlTokenizer2 tokenizer;
    if (header)
    {
      if (this.HeaderText != null && !this.IsOpen)
      {
        tokenizer = new HtmlTokenizer2(new CharBuffer2(this.HeaderText), false,
           Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, 64, 8);
        this.TextWriter = new ExtractionPipeline(tokenizer, converter,  null, true, Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, false);
        while (!this.TextWriter.__nd4735e3a265e16eee03f5971())
        {
        }
        IsOpen = true;
        if (this.FooterText == null)
        {
          ((System.IDisposable)TextWriter).Dispose();
          this.TextWriter = null;
          return;
        }
      }
      return;
    }
    if (this.HeaderText != null && !this.IsOpen)
    {
      IsOpen = true;
    }
    if (this.FooterText != null && !this.IsModified)
    {
      if (this.TextWriter != null)
      {
        this.TextWriter.qgg(this.FooterText, Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text);
      }
      else
      {
        tokenizer = new HtmlTokenizer2(new CharBuffer2(this.FooterText), false,
         Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, 64, 8);
        this.TextWriter = new ExtractionPipeline(tokenizer, converter,  null, true, Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, false);
      }
      while (!this.TextWriter.__nd4735e3a265e16eee03f5971())
      {
      }
      ((System.IDisposable)TextWriter).Dispose();
      this.TextWriter = null;
      this.IsModified = true;
    }
  }

  /// <summary>
  /// Hands the header or footer emission to htmlOutput through gqr. The flag is passed only for the
  /// footer, and IsOpen and IsModified again stop repeats.
  /// </summary>
  internal override void __n5feceb66ffc86f38d952786c(bool header, bool flag)
  {
    if (header)
    {
      if (this.HeaderText != null && !this.IsOpen)
      {
        this.htmlOutput.gqr();
        this.IsOpen = true;
      }
      return;
    }
    if (this.HeaderText != null && !this.IsOpen)
    {
      this.htmlOutput.gqr();
      this.IsOpen = true;
    }
    if (this.FooterText != null && !this.IsModified)
    {
      this.htmlOutput.gqr(flag);
      this.IsModified = true;
    }
  }

  /// <summary>
  /// Forwards the level to gqq only when htmlOutput exists; otherwise it does nothing.
  /// </summary>
  internal override void __n5feceb66ffc86f38d952786c(int level)
  {
    if (this.htmlOutput != null)
    {
      this.htmlOutput.gqq(level);
    }
  }

  internal override void SetLevel(int level)
  {
    if (this.htmlOutput != null)
    {
      this.htmlOutput.gqr(level);
    }
  }

  /// <summary>
  /// Ends an Attach round. For a header (StoreCached true) it marks the header done and keeps
  /// Tokenizer if a footer will reuse it. For a footer it marks the footer done and disposes
  /// Tokenizer.
  /// </summary>
  internal ContentWriter3 TakePendingStore()
  {
    ContentWriter3 store;
    if (this.StoreCached)
    {
      this.IsOpen = true;
      if (this.FooterText == null)
      {

        ((System.IDisposable)Tokenizer).Dispose();
        this.Tokenizer = null;
      }
    }
    else
    {
      this.IsModified = true;
      ((System.IDisposable)Tokenizer).Dispose();
      this.Tokenizer = null;
    }

    store = PendingStore;
    PendingStore = null;
    return store;
  }
  /// <summary>
  /// Returns the given store unchanged when there is nothing left to emit. Otherwise it saves the
  /// store and returns Tokenizer pointed at the text, and the caller gets the store back from
  /// TakePendingStore. Example: header "X" with no footer gives Attach(true, s) returning
  /// Tokenizer; TakePendingStore returns s; Attach(false, s) then returns s.
  /// </summary>
  internal ContentWriter3 Attach(bool header, ContentWriter3 store)
  {
    if (header)
    {
      if (this.HeaderText == null || this.IsOpen)
        return store;

      PendingStore = store;
      // Reuses a tokenizer kept from the header through ResetWith, and builds a new one only when
      // none exists.
      if (Tokenizer != null)
        this.Tokenizer.ResetWith(HeaderText, this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text);
      else
        this.Tokenizer = new HtmlTokenizer2(new CharBuffer2(this.HeaderText), false,
         Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, 64, 8);

      this.StoreCached = true;
      return Tokenizer;
    }

    // As in Write, a footer request closes off an unwritten header.
    if (this.HeaderText != null && !this.IsOpen)
      this.IsOpen = true;

    if (this.FooterText == null || this.IsModified)
      return store;

    PendingStore = store;
    if (this.Tokenizer != null)
      this.Tokenizer.ResetWith(this.FooterText, this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text);
    else
      this.Tokenizer = new HtmlTokenizer2(new CharBuffer2(this.FooterText), false,
      this.Note == RenvoNex.Implementation.IO.HeaderFooterNote.Text, 64, 8);

    this.StoreCached = false;
    return this.Tokenizer;
  }

  /// <summary>
  /// Lets callers see whether the pending store belongs to the header.
  /// </summary>
  internal bool IsStoreCached { get { return this.StoreCached; } }
}
