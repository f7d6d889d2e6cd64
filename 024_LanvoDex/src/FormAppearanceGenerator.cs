/*
 * Builds a property bag of resource entries for one page, and can first draw text appearances onto
 * the page's widget annotations. BuildFormFieldMap is the entry point. When the page's file
 * document has a form whose NeedAppearances is set, it calls GenerateAppearances before anything
 * else, so the widget dictionaries are already changed when the collectors read them. It then
 * merges the results of five collectors, adds the annotation array, and walks a chain of parent
 * dictionaries, merging fonts and nodes found along the way. GenerateAppearances stores the
 * catalog's appearance string in an instance field, and that instance is shared through
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class FormAppearanceGenerator
{
  /// <summary>
  /// Set only when the catalog's entry holds a PdfString, so the shared instance keeps the previous
  /// string for a later document that lacks one.
  /// </summary>
  private string defaultAppearance = string.Empty;
  private static FormAppearanceGenerator instance;
  private static object syncRoot = new object();
  /// <summary>
  /// Characters removed from every operator name in ParseDefaultAppearance before it is compared.
  /// </summary>
  private char[] delimiters = new char[6]
  {
    '(',
    ')',
    '[',
    ']',
    '<',
    '>'
  };

  /// <summary>
  /// Creates the instance on the first call, taking a lock on syncRoot around the construction, and
  /// returns the stored instance on every later call.
  /// </summary>
  public static FormAppearanceGenerator GetInstance()
  {
    if (instance == null)
    {
      lock (syncRoot)
        instance = new FormAppearanceGenerator();
    }
    return instance;
  }

  /// <summary>
  /// Returns at most one entry: the value found in field under the looked-up name, stored under
  /// that same name. It returns an empty dictionary when field is null or has no such entry.
  /// </summary>
  private Dictionary<string, object> CollectFieldEntry(
    PdfDictionary field,
    LanvoDex.PdfPageBase page)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    PdfObject obj = field?.GetValue(PdfNamedAction.b(959641821U));
    if (obj != null)
      dictionary.Add(PdfNamedAction.b(959641821U), obj);
    return dictionary;
  }

  /// <summary>
  /// Gathers entries from two places, the field's nested dictionary and then the page dictionary's
  /// entry, into one map keyed by entry name. Dictionary.Add throws on a repeated key, so a name
  /// present in both sources raises ArgumentException.
  /// </summary>
  private Dictionary<string, object> CollectFieldFonts(
    PdfDictionary field,
    LanvoDex.PdfPageBase page)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    // Keyed by the resolved inner object. If two names reference the same object, the second name
    // reuses the FontCatalog built for the first instead of building a new one.
    Dictionary<PdfObject, FontCatalog> cache = new Dictionary<PdfObject, FontCatalog>();
    if (field == null)
      return dictionary;
    PdfObject value = field.GetValue(PdfNamedAction.b(959641821U));
    if (value != null)
    {
      // Resolves at most one level of indirection. Anything that is not a dictionary leaves fonts
      // null, and the method moves straight to the page-level part.
      PdfDictionary fonts = value is IndirectReference ? (value as IndirectReference).GetInnerObject() as PdfDictionary : value as PdfDictionary;
      if (fonts != null)
      {
        foreach (KeyValuePair<PdfName, PdfObject> entry in fonts.GetDictionary())
        {
          if (!(entry.Value is IndirectReference))
          {
            dictionary.Add(entry.Key.GetName(), new FontCatalog(page, entry.Value));
            continue;
          }
          IndirectReference reference = entry.Value as IndirectReference;
          if (!cache.ContainsKey(reference.GetInnerObject()))
          {
            PdfDictionary fontDictionary = reference.GetInnerObject() as PdfDictionary;
            // RaiseChanged runs only the first time a given inner object is met, because repeats
            // take the cached branch.
            fontDictionary.RaiseChanged();
            FontCatalog font = new FontCatalog(page, reference.GetInnerObject());
            dictionary.Add(entry.Key.GetName(), font);
            cache.Add(reference.GetInnerObject(), font);
          }
          else
            dictionary.Add(entry.Key.GetName(), cache[reference.GetInnerObject()]);
        }
      }
    }
    // This page-level lookup runs even when field had no nested dictionary. If the page has no
    // such entry, only the field's results are returned.
    PdfObject acroForm = page.Dictionary.GetValue(PdfNamedAction.b(959641821U));
    if (acroForm == null)
      return dictionary;
    // The page entry must be an indirect reference. Its target is wrapped in
    // PageResourceDictionary, and the same name is looked up inside it.
    value = new PageResourceDictionary((acroForm as IndirectReference).GetInnerObject() as PdfDictionary).GetValue(PdfNamedAction.b(959641821U));
    if (value == null)
      return dictionary;
    PdfDictionary resources = value as PdfDictionary;
    if (resources == null)
      return dictionary;
    // Entries from the page-level dictionary are added after the field's entries, under their own
    // names.
    foreach (KeyValuePair<PdfName, PdfObject> entry in resources.GetDictionary())
    {
      if (entry.Value is PdfDictionary)
        dictionary.Add(entry.Key.GetName(), (entry.Value as IndirectReference).GetInnerObject());
      dictionary.Add(entry.Key.GetName(), new FontCatalog(page, entry.Value));
    }
    return dictionary;
  }

  /// <summary>
  /// Does the same as the field half of CollectFieldFonts but with no cache. Every entry gets its
  /// own FontCatalog, and indirect entries are resolved once first. It returns empty for a null
  /// field, a missing entry, or a value that does not resolve to a dictionary.
  /// </summary>
  internal static Dictionary<string, object> CollectPageWidgets(
    PdfDictionary field,
    LanvoDex.PdfPageBase page)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    if (field == null)
      return dictionary;
    PdfObject value = field.GetValue(PdfNamedAction.b(959641821U));
    if (value == null)
      return dictionary;
    PdfDictionary source = value is IndirectReference ? (value as IndirectReference).GetInnerObject() as PdfDictionary : value as PdfDictionary;
    if (source == null)
      return dictionary;
    foreach (KeyValuePair<PdfName, PdfObject> entry in source.GetDictionary())
    {
      if (!(entry.Value is IndirectReference))
        dictionary.Add(entry.Key.GetName(), new FontCatalog(page, entry.Value));
      else
        dictionary.Add(entry.Key.GetName(), new FontCatalog(page, (entry.Value as IndirectReference).GetInnerObject()));
    }
    return dictionary;
  }

  /// <summary>
  /// Wraps each entry of the field's nested dictionary in a ContentOperator named after its key.
  /// For indirect entries that carry a reference, it also records the object number of that
  /// reference.
  /// </summary>
  internal static Dictionary<string, object> CollectFieldNodes(PdfDictionary field)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    if (field == null || !field.ContainsKey2(PdfNamedAction.b(959641821U)))
      return dictionary;
    PdfObject value;
    // A value that is not a direct dictionary is treated as an indirect reference. The check below
    // then returns empty if the result is still not a dictionary.
    if (!(field.GetValue(PdfNamedAction.b(959641821U)) is PdfDictionary))
      value = (field.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject();
    else
      value = field.GetValue(PdfNamedAction.b(959641821U));
    if (!(value is PdfDictionary))
      return dictionary;
    foreach (KeyValuePair<PdfName, PdfObject> entry in ((PdfDictionary) value).GetDictionary())
    {
      if (!(entry.Value is IndirectReference))
      {
        // A direct entry that is not a dictionary gives a null node to the ContentOperator.
        PdfDictionary node = entry.Value as PdfDictionary;
        dictionary.Add(entry.Key.GetName(), new ContentOperator(node, entry.Key.GetName()));
        continue;
      }
      IndirectReference reference = entry.Value as IndirectReference;
      ContentOperator contentOperator = new ContentOperator(reference.GetInnerObject() as PdfDictionary, entry.Key.GetName());
      // ObjectNumber is cast to int. Entries whose reference is null keep whatever number
      // ContentOperator starts with.
      if (reference.GetReference() != null)
        contentOperator.SetObjectNumber((int) reference.GetReference().ObjectNumber);
      dictionary.Add(entry.Key.GetName(), contentOperator);
    }
    return dictionary;
  }

  /// <summary>
  /// Works like CollectFieldNodes but records no object numbers. An indirect entry is resolved only
  /// when its objectIndex is zero or more, and it may be followed through a second indirection. In
  /// every other case an empty new PdfDictionary is wrapped. For example, an entry with objectIndex
  /// -1 yields a ContentOperator over an empty dictionary.
  /// </summary>
  internal Dictionary<string, object> CollectFieldChildren(PdfDictionary field)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    if (field == null || !field.ContainsKey2(PdfNamedAction.b(959641821U)))
      return dictionary;
    PdfObject value;
    if (!(field.GetValue(PdfNamedAction.b(959641821U)) is PdfDictionary))
      value = (field.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject();
    else
      value = field.GetValue(PdfNamedAction.b(959641821U));
    if (!(value is PdfDictionary))
      return dictionary;
    Dictionary<PdfName, PdfObject> entries = ((PdfDictionary) value).GetDictionary();
    foreach (KeyValuePair<PdfName, PdfObject> entry in entries)
    {
      PdfDictionary child = new PdfDictionary();
      if (!(entry.Value is IndirectReference))
      {
        child = entry.Value as PdfDictionary;
        dictionary.Add(entry.Key.GetName(), new ContentOperator(child, entry.Key.GetName()));
        continue;
      }
      if ((entry.Value as IndirectReference).objectIndex >= 0)
      {
        PdfObject target = (entry.Value as IndirectReference).GetInnerObject();
        if (target is PdfDictionary)
          child = target as PdfDictionary;
        else if (target is IndirectReference)
          child = (target as IndirectReference).GetInnerObject() as PdfDictionary;
      }
      dictionary.Add(entry.Key.GetName(), new ContentOperator(child, entry.Key.GetName()));
    }
    return dictionary;
  }

  /// <summary>
  /// Skips direct entries entirely and wraps only indirect ones. Each is resolved without the
  /// objectIndex check, through up to two levels of indirection. A target that is neither a
  /// dictionary nor a reference leaves the fresh empty dictionary in place.
  /// </summary>
  internal Dictionary<string, object> CollectChildFields(PdfDictionary field)
  {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    if (field == null || !field.ContainsKey2(PdfNamedAction.b(959641821U)))
      return dictionary;
    PdfObject value;
    if (!(field.GetValue(PdfNamedAction.b(959641821U)) is PdfDictionary))
      value = (field.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject();
    else
      value = field.GetValue(PdfNamedAction.b(959641821U));
    if (!(value is PdfDictionary))
      return dictionary;
    Dictionary<PdfName, PdfObject> entries = ((PdfDictionary) value).GetDictionary();
    foreach (KeyValuePair<PdfName, PdfObject> entry in entries)
    {
      PdfDictionary child = new PdfDictionary();
      if (!(entry.Value is IndirectReference))
        continue;
      PdfObject target = (entry.Value as IndirectReference).GetInnerObject();
      if (target is PdfDictionary)
        child = target as PdfDictionary;
      else if (target is IndirectReference)
        child = (target as IndirectReference).GetInnerObject() as PdfDictionary;
      dictionary.Add(entry.Key.GetName(), new ContentOperator(child, entry.Key.GetName()));
    }
    return dictionary;
  }

  /// <summary>
  /// The order matters. Appearances are generated first, and the collectors and the parent walk run
  /// afterwards, so they see the widget dictionaries as GenerateAppearances rewrote them. MergeInto
  /// returns the same bag each time, so every step adds to one result.
  /// </summary>
  public PropertyBag2 BuildFormFieldMap(LanvoDex.PdfPageBase page)
  {
    PropertyBag2 result = new PropertyBag2();
    PdfDictionary resources = page.GetResources();
    PdfArray annotations = page.GetAnnotations();
    // Appearances are drawn only for a PdfFileDocument whose Form is present and has
    // NeedAppearances true.
    if (page.Document is PdfFileDocument && page.Document.Form != null && page.Document.Form.NeedAppearances)
      this.GenerateAppearances(annotations, page.Document.Catalog, result);
    result = MergeInto(result, this.CollectFieldEntry(resources, page));
    result = MergeInto(result, this.CollectFieldFonts(resources, page));
    result = MergeInto(result, CollectFieldNodes(resources));
    result = MergeInto(result, this.CollectFieldChildren(resources));
    result = MergeInto(result, this.CollectChildFields(resources));
    if (annotations != null)
      result.Add(PdfNamedAction.b(959641821U), annotations);
    HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
    // The walk stops when resources becomes null, when it lacks the looked-up entry, or when
    // visited.Add returns false. That last case means a dictionary was seen before, so a cycle of
    // parents ends after one pass over each.
    while (resources != null && resources.ContainsKey2(PdfNamedAction.b(959641821U)) && visited.Add(resources))
    {
      PdfDictionary parent;
      if (resources.GetValue(PdfNamedAction.b(959641821U)) is IndirectReference)
        parent = (resources.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject() as PdfDictionary;
      else
        parent = resources.GetValue(PdfNamedAction.b(959641821U)) as PdfDictionary;
      // The next step's dictionary comes from the parent only when that entry is a direct
      // dictionary. If it is an indirect reference, the cast yields null and the walk ends after
      // this iteration.
      resources = parent.GetValue(PdfNamedAction.b(959641821U)) as PdfDictionary;
      foreach (KeyValuePair<PdfName, PdfObject> entry in parent.GetDictionary())
      {
        // Every entry of the parent is resolved to a dictionary. Only those holding the looked-up
        // entry contribute their child's fonts and nodes.
        PdfDictionary item = entry.Value is IndirectReference ? (entry.Value as IndirectReference).GetInnerObject() as PdfDictionary : entry.Value as PdfDictionary;
        if (!item.ContainsKey2(PdfNamedAction.b(959641821U)))
          continue;
        PdfDictionary child;
        if (item.GetValue(PdfNamedAction.b(959641821U)) is IndirectReference)
          child = (item.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject() as PdfDictionary;
        else
          child = item.GetValue(PdfNamedAction.b(959641821U)) as PdfDictionary;
        result = MergeInto(result, this.CollectFieldFonts(child, page));
        result = MergeInto(result, CollectFieldNodes(child));
      }
    }
    return result;
  }

  /// <summary>
  /// Turns an appearance string into a dictionary. It encodes the text with Encoding.Default,
  /// parses it into operations, and records the operands of recognised operators as PdfStrings. A
  /// later operator with the same name overwrites an earlier one.
  /// </summary>
  private PdfDictionary ParseDefaultAppearance(string appearance)
  {
    PdfDictionary result = new PdfDictionary();
    ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(appearance));
    ContentElementList operations = parser.ParseOperations();
    foreach (ContentOperation operation in operations)
    {
      string name = operation.GetOperator();
      string[] operands = operation.GetOperands();
      // Evaluate is called on every operation, before its name is cleaned and whether or not it is
      // recognised.
      operation.Evaluate();
      char[] chars = this.delimiters;
      // Strips each delimiter wherever it appears in the name. For example, "<ab>" becomes "ab",
      // which is then trimmed.
      for (int index = 0; index < chars.Length; index++)
      {
        char delimiter = chars[index];
        if (name.Contains(delimiter.ToString()))
          name = name.Replace(delimiter.ToString(), "");
      }
      string trimmed = name.Trim();
      if (trimmed == PdfNamedAction.b(959641821U))
      {
        // Stores only the first operand, and nothing when there are no operands.
        if (operands != null && operands.Length > 0)
          result.SetItem(new PdfName(PdfNamedAction.b(959641821U)), (PdfObject) new PdfString(operands[0]));
      }
      else if (trimmed == PdfNamedAction.b(959641821U))
      {
        result.SetItem(new PdfName(PdfNamedAction.b(959641821U)), (PdfObject) new PdfString(string.Join(PdfNamedAction.b(959641821U), operands)));
      }
      else if (trimmed == PdfNamedAction.b(959641821U))
      {
        // Needs at least two operands and stores the first two under separate names. With one
        // operand, nothing is stored.
        if (operands != null && operands.Length > 1)
        {
          result.SetItem(new PdfName(PdfNamedAction.b(959641821U)), (PdfObject) new PdfString(operands[0]));
          result.SetItem(new PdfName(PdfNamedAction.b(959641821U)), (PdfObject) new PdfString(operands[1]));
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Parses each component with float.Parse and scales to 0 to 255 only when every component is at
  /// most 1. One value gives gray: "0.5" becomes 127.5, truncated to 127 for red, green and blue.
  /// Three values give RGB. For "0.5 200 0" no scaling happens, so the result is (0,200,0). Four
  /// values are read as alpha first: "1 0 0 1" becomes alpha 255 with blue 255. Any other count
  /// returns opaque black, (255,0,0,0).
  /// </summary>
  private Color ParseColor(string[] components)
  {
    float[] values = new float[components.Length];
    for (int index = 0; index < components.Length; index++)
      values[index] = float.Parse(components[index]);
    int alpha = 255;
    int red = 0;
    int green = 0;
    int blue = 0;
    if (values.Length == 1)
    {
      if (values[0] <= 1f)
        values[0] = values[0] * 255f;
      int gray = (int) values[0];
      red = gray;
      green = gray;
      blue = gray;
    }
    else if (values.Length == 3)
    {
      if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f)
      {
        values[0] = values[0] * 255f;
        values[1] = values[1] * 255f;
        values[2] = values[2] * 255f;
      }
      red = (int) values[0];
      green = (int) values[1];
      blue = (int) values[2];
    }
    else if (values.Length == 4)
    {
      if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f && values[3] <= 1f)
      {
        values[0] = values[0] * 255f;
        values[1] = values[1] * 255f;
        values[2] = values[2] * 255f;
        values[3] = values[3] * 255f;
      }
      alpha = (int) values[0];
      red = (int) values[1];
      green = (int) values[2];
      blue = (int) values[3];
    }
    return Color.FromArgb(alpha, red, green, blue);
  }

  /// <summary>
  /// Draws text into a template for each matching widget and sets that template on the widget. The
  /// StringFormat, fieldFlags and fieldAppearance are declared outside the loop and carry over
  /// between widgets. Text, font name, font size and color are reset at the end of each iteration.
  /// </summary>
  private void GenerateAppearances(
    PdfArray annotations,
    CatalogObject catalog,
    PropertyBag2 properties)
  {
    // A null or empty annotation array leaves both the properties and defaultAppearance unchanged.
    if (annotations == null || annotations.GetCount() == 0)
      return;
    PdfDictionary acroForm = null;
    // The catalog entry may be a direct dictionary or an indirect reference to one. Any other
    // value leaves acroForm null.
    if (catalog.GetValue(PdfNamedAction.b(959641821U)) is PdfDictionary)
      acroForm = catalog.GetValue(PdfNamedAction.b(959641821U)) as PdfDictionary;
    else if (catalog.GetValue(PdfNamedAction.b(959641821U)) is IndirectReference)
      acroForm = (catalog.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject() as PdfDictionary;
    if (acroForm != null && acroForm.GetValue(PdfNamedAction.b(959641821U)) is PdfString)
      this.defaultAppearance = (acroForm.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText();
    // The boolean is added to properties before any widget is processed, even if no widget is
    // drawn.
    if (properties != null)
      properties.Add(PdfNamedAction.b(959641821U), new PdfBooleanObject(true));
    PdfDictionary formAppearance = this.ParseDefaultAppearance(this.defaultAppearance);
    PdfDictionary fieldAppearance = null;
    string formFontName = string.Empty;
    // The leading '/' is removed from the form-level font name; the color comes from the
    // space-separated operand string.
    if (formAppearance.GetValue(PdfNamedAction.b(959641821U)) is PdfString)
      formFontName = (formAppearance.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText().TrimStart('/');
    Color formColor = Color.Empty;
    if (formAppearance.GetValue(PdfNamedAction.b(959641821U)) is PdfString)
      formColor = this.ParseColor((formAppearance.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText().Split(' '));
    string text = string.Empty;
    // Only the first widget can see this initial size, because the value is cleared to empty at
    // the end of each iteration.
    string fontSize = PdfNamedAction.b(959641821U);
    Color fieldColor = Color.Black;
    string fontName = string.Empty;
    RectangleF bounds = RectangleF.Empty;
    PdfStringFormat format = new PdfStringFormat();
    format.LineAlignment = PdfVerticalAlignment.Middle;
    int fieldFlags = 0;
    for (int index = 0; index < annotations.GetCount(); index++)
    {
      PdfDictionary widget;
      if (annotations.GetItem(index) is IndirectReference)
        widget = (annotations.GetItem(index) as IndirectReference).GetInnerObject() as PdfDictionary;
      else
        widget = annotations.GetItem(index) as PdfDictionary;
      // Skips every widget whose looked-up entry is not a PdfName with the expected name.
      if (!(widget.GetValue(PdfNamedAction.b(959641821U)) is PdfName) || (widget.GetValue(PdfNamedAction.b(959641821U)) as PdfName).GetName() != PdfNamedAction.b(959641821U))
        continue;
      if (!(widget.GetValue(PdfNamedAction.b(959641821U)) is PdfName))
        continue;
      if ((widget.GetValue(PdfNamedAction.b(959641821U)) as PdfName).GetName() == PdfNamedAction.b(959641821U))
      {
        if (!(widget.GetValue(PdfNamedAction.b(959641821U)) is PdfString))
          continue;
        // For widgets of this kind the text comes from a string entry, and a widget without that
        // string is skipped.
        text = (widget.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText();
      }
      // Quadding values 0, 1 and 2 map to left, center and right. Any other value leaves the
      // alignment set by an earlier widget.
      int quadding = 0;
      if (widget.ContainsKey2(PdfNamedAction.b(959641821U)) && widget.GetValue(PdfNamedAction.b(959641821U)) is PdfNumber)
        quadding = (widget.GetValue(PdfNamedAction.b(959641821U)) as PdfNumber).GetIntValue();
      switch (quadding)
      {
        case 0:
          format.Alignment = PdfTextAlignment.Left;
          break;
        case 1:
          format.Alignment = PdfTextAlignment.Center;
          break;
        case 2:
          format.Alignment = PdfTextAlignment.Right;
          break;
      }
      if (widget.ContainsKey2(PdfNamedAction.b(959641821U)) && widget.GetValue(PdfNamedAction.b(959641821U)) is PdfNumber)
      {
        fieldFlags = (widget.GetValue(PdfNamedAction.b(959641821U)) as PdfNumber).GetIntValue();
        // Tests the single bit 4096 (1 << 12). Once a widget sets Top, the shared format keeps Top
        // for the widgets that follow.
        if ((fieldFlags & 4096) == 4096)
          format.LineAlignment = PdfVerticalAlignment.Top;
      }
      if ((widget.GetValue(PdfNamedAction.b(959641821U)) as PdfName).GetName() == PdfNamedAction.b(959641821U))
      {
        string selected = string.Empty;
        if (widget.GetValue(PdfNamedAction.b(959641821U)) is PdfString)
          selected = (widget.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText();
        else if (widget.GetValue(PdfNamedAction.b(959641821U)) is IndirectReference)
          selected = ((widget.GetValue(PdfNamedAction.b(959641821U)) as IndirectReference).GetInnerObject() as PdfString).GetText();
        // A selected value that matches an option key replaces text with the option's string. A
        // non-string option gives empty text, and an unmatched value leaves text unchanged.
        if (!string.IsNullOrEmpty(selected))
        {
          Dictionary<string, PdfObject> options = this.ParseOptions(widget.GetValue(PdfNamedAction.b(959641821U)));
          if (options != null && options.ContainsKey(selected))
            text = options[selected] is PdfString ? (options[selected] as PdfString).GetText() : string.Empty;
        }
      }
      if (!(widget.GetValue(PdfNamedAction.b(959641821U)) is PdfArray))
        continue;
      // Widgets with no rectangle array, or whose rectangle has zero height, are skipped and no
      // template is built for them.
      bounds = (widget.GetValue(PdfNamedAction.b(959641821U)) as PdfArray).ToRectangle();
      if (bounds.Size.Height == 0f)
        continue;
      // Reparsed only when the widget has its own appearance string. Otherwise the previous
      // widget's parse stays in fieldAppearance.
      if (widget.GetValue(PdfNamedAction.b(959641821U)) is PdfString)
        fieldAppearance = this.ParseDefaultAppearance((widget.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText());
      if (fieldAppearance != null)
      {
        fontName = (fieldAppearance.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText().TrimStart('/');
        fontSize = (fieldAppearance.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText();
        fieldColor = this.ParseColor((fieldAppearance.GetValue(PdfNamedAction.b(959641821U)) as PdfString).GetText().Split(' '));
      }
      Font font = null;
      PdfSolidBrush brush;
      // Without a widget string, the form font is sized at 85% of the bounds height, so a height
      // of 20 gives 17, and the form color is used. Otherwise the parsed size is used, and a size
      // of zero leaves font null.
      if (!(widget.GetValue(PdfNamedAction.b(959641821U)) is PdfString))
      {
        font = new Font(formFontName, bounds.Size.Height * 0.85f);
        brush = new PdfSolidBrush(new PdfRGBColor(formColor));
      }
      else
      {
        if (float.Parse(fontSize) != 0f)
          font = new Font(fontName, float.Parse(fontSize));
        brush = new PdfSolidBrush(new PdfRGBColor(fieldColor));
      }
      // The layout starts at the template's origin and is 2.1 units taller than the bounds, so
      // 100x20 becomes 100x22.1.
      RectangleF layout = new RectangleF(0.0f, 0.0f, bounds.Width, bounds.Height + 2.1f);
      // Drawing needs non-empty text, font name and font size and a created font. If any is
      // missing, the widget is left as it was.
      if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(fontName) && !string.IsNullOrEmpty(fontSize) && font != null)
      {
        PdfTrueTypeFont trueTypeFont = new PdfTrueTypeFont(font, true);
        // The template has the widget's size. DrawString runs between the opening and closing
        // marked-content writes.
        PdfTemplate template = new PdfTemplate(bounds.Size, false);
        template.Graphics.StreamWriter.WriteMarkedContent(PdfNamedAction.b(959641821U));
        template.Graphics.InitializeGraphics();
        template.Graphics.DrawString(text, (PdfFontBase) trueTypeFont, (PdfBrush) brush, layout, format);
        template.Graphics.StreamWriter.WriteMarkedContent();
        // The template is wrapped in an IndirectReference inside a new dictionary, which replaces
        // the widget's existing entry under the looked-up name.
        PdfDictionary appearance = new PdfDictionary();
        appearance.SetValue(PdfNamedAction.b(959641821U), (PdfObject) new IndirectReference((IBrushProvider) template));
        widget.SetValue(PdfNamedAction.b(959641821U), (PdfObject) appearance);
      }
      // Clears the per-widget values and disposes the System.Drawing font built in this iteration.
      text = string.Empty;
      fontName = string.Empty;
      fontSize = string.Empty;
      fieldColor = Color.Empty;
      if (font != null)
        font.Dispose();
    }
  }

  /// <summary>
  /// Maps the first element of each nested array, read as text, to its second element. Elements
  /// that are not arrays are skipped. For example, [["a","Alpha"],"b"] gives {"a": "Alpha"}. A
  /// missing or empty array gives an empty map, and a repeated key makes Dictionary.Add throw.
  /// </summary>
  private Dictionary<string, PdfObject> ParseOptions(PdfObject options)
  {
    Dictionary<string, PdfObject> result = new Dictionary<string, PdfObject>();
    PdfArray array = null;
    if (options is IndirectReference)
      array = (options as IndirectReference).GetInnerObject() as PdfArray;
    else if (options is PdfArray)
      array = options as PdfArray;
    if (array == null || array.GetCount() <= 0)
      return result;
    for (int index = 0; index < array.GetCount(); index++)
    {
      if (array.GetItem(index) is PdfArray)
      {
        PdfArray pair = array.GetItem(index) as PdfArray;
        result.Add((pair.GetItem(0) as PdfString).GetText(), pair.GetItem(1));
      }
    }
    return result;
  }

  /// <summary>
  /// Adds every pair to target in the source's enumeration order and returns the same target so
  /// calls can be chained. What a repeated key does depends on PropertyBag2.Add.
  /// </summary>
  internal static PropertyBag2 MergeInto(PropertyBag2 target, Dictionary<string, object> source)
  {
    foreach (KeyValuePair<string, object> pair in source)
      target.Add(pair.Key, pair.Value);
    return target;
  }
}
