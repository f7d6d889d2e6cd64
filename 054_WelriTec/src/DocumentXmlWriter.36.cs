/*
 * Serialises a text box's outline and fill into the shared xmlWriter. WritePoints turns a point
 * list into a Vertex path, and WriteFill decides which kind of fill, if any, to emit. A pattern
 * fill is a stored XML fragment copied straight into the output, after RewriteXml and
 * CopyAttributes swap in a fresh image key when the pattern carries image bytes. Picture and
 * texture fills register their image, either in the image records for a section or through
 * GetHeaderPictureId for a header or footer. The code shares idCounter2 and hasBitmap with the
 * rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Reporting;
using System.IO;
using System.Xml;
using System.Text;

internal partial class DocumentXmlWriter: IDisposable
{
    /// <summary>
    /// 写顶点
    /// </summary>
    /// <param name="points">顶点数组</param>
    private void WritePoints(List<PointF> points, bool isLast)
	{
        // The Vertex element wraps the whole path, and the IsLast flag is always written as the
        // literal text True or False.
        xmlWriter.WriteStartElement("Vertex", "Vertex");
        if (isLast)
            xmlWriter.WriteAttributeString("IsLast", "True");
        else
            xmlWriter.WriteAttributeString("IsLast", "False");
        for (int i = 0; i < points.Count; i++)
        {
            // The first point opens the path with MoveTo and every later point adds a LineTo, so
            // three points give one MoveTo and two LineTo elements. An empty list yields a Vertex
            // element holding only its IsLast attribute.
            if (i == 0)
            {
                xmlWriter.WriteStartElement("MoveTo", "MoveTo");
                // No format provider is passed, so coordinates are formatted with the current
                // culture.
                xmlWriter.WriteAttributeString("X", points[i].X.ToString());
                xmlWriter.WriteAttributeString("Y", points[i].Y.ToString());
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("LineTo", "LineTo");
                xmlWriter.WriteAttributeString("X", points[i].X.ToString());
                xmlWriter.WriteAttributeString("Y", points[i].Y.ToString());
                xmlWriter.WriteEndElement();
            }
        }
        xmlWriter.WriteEndElement();
    }

    private string NextId()
    {
        // Post-increment returns the counter's current value and then advances it, so successive
        // calls give consecutive numbers.
        return idCounter2++.ToString();
    }

    /// <summary>
    /// 写填充效果
    /// </summary>
    /// <param name="textBox">填充对象</param>
    private void WriteFill(TextBox textBox)
    {
        Background value = textBox.Format.FillEfects;
        // A pattern fill takes priority over every other background setting, and it is written
        // without a FillEfects wrapper.
        if (value.PatternFill != null)
        {
            bool isCopy = false;
            // Only a paragraph owned directly by a HeaderFooter counts as header or footer content
            // here.
            if (textBox.OwnerParagraph != null)
            {
                if (textBox.OwnerParagraph.Owner is HeaderFooter)
                    isCopy = true;
            }
            WritePatternFill(textBox, isCopy);
            return;
        }
        // Nothing is written for no background or for a fully opaque solid colour.
        if (value.Type == BackgroundType.NoBackground)
            return;
        if (value.Type == BackgroundType.Color && value.Opacity == 1)
            return;
        xmlWriter.WriteStartElement("FillEfects", "FillEfects");
        // Opacity is written only when it differs from 1.
        if (value.Opacity != 1)
            xmlWriter.WriteAttributeString("Opacity", value.Opacity.ToString());
        if (textBox.Format.FillEfects.Recolor)
            xmlWriter.WriteAttributeString("Recolor", "Ture");
        if (textBox.Format.FillEfects.Rotate)
            xmlWriter.WriteAttributeString("Rotate", "Ture");
        // A picture or texture without image bytes still gets a FillEfects element, but it carries
        // no fill type or image tag.
        if ((value.Type == BackgroundType.Picture || value.Type == BackgroundType.Texture) && value.ImageBytes != null)
            WritePictureFill(textBox);
        else if (value.Type == BackgroundType.Gradient)
            WriteGradient2(textBox.Format.FillEfects.Gradient);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// 写渐变
    /// </summary>
    /// <param name="gradient">填充渐变</param>
    private void WriteGradient2(BackgroundGradient gradient)
    {
        // The secondary colour is written before the shading settings.
        WriteSecondaryColor(gradient);
        WriteGradientShading(gradient);
    }

    /// <summary>
    /// 写图片填充
    /// </summary>
    /// <param name="textBox">填充对象</param>
    private void WritePictureFill(TextBox textBox)
    {
        // The nearest section-like ancestor decides where the image record is registered.
        DocumentObject owner = FindAncestorSection(textBox);
        Background value = textBox.Format.FillEfects;
        string id = NextIdString();
        DocPicture pic = new DocPicture(textBox.Document);
        if (value.ImageBytes != null)
            pic.LoadImage(value.ImageBytes);
        RecordImageKind(pic);
        if (owner is Section)
        {
            // In a section the record is stored under the newly generated id, while a header or
            // footer registers the picture through GetHeaderPictureId. The ImageTag attribute
            // below uses the generated id in both cases.
            GetImageRecords().Add(id, pic.ImageRecord);
        }
        else if (owner is HeaderFooter)
        {
            GetHeaderPictureId(owner as HeaderFooter, pic);
        }
        // These are attributes on the FillEfects element that is still open, so this must run
        // before that element gets any child content.
        xmlWriter.WriteAttributeString("ImageTag", "ImageTag", id);
        if (value.Type == BackgroundType.Picture)
            xmlWriter.WriteAttributeString("FillType", "Picture");
        else
            xmlWriter.WriteAttributeString("FillType", "Texture");
    }

    /// <summary>
    /// 写图案填充
    /// </summary>
    /// <param name="textBox">填充对象</param>
    /// <param name="isInHeaderFooter">是否位于页眉页脚中</param>
    private void WritePatternFill(TextBox textBox, bool isInHeaderFooter)
    {
        Background value = textBox.Format.FillEfects;
        string id = string.Empty;
        // When the pattern has image bytes, its fragment is rewritten to reference the registered
        // image. Otherwise the stored fragment is copied unchanged.
        if (value.PatternImageBytes != null)
        {
            DocPicture pic = new DocPicture(msg);
            pic.LoadImage(value.PatternImageBytes);
            if (isInHeaderFooter)
            {
                HeaderFooter headerFooter = textBox.OwnerParagraph.Owner as HeaderFooter;
                GetHeaderPictureId(headerFooter, pic);
            }
            else
            {
                id = GetOrAddImageKey(GetImageRecords(), pic.ImageRecord);
            }
            // Writing a pattern image marks that a bitmap has been emitted.
            hasBitmap = true;
            Stream stream = RewriteXml(value.PatternFill, id);
            XmlReader reader = CreateXmlReader(stream);
            // Passing false to WriteNode leaves out default attributes from any schema or DTD.
            xmlWriter.WriteNode(reader, false);
        }
        else
        {
            XmlReader reader = CreateXmlReader(value.PatternFill);
            xmlWriter.WriteNode(reader, false);
        }
    }

    /// <summary>
    /// 对流中的XML节点进行操作，替换渐变名称
    /// </summary>
    /// <param name="source">包含XML的流</param>
    /// <param name="newName">渐变名称</param>
    private Stream RewriteXml(Stream source, string newName)
    {
        // The stream is rewound so the reader sees the fragment from its start.
        source.Position = 0;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(source);
        //生成一个新的Stream
        MemoryStream nstream = new MemoryStream((int)source.Length);
        //创建一个新的XmlWriter
        XmlWriter nwrite = TextFormatHelpers.CreateXmlWriter(nstream, Encoding.UTF8);
        // Only elements, end elements, text and significant whitespace are copied. Comments,
        // processing instructions and ordinary whitespace are dropped.
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    nwrite.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    CopyAttributes(reader, nwrite, newName);
                    // After the attribute loop the reader is back on the element, so
                    // IsEmptyElement is reliable. An empty element is closed at once because no
                    // EndElement node will follow it.
                    reader.MoveToElement();
                    if (reader.IsEmptyElement)
                        nwrite.WriteEndElement();
                    break;
                case XmlNodeType.EndElement:
                    nwrite.WriteEndElement();
                    break;
                case XmlNodeType.Text:
                    nwrite.WriteString(reader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    nwrite.WriteWhitespace(reader.Value);
                    break;
            }
        }
        while (reader.Read());
        // Flushing pushes the buffered XML into the memory stream before it is returned.
        nwrite.Flush();
        nstream.Flush();
        return nstream;
    }

    /// <summary>
    /// 处理XmlReader节点
    /// </summary>
    /// <param name="reader">XmlReader</param>
    /// <param name="writer">XmlWriter</param>
    /// <param name="newName">渐变名称</param>
    private void CopyAttributes(XmlReader reader, XmlWriter writer, string newName)
    {
        //处理属性
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            // MoveToAttribute positions the reader on attribute i, so LocalName and Value below
            // describe that attribute.
            reader.MoveToAttribute(i);
            if (reader.LocalName != null)
            {
                // A non-empty GradientName or ImageTag is replaced by newName, so ImageTag="3"
                // becomes ImageTag set to the new key. Empty values and all other attributes are
                // copied as they are.
                if (reader.LocalName == "GradientName" || reader.LocalName == "ImageTag")
                {
                    if (reader.Value != null && reader.Value.Length > 0)
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newName);
                    }
                    else
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                    }
                }
                else
                {
                    writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                }
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }
}
