/// <summary>
/// Font writer that, when constructed, initializes its tables and then copies each glyph-map
/// entry's Left and Top into Mapping(). It uses indices unchanged and always reports itself
/// complete. Output either re-serializes the font or passes the parent's original bytes through.
/// </summary>
internal class PageHandler : FontWriter
{
      public PageHandler(FontInfo font)
            : base(font)
      {
            this.InitializeTables();
            this.LoadGlyphMapping();
      }
      [System.Runtime.CompilerServices.SpecialName]
      public override bool IsComplete()
      {
            return true;
      }
      private void LoadGlyphMapping()
      {
            System.Collections.IEnumerator enumerator = Font().GlyphMap().Entries().GetEnumerator();
            try
            {
                  while (enumerator.MoveNext())
                  {
                        Margin2 current = (Margin2)enumerator.Current;
                        this.Mapping().Add(current.Left, current.Top);
                  }
            }
            finally
            {
                  System.IDisposable disposable = enumerator as System.IDisposable;
                  if (disposable != null)
                  {
                        disposable.Dispose();
                  }
            }
      }
      protected override int ResolveIndex(int index)
      {
            return index;
      }
      public override void WriteTo(System.IO.Stream output)
      {
            // A dirty font is rebuilt by TrueTypeFontParser.Save. An unchanged font is copied from
            // the parent stream, which the using block disposes afterwards.
            if (this.Font().IsDirty())
            {
                  TrueTypeFontParser parser = new TrueTypeFontParser();
                  parser.Save(Font(), output);
            }
            else
            {
                  using (System.IO.Stream stream = this.Font().Parent().OpenStream())
                  {
                        GeneralUtils.CopyStream(stream, output);
                  }
            }
      }
      /// <summary>
      /// Always throws InvalidOperationException, with its message produced by PdfNamedAction.b.
      /// </summary>
      public override System.Collections.Hashtable GetDictionary()
      {
            int key = 7;
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
      }
}
