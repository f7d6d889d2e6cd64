/*
 * Exports paragraph-level items of a document to RTF text collected in the page buffer.
 * ShouldSkipParagraph is checked first against the top of fieldStack, so items inside an open
 * embed field, or inside any other open field, are dropped. ExportParagraph then sends each item
 * to a writer chosen by its object type. Shapes go through ExportShape, which picks inline or
 * floating output, and groups recurse through their children. Group headers are appended before
 * the children's output and the closing text after it, so the order of buffer appends sets the
 * nesting in the output.
 */
using System.Collections;using System.Collections.Generic;using System.Linq;using System.Text;using WelriTec;using WelriTec.Documents;using System;using System.IO;using System.Text.RegularExpressions;using WelriTec.Collections;using WelriTec.Fields;
using WelriTec.Fields.Shape;using System.Xml;using System.Globalization;
internal partial class RtfExporter : LayoutConstants, IDisposable
{
private bool ShouldSkipParagraph(ParagraphBase entity)
{
// A picture directly under an open embed field is skipped, and under an open shape field it is
// kept. Under any other open field, or a null top entry, it falls through to the final branch and
// is skipped because the stack is not empty.
bool ret;if (entity is DocPicture && fieldStack != null && fieldStack.Count > 0)
{
Field pictureField = fieldStack.Peek();
if (pictureField != null && pictureField.Type == FieldType.FieldEmbed)
return true;if (pictureField != null && pictureField.Type == FieldType.FieldShape)
return false;
}
// Field and field-mark items are kept unless the top field is an embed field. Inside an embed,
// each one is skipped, and the embed's end mark also pops it, so later items are judged against
// the next field down.
if (entity is Field || entity is FieldMark)
{
Field field = (fieldStack != null && fieldStack.Count > 0) ? fieldStack.Peek() : null;
if (field != null && field.Type == FieldType.FieldEmbed)
{
FieldMark mark = entity as FieldMark;
if (mark != null && mark.Type == FieldMarkType.FieldEnd)
fieldStack.Pop();ret = true;
}else
ret = false;
}else if (fieldStack != null && fieldStack.Count != 0)
ret = true;else
ret = false;return ret;
}private void ExportParagraph(ParagraphBase item)
{
// Skipped items write nothing, including their nested content.
if (ShouldSkipParagraph(item))
return;switch (item.DocumentObjectType)
{	//Text
	case DocumentObjectType.TextRange:
// A ruby annotation is written as a generated field followed by that field's end mark, so the
// field it opens is always closed in the output.
GetPageBuffer().Append(WriteTextRange(((TextRange)item)));break;case DocumentObjectType.Ruby:Field rubyField = ((RubyAnnotation)item).CreateField();GetPageBuffer().Append(WriteField(rubyField));WriteFieldMark(rubyField.End);break;	//Tag
case DocumentObjectType.StructureDocumentTagInline:
// Each inline tag's content item goes back through ExportParagraph, so the skip rule applies to
// each child on its own.
foreach (ParagraphBase baseItem in ((StructureDocumentTagInline)item).SDTContent.Items)
this.ExportParagraph(baseItem);break;	//Picture and object
case DocumentObjectType.Picture:
GetPageBuffer().Append(BuildPicture(((DocPicture)item)));break;case DocumentObjectType.OleObject:GetPageBuffer().Append(BuildOleObject(((DocOleObject)item)));break;	//Shape
case DocumentObjectType.Shape:ExportShape(((ShapeObject)item));break;case DocumentObjectType.ShapeGroup:ExportShapeGroup(((ShapeObject)item));break;	//Field
case DocumentObjectType.Field:GetPageBuffer().Append(WriteField(((Field)item)));break;case DocumentObjectType.FieldMark:
{	this.WriteFieldMark((FieldMark)item);
}break;case DocumentObjectType.MergeField:WriteMergeField(((MergeField)item));break;case DocumentObjectType.TextFormField:GetPageBuffer().Append(this.WriteFieldItem(((TextFormField)item)));break;case DocumentObjectType.DropDownFormField:GetPageBuffer().Append(WriteDropDownField(((DropDownFormField)item)));break;case DocumentObjectType.CheckBox:GetPageBuffer().Append(WriteCheckBoxField(((CheckBoxFormField)item)));break;	//bookmark
case DocumentObjectType.BookmarkStart:
WriteBookmarkStart(((BookmarkStart)item));break;case DocumentObjectType.BookmarkEnd:WriteBookmarkEnd(((BookmarkEnd)item));break;	//Permissions
case DocumentObjectType.PermissionStart:
WritePermissionStart((PermissionStart)item);break;case DocumentObjectType.PermissionEnd:WritePermissionEnd((PermissionEnd)item);break;	//TextBox
case DocumentObjectType.TextBox:
WriteTextBox((TextBox)item);break;	//Comment
case DocumentObjectType.Comment:WriteComment(((Comment)item));break;case DocumentObjectType.CommentMark:GetPageBuffer().Append(WriteCommentMark(((CommentMark)item)));break;	//Footnote
case DocumentObjectType.Footnote:WriteFootnote(((Footnote)item));break;	//Break
case DocumentObjectType.Break:WriteBreak(((Break)item));break;	//TOC
// Smart tags, custom XML and unlisted types write nothing.
case DocumentObjectType.TOC:WriteTableOfContents(((TableOfContent)item));break;case DocumentObjectType.Symbol:WriteSymbol(((Symbol)item));break;case DocumentObjectType.XmlParaItem:ExportShapeWrapper((item as PictureParagraph));break;case DocumentObjectType.SmartTag:break;case DocumentObjectType.CustomXml:break;default:break;
}
}private void ExportShapeWrapper(PictureParagraph obj)
{
// A wrapper without a shape writes nothing. A group shape is sent to the group exporter and any
// other shape to ExportShape.
ShapeBase shape = obj.Shape;if (shape != null)
{
if (shape.ShapeType == ShapeType.Group)
ExportShapeGroup(shape);else ExportShape(shape);
}
}private void ExportShapeGroup(ShapeBase shape)
{
	RtfExporter.BufferedTextWriter sw = new RtfExporter.BufferedTextWriter();	sw.Append("" + controlPrefix + "");	sw.Append("" + controlPrefix + "" + controlPrefix + "");
// Inside a group, bounds are written as edges, for example Left 10 and Width 50 give 10 and 60. A
// top-level group uses WriteShape instead.
if (shape.Owner != null && (shape.Owner is ShapeGroup) )
{
	sw.Append(this.WrapElement("", ((double)shape.Left).ToString()));	sw.Append(this.WrapElement("", ((double)shape.Top).ToString()));	sw.Append(this.WrapElement("", ((double)shape.Left + shape.Width).ToString()));	sw.Append(this.WrapElement("", ((double)shape.Top + shape.Height).ToString()));	sw.Append(this.WrapElement("", this.FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(824))));	sw.Append(this.WrapElement("", this.FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(825))));
}else{
	sw.Append(this.WriteShape(shape));	sw.Append(this.WrapElement("", this.FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(824))));	sw.Append(this.WrapElement("", this.FormatToggle((bool)shape.__nd4735e3a265e16eee03f5971(825))));
}
	// The coordinate space is also written as edges, for example origin 0 and size 1000 give 0 and
	// 1000. The header is appended to the page buffer before any child is exported.
	sw.Append(this.WrapElement("", shape.CoordOriginX.ToString()));	sw.Append(this.WrapElement("", shape.CoordOriginY.ToString()));	sw.Append(this.WrapElement("", (shape.CoordOriginX + shape.CoordSizeWidth).ToString()));	sw.Append(this.WrapElement("", (shape.CoordOriginY + shape.CoordSizeHeight).ToString()));	sw.Append(this.WrapElement("", shape.ZOrder.ToString()));	sw.Append(this.WrapElement("", this.FormatToggle(shape.AllowInCell)));	GetPageBuffer().Append(sw);
	sw = new RtfExporter.BufferedTextWriter();
	// Nested groups recurse and other children take the ExportShape path. A fresh writer then
	// holds the closing text, which is appended after all child output.
	foreach (ShapeObject child in shape.ChildObjects)
{if (child.ShapeType == ShapeType.Group)
		ExportShapeGroup(child);else
ExportShape(child);}	sw.Append("");	sw.Append(System.Environment.NewLine);	GetPageBuffer().Append(sw);
}private RtfExporter.BufferedTextWriter BuildCharacterText(ShapeBase shape)
{
	// The shape's character format is written twice, once in the outer wrapper and once right
	// before the shape text built by BuildShapeText.
	RtfExporter.BufferedTextWriter sw = new RtfExporter.BufferedTextWriter();	sw.Append("" + controlPrefix + "" + controlPrefix + "");	sw.Append("" + controlPrefix + "" + controlPrefix + "");	sw.Append("");	sw.Append(CharacterFormatToRtf(shape.CharacterFormat));	sw.Append("");	sw.Append("");	sw.Append("");	sw.Append("" + controlPrefix + "");	sw.Append("");	sw.Append(CharacterFormatToRtf(shape.CharacterFormat));	sw.Append(BuildShapeText(shape));	sw.Append("");	sw.Append("");	sw.Append("");	sw.Append(System.Environment.NewLine);	return sw;
}private RtfExporter.BufferedTextWriter BuildShapeText(ShapeBase shape)
{RtfExporter.BufferedTextWriter sw = new RtfExporter.BufferedTextWriter();	sw.Append("" + controlPrefix + "");	sw.Append("" + controlPrefix + "" + controlPrefix + "");if (!(shape.Owner != null && (shape.Owner is ShapeGroup)) )
{	sw.Append(this.WriteShape(shape));}	sw.Append(WriteShapeAttributes(shape));	sw.Append("");	sw.Append(System.Environment.NewLine);if (((ShapeObject)shape).ChildObjects.Count > 0)
{
	// When the shape has child objects, the text so far is flushed to the page buffer before the
	// inner text box body is written. Without that flush, the body would appear ahead of its shape
	// header. The returned writer then holds only the closing part.
	sw.Append("" + controlPrefix + "");	GetPageBuffer().Append(sw);	WriteBodyItems((shape as ShapeObject).InternerTextbox.Body.Items);	sw = new RtfExporter.BufferedTextWriter();	sw.Append("");	sw.Append(System.Environment.NewLine);
}
	sw.Append("");	sw.Append(System.Environment.NewLine);	return sw;
}private void ExportShape(ShapeBase s)
{
// Inline shapes are wrapped as character text. Every other wrapping style writes the shape text
// directly.
if (s.TextWrappingStyle == TextWrappingStyle.Inline)
GetPageBuffer().Append(BuildCharacterText(s));else GetPageBuffer().Append(BuildShapeText(s));}
}
