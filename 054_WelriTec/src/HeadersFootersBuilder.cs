/*
 * Reads header and footer content for the last section of the document through three nested
 * callbacks. BuildHeadersFooters starts the read with ProcessPlacement, which passes
 * ProcessPageKind down for each accepted element, which in turn passes AppendHeaderFooter. The
 * first two store the accepted element type in the placement and pageKind fields, and
 * AppendHeaderFooter reads both to choose the target. Each filled header or footer is cloned into
 * one of two lists, and the section then gets a new HeadersFooters object.
 */
using WelriTec;
using WelriTec.Documents;
using System.Runtime.CompilerServices;

#nullable disable
internal class HeadersFootersBuilder : ContentParserBase
{
  /// <summary>
  /// Set by ProcessPlacement; AppendHeaderFooter treats const_0 as header and any other stored
  /// value as footer.
  /// </summary>
  private HeaderFooterKind placement;
  private HeaderFooterKind pageKind;
  private HeaderFooterKind stage;
  /// <summary>
  /// Assigned only in AppendHeaderFooter and not cleared afterwards, so it keeps the last chosen
  /// header or footer between calls.
  /// </summary>
  internal HeaderFooter CurrentHeaderFooter;

  [SpecialName]
  internal void SetPlacement(HeaderFooterKind value) => this.placement = value;

  [SpecialName]
  internal HeaderFooterKind GetPlacement() => this.placement;

  [SpecialName]
  internal void SetPageKind(HeaderFooterKind value) => this.pageKind = value;

  [SpecialName]
  internal HeaderFooterKind GetPageKind() => this.pageKind;

  [SpecialName]
  internal void SetStage(HeaderFooterKind value) => this.stage = value;

  [SpecialName]
  internal HeaderFooterKind GetStage() => this.stage;

  internal int BuildHeadersFooters()
  {
    int num = this.method_3().method_16(new BodyReadCallback(this.ProcessPlacement));
    // Runs after the whole read returns, replacing the section's headersFooters_0 with a new
    // instance built from that same section.
    this.method_5().LastSection.headersFooters_0 = new HeadersFooters(this.method_5().LastSection);
    return num;
  }

  internal int ProcessPlacement(byte elementType, long length)
  {
    // Starts as int_2; any element type outside the cases below yields int_3 instead.
    int num = ResultCodes.int_2;
    switch ((HeaderFooterKind) elementType)
    {
      case HeaderFooterKind.const_0:
      case HeaderFooterKind.const_1:
        this.SetPlacement((HeaderFooterKind) elementType);
        // The nested read gets this element's length, so ProcessPageKind only sees children of
        // this placement element.
        num = this.method_3().method_6(length, new BodyReadCallback(this.ProcessPageKind));
        break;
      default:
        num = ResultCodes.int_3;
        break;
    }
    return num;
  }

  internal int ProcessPageKind(byte elementType, long length)
  {
    int num = ResultCodes.int_2;
    switch ((HeaderFooterKind) elementType)
    {
      case HeaderFooterKind.const_2:
      case HeaderFooterKind.const_3:
      case HeaderFooterKind.const_4:
        this.SetPageKind((HeaderFooterKind) elementType);
        num = this.method_3().method_6(length, new BodyReadCallback(this.AppendHeaderFooter));
        break;
      default:
        num = ResultCodes.int_3;
        break;
    }
    return num;
  }

  internal int AppendHeaderFooter(byte elementType, long length)
  {
    int num = ResultCodes.int_2;
    if (elementType == (byte) 5)
    {
      // Chosen from the placement stored by the enclosing ProcessPlacement call, for example
      // const_1 selects the footer properties below.
      bool flag = this.GetPlacement() == HeaderFooterKind.const_0;
      HeadersFooters headersFooters = new HeadersFooters(this.method_5().LastSection);
      // Page kind maps const_2 to first page, const_3 to even and const_4 to odd, the only values
      // ProcessPageKind passes on.
      switch (this.GetPageKind())
      {
                case HeaderFooterKind.const_2:
                    CurrentHeaderFooter = flag ? headersFooters.FirstPageHeader : headersFooters.FirstPageFooter;
                    break;
                case HeaderFooterKind.const_3:
                    CurrentHeaderFooter = flag ? headersFooters.EvenHeader : headersFooters.EvenFooter;
                    break;
                case HeaderFooterKind.const_4:
                    CurrentHeaderFooter = flag ? headersFooters.OddHeader : headersFooters.OddFooter;
                    break;
      }
      if (CurrentHeaderFooter != null)
      {
        DocReader docReader = new DocReader(this.method_1(), this.method_5(), false);
        BodyTableReader bodyReader = docReader.method_15();
        this.method_1().method_29(CurrentHeaderFooter);
        num = this.method_3().method_9<HeaderFooter>(length, new ElementCallback<HeaderFooter>(bodyReader.ApplyElementToObject), CurrentHeaderFooter);
        // A header or footer that read no children gets one new Paragraph, so it is never left
        // empty.
        if (!CurrentHeaderFooter.HasChildElements)
        {
          Paragraph fromParagraph = new Paragraph(CurrentHeaderFooter.Document);
          CurrentHeaderFooter.method_32(fromParagraph, CurrentHeaderFooter.FirstParagraph);
        }
      }
      // Headers are cloned into list_0 and footers into list_1, keyed by the same flag.
      if (flag)
        this.method_1().list_0.Add((HeaderFooter) CurrentHeaderFooter.Clone());
      else
        this.method_1().list_1.Add((HeaderFooter) CurrentHeaderFooter.Clone());
    }
    else
      num = ResultCodes.int_3;
    return num;
  }
}
