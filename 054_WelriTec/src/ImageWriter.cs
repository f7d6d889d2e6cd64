using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Formatting;

using WriteStage = WelriTec.Documents.Converters.OpenDocument.Output.OpenDocumentWritingStage;

/// <summary>
/// This class handles the output picture
/// </summary>
internal class ImageWriter
{
    /// <summary>
    /// Parent file object.
    /// </summary>
    private readonly OpenDocumentFileManager _manager;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="om">This is the document file manager.</param>
    internal ImageWriter(OpenDocumentFileManager om)
    {
        _manager = om;
    }

    /// <summary>
    /// This is to output ShapeObject.
    /// </summary>
    /// <param name="xmlWriter">Name of the element to write.</param>
    /// <param name="shapeObject">ShapeObject.</param>
    internal void WriteShape(string xmlWriter, ShapeObject shapeObject)
    {
        if (this._manager.GetStage() == WriteStage.MathML)
            return;

        OutputPicture(xmlWriter, shapeObject.ImageData);
    }

    /// <summary>
    /// This is to output the DocPicture object.
    /// </summary>
    /// <param name="xmlWriter">Name of the element to write.</param>
    /// <param name="picture">DocPicture object.</param>
    private void OutputPicture(string xmlWriter, DocPicture picture)
    {
        Guid guid;
        string name = null;
        byte[] pictureBytes = picture.ImageBytes;
        if (pictureBytes == null)
            return;
        if (pictureBytes.Length <= 0)
            return;

        if (this._manager.PictureIDs.ContainsKey(guid = ContentHasher2.GetID(pictureBytes)))
            name = ((OpenDocumentPictureInfo)this._manager.PictureIDs[guid]).Value;
        else
        {
            string extension = ImageNamer.GetExtension(BlipDataHelper.GetImageFormat(pictureBytes));
            this._manager.PictureCount++;
            name = string.Format(@"Pictures/{0}.{1}", this._manager.PictureCount, extension);

            OpenDocumentFileInfo file = new OpenDocumentFileInfo(name);
            this._manager.FileData.PackageFiles.AddPackageFile(file);
            file.ContentStream.Write(pictureBytes, 0, pictureBytes.Length);
            this._manager.PictureIDs.Add(guid, new OpenDocumentPictureInfo(ImageNamer.GetMediaType(BlipDataHelper.GetImageFormat(pictureBytes)), name, ""));
        }
        OutputPictureFrame(xmlWriter, name);
    }

    /// <summary>
    /// This is to output the DocPicture frame.
    /// </summary>
    /// <param name="elementName">Name of the element to write.</param>
    /// <param name="href">This is href.</param>
    private void OutputPictureFrame(string elementName, string href)
    {
        ElementWriter xmlWriter = this._manager.XmlWriter;

        if (elementName == "")
        {
            xmlWriter.AddAttribute("", href);
            xmlWriter.AddAttribute("", "");
            xmlWriter.AddAttribute("", "");
            xmlWriter.AddAttribute("", "");
            return;
        }

        xmlWriter.WriteStartElement(elementName);
        xmlWriter.WriteAttribute("xlink:href", href);
        xmlWriter.WriteAttribute("", "");
        xmlWriter.WriteAttribute("", "");
        xmlWriter.WriteAttribute("", "");
        if (elementName == "")
            xmlWriter.WriteAttribute("", "");
        xmlWriter.WriteEndElement("");
    }
}
