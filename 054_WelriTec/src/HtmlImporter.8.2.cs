/*
 * Converts an XML-parsed HTML tree into document content: images from an element's source
 * attribute, inline character formatting chosen by tag name, font sizes from a size attribute, and
 * paragraphs with list and style settings. An image source is tried in this order: an inline data
 * payload, a download from an absolute URI, a download from a URI relative to baseUri, a local
 * file path, and a path under the base directory; if none yields an image, an embedded fallback
 * image is inserted instead. The formatting methods change an ElementContext from ParseStyleNode,
 * recurse through ProcessChildNodes so child content inherits it, and then call PopStyle. State
 * shared across calls includes currentParagraph, ElementStack, PreserveSpaceStates and ListDepth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
  #region Methods

  /// <summary>
  /// Inserts one picture for an image element into the paragraph from GetOrCreateParagraph, sizes
  /// an exact-height table row to fit it, and then applies the element's picture attributes.
  /// </summary>
  private void InsertImage(System.Xml.XmlNode node)
  {
    System.String source = this.GetAttributeValue(
                             node,
                             "src");

    // The picture starts as an empty DocPicture, so the Image null check below detects the case
    // where every source attempt failed or threw.
    WelriTec.Interface.IPicture picture
        = new WelriTec.Fields.DocPicture(bodyRegions.Document);
    // Any exception from decoding, downloading or reading a file lands in the catch below, and
    // control then reaches the fallback image step.
    try
        {
        byte[] imageBytes
            = this.DecodeDataUri(
                  source);
        // DecodeDataUri returns null when the source has no comma or its header does not match, so
        // a decoded, non-empty payload takes priority over every other source.
        if (imageBytes != null && imageBytes.Length > 0)
            {
            picture = GetOrCreateParagraph().AppendPicture(imageBytes);
            }
        else
        if (System.Uri
                .IsWellFormedUriString(
                    source,
                    UriKind.Absolute))
            {
            System.Net.WebClient webClient = new System.Net.WebClient();
            try
                {
                // Default credentials are attached only when IsSameOriginAsBase accepts the URI,
                // so a request to any other host goes out without them.
                if (IsSameOriginAsBase(new System.Uri(source)))
                    webClient.Credentials =
                        System.Net.CredentialCache.DefaultCredentials;
                webClient.Headers.
                    Set(
                        WelriTec.Collections.ColumnCollection.b("", 9),
                        WelriTec.Collections.ColumnCollection.b("", 9));
                using (Stream stream
                           = webClient
                                .OpenRead(
                                     source))
                    {
                    picture = GetOrCreateParagraph().AppendPicture(
                        Image.FromStream(stream));
                    }
                }
            finally
                {
                if (webClient != null)
                    ((System.IDisposable)webClient).Dispose();
                }
            }
        else
        if (this.baseUri != null)
            {
            // A relative source is resolved against baseUri; for example, a base whose path ends
            // in a directory plus "img/a.png" resolves to img/a.png under that directory.
            System.Uri uri
                = new Uri(
                      this.baseUri,
                      source);
            System.Net.WebClient webClient = new System.Net.WebClient();
            try
                {
                if (IsSameOriginAsBase(uri))
                    webClient.Credentials
                        = System.Net.CredentialCache
                             .DefaultCredentials;
                webClient.Headers.
                    Set(
                        WelriTec.Collections.ColumnCollection.b("", 9),
                        WelriTec.Collections.ColumnCollection.b("", 9));
                using (Stream stream
                           = webClient
                                .OpenRead(
                                     uri))
                    {
                    picture = GetOrCreateParagraph().AppendPicture(
                        Image.FromStream(stream));
                    }
                }
            finally
                {
                if (webClient != null)
                    ((System.IDisposable)webClient).Dispose();
                }
            }
        else
        if (File.Exists(source))
            picture = GetOrCreateParagraph()
                          .AppendPicture(
                              Image
                                 .FromFile(
                                      source));
        else
        if (File.Exists(
                ResolvePath(
                    this.GetBaseDirectory(
                        ),
                    source)))
            picture = GetOrCreateParagraph()
                          .AppendPicture(
                              Image
                                 .FromFile(
                                      ResolvePath(
                                          this.GetBaseDirectory(),
                                          source)));
        }
    catch (System.Exception)
        {
        }

    // Reached when no source produced an image; an image embedded as a manifest resource of the
    // executing assembly is inserted in its place.
    if (picture.Image == null)
        {
        Stream resourceStream =
            Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Markdown.WelriTec.ImageCopyImage.png");

        picture = GetOrCreateParagraph().AppendPicture(Image.FromStream(resourceStream));

        // While fieldStack is not empty, the element's title text is written after the fallback
        // image in blue with a single underline, and ApplyCharacterFormat then applies the current
        // formatting context to it.
        if (fieldStack.Count > 0)
            {
            var str = this.GetAttributeValue(node, "title");
            if (string.IsNullOrEmpty(str) != true)
                {
                // The title is trimmed before it is appended, so leading and trailing whitespace
                // from the attribute does not appear in the document.
                str = TrimWhitespace(str);
                var range = GetOrCreateParagraph().AppendText(str);
                range.CharacterFormat.TextColor = System.Drawing.Color.Blue;
                range.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
                ApplyCharacterFormat(range);
                }
            }
        }

    // Inside a table cell, the row height is raised to the picture height only when the row height
    // type is Exactly; rows with other height types are left unchanged.
    if (GetOrCreateParagraph().Owner is WelriTec.TableCell)
        {
        WelriTec.TableCell cell = GetOrCreateParagraph().Owner as WelriTec.TableCell;
        WelriTec.TableRow tableRow = cell.OwnerRow;
        if (tableRow.Height < picture.Height)
            {
            if (tableRow.HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
                {
                tableRow.Height = picture.Height;
                }
            }
        }

    // Attributes are applied last so that they act on whichever picture was finally inserted,
    // including the fallback image.
    this.ApplyPictureAttributes(node, picture);
  }

  /// <summary>
  /// Joins directory and path with "/" unless the directory already ends with a slash or backslash,
  /// or the path already starts with one; for example, "dir" and "a.png" give "dir/a.png", and
  /// "dir\" and "a.png" give "dir\a.png".
  /// </summary>
  private System.String ResolvePath(
      System.String directory,
      System.String path)
  {
    if (directory.EndsWith("/") || directory.EndsWith("\\") || path.StartsWith("/") || path.StartsWith("\\"))
        return directory + path;
    return directory + "/" + path;
  }

  /// <summary>
  /// Decodes an inline data URI into bytes. It returns null when there is no comma or the header
  /// fails the regex. Group 3 of the match decides the decoding: when it is empty the payload is
  /// URL-decoded, otherwise it is Base64-decoded. Invalid Base64 throws FormatException, which
  /// InsertImage catches.
  /// </summary>
  private System.Byte[] DecodeDataUri(
      System.String uri)
  {
    System.Int32 commaIndex = uri.IndexOf(',');
    if (commaIndex == -1)
        return (System.Byte[]) null;
    // The header runs from the start of the string up to and including the first comma and is
    // trimmed before matching; the payload is everything after that comma.
    System.String header = uri.Substring(0, commaIndex + 1).Trim();
    System.Text.RegularExpressions.Match match = this.StyleRegexIgnoreCase.Match(header);
    if (match == null)
        return (System.Byte[]) null;
    if (!match.Success)
        return (System.Byte[]) null;
    System.Byte[] data = null;
    System.String payload = uri.Substring(commaIndex + 1);
    if (match.Groups[3].Value.Length <= 0)
        data = System.Web.HttpUtility.UrlDecodeToBytes(payload);
    else
        data = System.Convert.FromBase64String(payload);
    return data;
  }

    /// <summary>
    /// Applies inline character formatting for one element and then processes its children under
    /// that formatting. Elements whose name is not in the tag table still have their children
    /// processed and their style popped.
    /// </summary>
    private void ApplyElementFormat(System.Xml.XmlNode node)
    {
        string str = node.Name.ToLower();
        // One tag name returns at once, so neither ParseStyleNode nor the children are processed
        // for that element.
        if (str == WelriTec.Collections.ColumnCollection.b("", 1))
            return;
        HtmlImporter.ElementContext context = this.ParseStyleNode(node);
        // The element stack size is recorded after ParseStyleNode; PopStyle later receives whether
        // the children left the stack at this same size.
        int stackCount = this.ElementStack.Count;
        bool pushedPreserveSpace = false;
        int formatKind;
        if (str != null)
        {
            // The tag-to-case table is built on the first call and stored in
            // LookupTables.FormatTagIndexes, where every later call reuses it.
            if (LookupTables.FormatTagIndexes == null)
            {
                var tags = new System.Collections.Generic.Dictionary<string, int>(22);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 0);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 1);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 2);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 3);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 4);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 5);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 6);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 7);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 8);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 9);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 10);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 11);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 12);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 13);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 14);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 15);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 16);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 17);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 18);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 19);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 20);
                tags.Add(WelriTec.Collections.ColumnCollection.b("", 1), 21);
                LookupTables.FormatTagIndexes = tags;
            }
            if (LookupTables.FormatTagIndexes.TryGetValue(str, out formatKind))
            {
                switch (formatKind)
                {
                    case 0:
                    case 1:
                        context.SetIsBold(true);
                        break;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        context.SetIsItalic(true);
                        break;
                    case 7:
                        context.SetIsUnderlined(true);
                        break;
                    case 8:
                    case 9:
                        context.SetIsStrikethrough(true);
                        break;
                    case 10:
                        // A negative size means no size is set yet, so it is treated as 10 before
                        // the reduction; an unset size becomes 8, and a size of 14 becomes 12.
                        if (context.GetFontSize() < 0f)
                            context.SetFontSize(10f);
                        context.SetFontSize(context.GetFontSize() - 2f);
                        break;
                    case 11:
                        context.SetFontSize(context.GetFontSize() + 2f);
                        break;
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                        // These four cases set one fixed font name and reset the size to 10
                        // regardless of any size the context already held.
                        context.SetFontName(WelriTec.Collections.ColumnCollection.b("", 1));
                        context.SetFontSize(10f);
                        break;
                    case 16:
                        string color = this.GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 1));
                        string face = this.GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 1));
                        // The color and face attributes are applied only when they are non-empty;
                        // the color text is converted by ColorParser.Parse.
                        if (color.Length > 0)
                            context.SetColor(ColorParser.Parse(color));
                        if (face.Length > 0)
                            context.SetFontName(face);
                        string size = this.GetAttributeValue(node, WelriTec.Collections.ColumnCollection.b("", 1));
                        // The size attribute is applied only when the context already has a font
                        // size; otherwise it is ignored.
                        if (size.Length > 0 && context.HasFontSize())
                            this.ApplyFontSize(size, context);
                        break;
                    case 17:
                        // currentParagraph is cleared so the element's content does not continue
                        // the current paragraph. A true preserve-space state is pushed unless the
                        // context is localized, and pushedPreserveSpace records that it must be
                        // popped after the children.
                        this.currentParagraph = null;
                        if (!context.IsLocalized)
                        {
                            this.PreserveSpaceStates.Push(true);
                            pushedPreserveSpace = true;
                            this.ApplyScriptFormat(true, node, context);
                        }
                        break;
                    case 18:
                        this.currentParagraph = null;
                        if (!context.IsLocalized)
                        {
                            this.PreserveSpaceStates.Push(true);
                            pushedPreserveSpace = true;
                            this.ApplyScriptFormat(false, node, context);
                        }
                        break;
                    case 19:
                        context.SetColor(System.Drawing.Color.Blue);
                        context.SetIsUnderlined(true);
                        break;
                    case 20:
                        context.SetScriptPosition(WelriTec.Documents.SubSuperScript.SuperScript);
                        break;
                    case 21:
                        context.SetScriptPosition(WelriTec.Documents.SubSuperScript.SubScript);
                        break;
                }
            }
        }
        this.ProcessChildNodes(node.ChildNodes);
        // The pop matches the push made in case 17 or 18; clearing currentParagraph again stops
        // content after the element from continuing the paragraph used inside it.
        if (pushedPreserveSpace)
        {
            this.PreserveSpaceStates.Pop();
            this.currentParagraph = null;
        }
        this.PopStyle(stackCount == this.ElementStack.Count);
    }

  /// <summary>
  /// Maps a size attribute to a point size on a seven-step scale. A leading marker makes the number
  /// relative to level 3, either added or subtracted. A remainder containing any non-digit gives 12
  /// points. An empty remainder, or digits too large for Int32, makes Convert.ToInt32 throw.
  /// </summary>
  private void ApplyFontSize(
      System.String size,
      HtmlImporter.ElementContext context)
  {
      bool isIncrement = false;
      bool isDecrement = false;
      bool hasNonDigit = false;
      if (size.StartsWith(WelriTec.Collections.ColumnCollection.b("", 0)))
      {
          isIncrement = true;
          size = size.Substring(1, size.Length - 1);
      }
      else
      if (size.StartsWith(WelriTec.Collections.ColumnCollection.b("", 0)))
      {
          isDecrement = true;
          size = size.Substring(1, size.Length - 1);
      }
      for (int index = 0; index < size.Length; index++)
      {
          char ch = size[index];
          if (!Char.IsDigit(ch))
          {
              hasNonDigit = true;
              break;
          }
      }
      if (hasNonDigit)
      {
          context.SetFontSize(12f);
          return;
      }
      // Worked example: the increment marker with "2" gives level 3 + 2 = 5, which maps to 18; the
      // decrement marker with "3" gives 0, which is clamped to 7.5.
      int level = Convert.ToInt32(size);
      if (isIncrement)
          level = 3 + level;
      else
      if (isDecrement)
          level = 3 - level;
      // Levels at or below 1 map to 7.5 and levels at or above 7 map to 36; levels 2 to 6 map to
      // 10, 12, 13.5, 18 and 24.
      if (level <= 1)
      {
          context.SetFontSize(7.5f);
          return;
      }
      if (level >= 7)
      {
          context.SetFontSize(36f);
          return;
      }
      switch (level)
      {
          case 2:
              context.SetFontSize(10f);
              return;
          case 3:
              context.SetFontSize(12f);
              return;
          case 4:
              context.SetFontSize(13.5f);
              return;
          case 5:
              context.SetFontSize(18f);
              return;
          case 6:
              context.SetFontSize(24f);
              return;
      }
  }

  /// <summary>
  /// Sets IsComplexScript when ordered is true and Enabled otherwise; the flag is set before the
  /// parent checks, so it stays set even when those checks return early.
  /// </summary>
  private void ApplyScriptFormat(
      System.Boolean ordered,
      System.Xml.XmlNode node,
      HtmlImporter.ElementContext context)
  {
      if (ordered)
          context.IsComplexScript = true;
      else
          context.Enabled = true;
      if (node.ParentNode == null)
          return;
      if (node.ParentNode.Name == null)
          return;
      // ListDepth is reset to -1 only when the parent's lowercased name equals the compared tag
      // name.
      if (node.ParentNode.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 7)
          || node.ParentNode.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 7))
          ListDepth = -1;
  }

  /// <summary>
  /// Sets up a paragraph for a node in this order: paragraph format, list format and indent,
  /// paragraph style, optional node formatting, and then the child nodes.
  /// </summary>
  private void ProcessParagraph(System.Xml.XmlNode node)
  {
    if (!this.ShouldSkipParagraphFormat(node))
        this.ApplyParagraphFormat();
    if (this.currentParagraph != null)
        {
        this.ApplyListFormat(this.currentParagraph.Format, this.GetOrCreateCurrentElement(), node);
        // When the current element has flag 25 and the paragraph has a current list level, the
        // left indent grows by the element's ruby font size.
        if (this.GetOrCreateCurrentElement().HasFlag(25)
            && this.currentParagraph.ListFormat.CurrentListLevel != null)
            this.currentParagraph.Format.LeftIndent += this.GetOrCreateCurrentElement().GetRubyFontSize();
        }
    this.ApplyParagraphStyle();
    // TryApplyNodeFormatting runs only when the node has no children or its first child's name
    // differs from the compared tag name.
    if (!node.HasChildNodes
        || node.FirstChild.Name.ToLower() != WelriTec.Collections.ColumnCollection.b("", 4))
        {
        if (!(node.HasChildNodes
              && node.FirstChild.Name.ToLower() == WelriTec.Collections.ColumnCollection.b("", 4)))
            this.TryApplyNodeFormatting(node);
        }
    // Children are processed last, so they inherit the paragraph format, list format and style set
    // above.
    this.ProcessChildNodes(node.ChildNodes);
  }
  #endregion
}
