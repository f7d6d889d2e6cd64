/*
 * Wraps a header or footer node in an element named w:hdr or w:ftr, but only when output goes to
 * the OpenXml channel. WriteHeaderFooter opens the element before the node's children are written,
 * and WriteHeaderFooterContent closes it afterwards. Both methods get the name from
 * GetElementName.
 */
#region Usings
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
#endregion
class HeaderFooterWriter
{
  #region Fields
  readonly DocumentContext2 context;
  #endregion
  #region Constructor
  internal HeaderFooterWriter(DocumentContext2 model)
  {
    context = model;
  }
  #endregion
  #region Methods
  internal WriteResult WriteHeaderFooter(HeaderFooter headerFooter)
  {
    // While the context is skipping, no element is opened and SkipChildren keeps the node's
    // children from being written.
    if (context.IsSkipping())
    {
      return WriteResult.SkipChildren;
    }

    // Other channels write nothing here but still go on into the children.
    if (context.GetChannel() != Channel.OpenXml)
    {
      return WriteResult.Continue;
    }

    context.GetWriter().WriteStartElement(GetElementName(headerFooter));
    return WriteResult.Continue;
  }

  internal WriteResult WriteHeaderFooterContent(HeaderFooter headerFooter)
  {
    if (context.GetChannel() == Channel.OpenXml)
    {
      context.GetWriter().WriteEndElement(GetElementName(headerFooter));
    }

    return WriteResult.Continue;
  }

  static string GetElementName(HeaderFooter headerFooter)
  {
    string str;

    // IsHeader alone picks the tag. Type is checked only for the even-page variants.
    if (headerFooter.IsHeader)
    {
      str = "w:hdr";
    }
    else
    {
      str = "w:ftr";
    }

    if (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.FooterEven)
    {
      str = string.Format("{0}{1}", str);
    }

    return str;
  }
  #endregion
}
