/*
 * Wraps a DestinationNameTree as a DestinationItem. Items and ToPdfObject both hand out the same
 * tree, so values written later by the setters show up in a tree already returned. Each setter
 * stores a string or boolean entry under a key obtained from PdfNamedAction.b.
 */
using LanvoDex.Actions;

internal class ActionDictionary : DestinationItem
{
  private DestinationNameTree dictionary;
  private bool isSealed;

  public ActionDictionary(DestinationNameTree dictionary, bool isSealed)
  {
    this.dictionary = dictionary;
    this.isSealed = isSealed;
  }

  /// <summary>
  /// Builds a new tree holding the title string, two name entries and the enabled flag, then always
  /// marks the item sealed; the other constructor takes its sealed flag from the caller.
  /// </summary>
  public ActionDictionary(string title, string name, bool enabled)
  {
    this.dictionary = new DestinationNameTree();
    this.dictionary[PdfNamedAction.b("", 2)] = (PdfObject) new PdfStringObject(title);
    this.dictionary[PdfNamedAction.b("", 2)] = (PdfObject) new PdfName(PdfNamedAction.b("", 2));
    this.dictionary[PdfNamedAction.b("", 2)] = (PdfObject) new PdfName(name);
    this.dictionary[PdfNamedAction.b("", 2)] = (PdfObject) new PdfBooleanObject(enabled);
    this.isSealed = true;
  }

  public PdfObject Items
  {
    get
    {
      return this.dictionary;
    }
  }

  PdfObject DestinationItem.ToPdfObject() => this.Items;

  public bool IsSealed
  {
    get
    {
      return this.isSealed;
    }
  }

  public string Url
  {
    set
    {
      // Null, empty or whitespace-only values are ignored, so any earlier entry under this key
      // stays in place; Title follows the same rule.
      if (value == null || !(value.Trim() != ""))
        return;
      this.dictionary[PdfNamedAction.b("", 1)] = (PdfObject) new PdfStringObject(value);
    }
  }

  public string Description
  {
    get
    {
      return PdfNamedAction.b("", 17);
    }
  }

  public string Title
  {
    set
    {
      if (value == null || !(value.Trim() != ""))
        return;
      this.dictionary[PdfNamedAction.b("", 9)] = (PdfObject) new PdfStringObject(value);
    }
  }

  public bool Enabled
  {
    set
    {
      // Unlike Url and Title, every value is written here, false included.
      this.dictionary[PdfNamedAction.b("", 11)] = (PdfObject) new PdfBooleanObject(value);
    }
  }
}
