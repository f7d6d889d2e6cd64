/*
 * Reads a sheet's XML into the workbook held in workbook2, with the reader positioned on a start
 * element and left just past that element's end tag. ReadCellBody fills the RangeValue at the
 * current index from its attributes and child elements. It collects two texts and passes them to
 * SetTexts together at the end. ReadCellElement walks functionGroup children and adds column or
 * row ranges from the index, last and column1stWidth values that ReadCellAttributes extracts.
 * AddSpaceSeparatedTokens is shared for turning space-separated area text into entries of a list.
 */
using System.Collections;
using System.Xml;

internal partial class SheetReader3
{
  private void ReadCellBody(XmlTextReader reader, bool isCommentDefInitialized)
  {
    // Every setting below goes to the range value at the collection's current index, so the caller
    // must set that index first.
    RangeValue rangeValue = workbook2.GetRangeValues()[workbook2.GetRangeValues().GetCurrentIndex()];
    // The flags and Kind are reset before the attributes are scanned, so a flag ends up true only
    // when its attribute is present with the value "1".
    rangeValue.IsReadOnly = false;
    rangeValue.IsVisible = false;
    rangeValue.IsHidden = false;
    rangeValue.Kind = MellaRio.ValidationComparisonOperator.Between;
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        // Only attributes without a namespace are read; prefixed attributes are ignored.
        if (reader.NamespaceURI != "")
        {
          continue;
        }
        if (reader.LocalName == "function")
        {
          rangeValue.Kind = CellTokenMapper.ParseMode(reader.Value);
        }
        else if (reader.LocalName == "async")
        {
          rangeValue.Scope = CellTokenMapper.ParseScope(reader.Value);
        }
        else if (reader.LocalName == "found" && reader.Value == "1")
        {
          rangeValue.IsReadOnly = true;
        }
        else if (reader.LocalName == "xll" && reader.Value == "1")
        {
          rangeValue.IsVisible = true;
        }
        else if (reader.LocalName == "hidden" && reader.Value == "1")
        {
          rangeValue.IsHidden = true;
        }
        else if (reader.LocalName == "webPublish")
        {
          rangeValue.Comment = reader.Value;
        }
        else if (reader.LocalName == "dataBinding")
        {
          rangeValue.Formula = reader.Value;
        }
        else if (reader.LocalName == "name")
        {
          rangeValue.Tag = reader.Value;
        }
        else if (reader.LocalName == "functionGroupId")
        {
          rangeValue.Label = reader.Value;
        }
        else if (reader.LocalName == "publish")
        {
          rangeValue.Style = CellTokenMapper.ParseCategory(reader.Value);
        }
        else if (reader.LocalName == "shortcutKey")
        {
          // Areas from shortcutKey and from the description child go into the same Rectangles
          // list, so both sources add up.
          AddSpaceSeparatedTokens(reader.Value, rangeValue.Rectangles);
        }
        else if (reader.LocalName == "vbProcedure")
        {
          rangeValue.Format = CellTokenMapper.ParseFormat(reader.Value);
        }
        else if (reader.LocalName == "xlm" && reader.Value == "1")
        {
          rangeValue.IsCalculated = false;
        }
      }
      // Returns the reader from the last attribute to the element, so that IsEmptyElement and Read
      // below act on the element itself.
      reader.MoveToElement();
    }
    // A self-closing element has no children and no end tag, so it is consumed here and SetTexts
    // is never called for it.
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    string dllName = null;
    string text = null;
    string areaText = null;
    // Each branch must consume its whole child, through ReadElementString, Skip or ReadEndElement,
    // so that the loop stops at this element's own end tag.
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Comment)
      {
        reader.Read();
        continue;
      }
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == "dllName")
      {
        // With the flag set, dllName is a wrapper and the text comes from its paramName child,
        // with the last paramName winning. Without the flag, the text is dllName's own content.
        if (isCommentDefInitialized)
        {
          reader.Read();
          while (reader.NodeType != XmlNodeType.EndElement)
          {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "paramName")
            {
              dllName = reader.ReadElementString();
              // A non-empty value not starting with '=' gets the prefix "Q". For example, "abc"
              // becomes "Qabc", while "=x" and "" are left unchanged.
              if (dllName != null && dllName != "" && dllName[0] != '=')
              {
                dllName = "Q" + dllName;
              }
            }
            else
            {
              reader.Skip();
            }
          }
          reader.ReadEndElement();
        }
        else
        {
          dllName = reader.ReadElementString();
          if (dllName != null && dllName != "" && dllName[0] != '=')
          {
            dllName = "Q" + dllName;
          }
        }
      }
      else if (reader.LocalName == "callOpcode")
      {
        if (isCommentDefInitialized)
        {
          reader.Read();
          while (reader.NodeType != XmlNodeType.EndElement)
          {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "paramDescription")
            {
              text = reader.ReadElementString();
              // The same rule applies here with the prefix "R". For example, "abc" becomes "Rabc".
              if (text != null && text != "" && text[0] != '=')
              {
                text = "R" + text;
              }
            }
            else
            {
              reader.Skip();
            }
          }
          reader.ReadEndElement();
        }
        else
        {
          text = reader.ReadElementString();
          if (text != null && text != "" && text[0] != '=')
          {
            text = "R" + text;
          }
        }
      }
      else if (reader.LocalName == "description")
      {
        areaText = reader.ReadElementString();
        if (areaText != null && areaText.Length > 0)
        {
          AddSpaceSeparatedTokens(areaText, rangeValue.Rectangles);
        }
      }
      else
      {
        reader.Skip();
      }
    }
    // Unescaping runs after the prefix is added, so the prefix character is part of the input to
    // UnescapeName.
    if (dllName != null)
    {
      dllName = CellTokenMapper.UnescapeName(dllName);
    }
    if (text != null)
    {
      text = CellTokenMapper.UnescapeName(text);
    }
    // A missing child leaves its text null, and null is passed on as it is.
    rangeValue.SetTexts(dllName, text);
    reader.ReadEndElement();
  }

  /// <summary>
  /// Splitting on single spaces gives empty entries for repeated spaces, and the length check drops
  /// them. For example, "A1  B2" yields two areas.
  /// </summary>
  private void AddSpaceSeparatedTokens(string text, ArrayList areas)
  {
    string[] array = text.Split(' ');
    int i = 0;
    for (; i < array.Length; i++)
    {
      string text2 = array[i].Trim();
      if (text2.Length > 0)
      {
        CellRange7 item = CellTokenMapper.ParseArea(text2);
        areas.Add(item);
      }
    }
  }

  private void ReadCellElement(XmlTextReader reader, bool isColumns)
  {
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    CellTokenMapper.ReadIntAttribute(reader);
    reader.Read();
    int num = default;
    int num2 = default;
    int num3 = default;
    int num4 = default;
    int num5 = default;
    int num6 = default;
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      // A child is kept only when its namespace string is the same instance as namespaceUri; an
      // equal but distinct string is skipped.
      if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == "functionGroup")
      {
        if (isColumns)
        {
          // The value -1 marks an attribute as absent. It is reset for each child so that values
          // from an earlier functionGroup do not carry over.
          num = -1;
          num2 = -1;
          num3 = -1;
          ReadCellAttributes(reader, ref num, ref num2, ref num3);
          // Skip consumes the rest of the functionGroup, including any content, because only its
          // attributes are used.
          reader.Skip();
          if (num != -1)
          {
            // With only index present, the column range is added as (index, 0). Otherwise a
            // missing last becomes 0 and the width is capped at 255. For example, index 3 with
            // width 300 and no last gives AddRange(3, 0, 255).
            if (num2 == -1 && num3 == -1)
            {
              workbook2.GetColumnRanges().AddRange(num, 0);
            }
            else
            {
              if (num2 == -1)
              {
                num2 = 0;
              }
              if (num3 == -1 || num3 > 255)
              {
                num3 = 255;
              }
              workbook2.GetColumnRanges().AddRange(num, num2, num3);
            }
          }
        }
        else
        {
          num4 = -1;
          num5 = -1;
          num6 = -1;
          ReadCellAttributes(reader, ref num4, ref num5, ref num6);
          reader.Skip();
          if (num4 != -1)
          {
            // Rows use a different argument order: (0, index) when only index is present,
            // otherwise (last, width, index) with the width capped at 65535. For example, index 5
            // with last 2 and no width gives AddRange(2, 65535, 5).
            if (num5 == -1 && num6 == -1)
            {
              workbook2.GetRowRanges().AddRange(0, num4);
            }
            else
            {
              if (num5 == -1)
              {
                num5 = 0;
              }
              if (num6 == -1 || num6 > 65535)
              {
                num6 = 65535;
              }
              workbook2.GetRowRanges().AddRange(num5, num6, num4);
            }
          }
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
  }

  /// <summary>
  /// A ref value is overwritten only when its attribute is present, so the caller's -1 survives for
  /// any attribute that is missing.
  /// </summary>
  private void ReadCellAttributes(XmlTextReader reader, ref int index, ref int last, ref int width)
  {
    if (!reader.HasAttributes)
    {
      return;
    }
    while (reader.MoveToNextAttribute())
    {
      if (reader.NamespaceURI != "")
      {
        continue;
      }
      if (reader.LocalName == "index")
      {
        index = CellTokenMapper.ParseInt32(reader.Value);
      }
      else if (reader.LocalName == "last")
      {
        last = CellTokenMapper.ParseInt32(reader.Value);
      }
      else if (reader.LocalName == "column1stWidth")
      {
        width = CellTokenMapper.ParseInt32(reader.Value);
      }
    }
    // Leaves the reader back on the element so that the caller's Skip consumes all of it.
    reader.MoveToElement();
  }
}
