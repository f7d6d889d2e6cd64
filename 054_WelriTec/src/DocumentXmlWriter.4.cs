using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

// Second copy of WriteParagraph/WriteShape/WriteShapeStyle; the one built is DocumentXmlWriter.20.cs (its fields stand in the built halves).
#if WELRITEC_DOCUMENTXMLWRITER4_COPY
internal partial class DocumentXmlWriter
{
    private void WriteParagraph(ParagraphBase pb, ref bool ct, ref ParagraphBase preop)
    {
        switch (pb.DocumentObjectType)
        {
            case DocumentObjectType.StructureDocumentTagInline:
                {
                    bool isPageRef = false;
                    bool isResult = false;
                    foreach (ParagraphBase _pb in ((StructureDocumentTagInline)pb).SDTContent.ChildObjects)
                    {
                        bool isMark = _pb.DocumentObjectType == DocumentObjectType.FieldMark;
                        FieldMarkType markType = isMark ? ((FieldMark)_pb).Type : default(FieldMarkType);

                        if (fieldResultOpen)
                        {
                            if (!isMark || (markType != FieldMarkType.FieldEnd && markType != default(FieldMarkType)))
                                continue;
                            fieldResultOpen = false;
                        }

                        if (inFieldResult)
                        {
                            if (isMark && markType == FieldMarkType.FieldEnd)
                            {
                                xmlWriter.WriteEndElement();
                                inFieldResult = false;
                                isPageRef = false;
                                isResult = false;
                            }
                            else if (isMark && markType == default(FieldMarkType))
                            {
                                isResult = true;
                            }
                            else
                            {
                                if (!isPageRef && _pb.DocumentObjectType == DocumentObjectType.TextRange && isResult)
                                {
                                    ct = true;
                                    WriteTextRange((TextRange)_pb);
                                }
                                else if (_pb.DocumentObjectType == DocumentObjectType.Picture)
                                {
                                    WritePicture((DocPicture)_pb);
                                }
                                else if (_pb is Field && ((Field)_pb).Type == FieldType.FieldPageRef)
                                {
                                    isPageRef = true;
                                }
                                continue;
                            }
                        }

                        if (formFieldWritten)
                        {
                            if (!isMark || markType != FieldMarkType.FieldEnd)
                                continue;
                            formFieldWritten = false;
                        }

                        if (!isMark)
                        {
                            WriteParagraph(_pb, ref ct, ref preop);
                        }
                        else if (inStructuredSection && markType == default(FieldMarkType))
                        {
                            inStructuredSection = false;
                        }
                        else if (fieldStates.Count > 0 && markType == FieldMarkType.FieldEnd)
                        {
                            fieldStates.Pop();
                            inStructuredSection = fieldStates.Count > 0 ? fieldStates.Peek() : false;
                        }
                    }
                }
                break;
            case DocumentObjectType.BookmarkStart:
                {
                    string name = ((BookmarkStart)pb).Name;
                    CloseCommentRange(name);
                    if (document.HTMLSentenceIdentifier && ContainsWholeText(name))
                    {
                        xmlWriter.WriteStartElement("");
                        xmlWriter.WriteAttributeString("", "");
                        bookmarkElementOpen = true;
                    }
                    WriteBookmarkStart((BookmarkStart)pb);
                    openBookmarks.Add(name);
                }
                break;
            case DocumentObjectType.BookmarkEnd:
                if (elementOpen && openBookmarks.Contains(((BookmarkEnd)pb).Name))
                {
                    xmlWriter.WriteEndElement();
                    openBookmarks.Remove(((BookmarkEnd)pb).Name);
                    elementOpen = elementStates.Count > 0 ? elementStates.Pop() : false;
                }
                break;
            case DocumentObjectType.CommentMark:
                if (document.HTMLCustomComment)
                    WriteCommentMark((CommentMark)pb);
                break;
            case DocumentObjectType.Picture:
                this.WritePicture((DocPicture)pb);
                break;
            case DocumentObjectType.Shape:
                WriteShape((ShapeObject)pb);
                break;
            case DocumentObjectType.TextRange:
                ct = true;
                WriteTextRange((TextRange)pb);
                break;
            case DocumentObjectType.Field:
                WriteField((Field)pb);
                break;
            case DocumentObjectType.TextFormField:
            case DocumentObjectType.DropDownFormField:
            case DocumentObjectType.CheckBox:
                WriteFormField((FormField)pb);
                break;
            case DocumentObjectType.Comment:
                if (!document.HTMLCustomComment)
                    break;
                if (this.commentData.ContainsKey(((Comment)pb).Format.CommentId))
                    break;
                WriteComment((Comment)pb);
                break;
            case DocumentObjectType.MergeField:
                WriteMergeField((MergeField)pb);
                break;
            case DocumentObjectType.Footnote:
                WriteFootnote((Footnote)pb);
                break;
            case DocumentObjectType.TextBox:
                WriteTextBox((TextBox)pb);
                break;
            case DocumentObjectType.Ruby:
                WriteSegmentElement((RubyText)pb);
                break;
            case DocumentObjectType.Break:
                if (IsEdgeParagraph(pb))
                    WriteBreak(pb);
                else
                    preop = pb;
                return;
            case DocumentObjectType.Symbol:
                byte code = ((Symbol)pb).CharacterCode;
                string strcode = "&#" + code.ToString() + "0;";
                string fontName = ((Symbol)pb).FontName;
                string addstr = GetCharacterFormatText(((Symbol)pb).CharacterFormat);
                this.xmlWriter.WriteStartElement("font");
                this.xmlWriter.WriteAttributeString("style", (addstr + "font-family:" + fontName));
                this.xmlWriter.WriteRaw(strcode);
                this.xmlWriter.WriteEndElement();
                break;
            default:
                break;
        }
    }

    private void WriteShape(ShapeObject sp)
    {
        if (sp.ShapeType == ShapeType.Rectangle && sp.HorizontalRule.pjx())
        {
            WriteShapeStyle(sp);
        }
    }

    private void WriteShapeStyle(ShapeObject sp)
    {
        this.xmlWriter.WriteStartElement("v:line");
        string str = string.Empty;
        str += GetCharacterFormatText(sp.CharacterFormat);
        if (sp.ShapePr.HasKey(1984))
        {
            str += string.Format("width:{0}px;", sp.WidthPercent);
        }
        else if (sp.ShapePr.HasKey(4131) && sp.Width != 0)
        {
            str += string.Format("", sp.Width);
        }
        if (sp.ShapePr.HasKey(4132))
        {
            str += string.Format("height:{0}pt;", sp.Height);
        }
        if (sp.HorizontalRule.pjy())
        {
            string color = sp.ShapePr.HasKey(385) ? this.ColorToHex(sp.FillColor) : this.ColorToHex(Color.Gray);
            str += string.Format("filled=\"t\" fillcolor=\"{0}\" color=\"{1}\" ", color, color);
        }
        switch (sp.HorizontalRule.pkb())
        {
            case ShapeHorizontalAlignment.Left:
                str += "margin:auto;";
                break;
            case ShapeHorizontalAlignment.Right:
                str += "";
                break;
        }
        this.xmlWriter.WriteAttributeString("", str);
        this.xmlWriter.WriteEndElement();
    }
}
#endif
