// Written from its callers (024 PdfToImageConverter) and the public ECMA-388 (XPS) schema: the XPS package writer, its document properties and settings.
global using sprᵿ = global::XpsPackageWriter;
global using sprᵼ = global::XpsPackageProperties;
global using spr᷅ = global::XpsPackageSettings;
using System;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Xml;

// The document properties the converter copies from PdfDocumentInformation; written as the package core properties.
internal class XpsPackageProperties
{
    internal string Author;
    internal DateTime Created;
    internal string Creator;
    internal string Keywords;
    internal string Subject;
    internal string Title;

    internal void ᜀ(string author) { Author = author; }
    internal void ᜀ(DateTime created) { Created = created; }
    internal void ᜆ(string creator) { Creator = creator; }
    internal void ᜄ(string keywords) { Keywords = keywords; }
    internal void ᜉ(string subject) { Subject = subject; }
    internal void ᜈ(string title) { Title = title; }
}

// The writer settings; the converter makes them with no options set.
internal class XpsPackageSettings
{
}

// One FixedDocumentSequence with one FixedDocument, one FixedPage per added page (ECMA-388). A prebuilt page is a
// page image: a PNG resource painted by an ImageBrush on a Path the size of the page.
internal class XpsPackageWriter
{
    private const string XpsNamespace = "http://schemas.microsoft.com/xps/2005/06";
    private const string FixedRepresentationType = "http://schemas.microsoft.com/xps/2005/06/fixedrepresentation";
    private const string RequiredResourceType = "http://schemas.microsoft.com/xps/2005/06/required-resource";
    private const string SequenceContentType = "application/vnd.ms-package.xps-fixeddocumentsequence+xml";
    private const string DocumentContentType = "application/vnd.ms-package.xps-fixeddocument+xml";
    private const string PageContentType = "application/vnd.ms-package.xps-fixedpage+xml";
    private const string SequenceName = "/FixedDocumentSequence.fdseq";
    private const string DocumentName = "/Documents/1/FixedDocument.fdoc";

    private readonly XpsPackageProperties properties;
    private readonly MemoryStream packageStream = new MemoryStream();
    private readonly System.IO.Packaging.Package package;
    private readonly System.Collections.Generic.List<string> pageNames = new System.Collections.Generic.List<string>();
    // Set by the converter before it adds whole pages; the page-tree mode (pages built by the metafile player) is not written here.
    private bool prebuiltPages;

    internal XpsPackageWriter(XpsPackageProperties properties, XpsPackageSettings settings)
    {
        this.properties = properties;
        package = System.IO.Packaging.Package.Open(packageStream, FileMode.Create, FileAccess.ReadWrite);
    }

    // Prebuilt-pages mode: pages come whole (page images), not as page trees.
    internal void ᜀ(bool prebuilt)
    {
        prebuiltPages = prebuilt;
    }

    // Adds a prebuilt page: the image on a fixed page of the image's size; the page image is drawn at 96 dpi, so one pixel is
    // one XPS unit (1/96 inch).
    internal void ᜀ(System.Drawing.Image page)
    {
        int number = pageNames.Count + 1;
        string pageName = "/Documents/1/Pages/" + number + ".fpage";
        string imageName = "/Documents/1/Resources/Images/" + number + ".png";
        PackagePart imagePart = package.CreatePart(new Uri(imageName, UriKind.Relative), "image/png", CompressionOption.NotCompressed);
        using (Stream stream = imagePart.GetStream())
        {
            page.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        }
        // The page image was made for this page only (PdfDocumentBase.ᜂ); the sizes are read before it is released.
        float width = page.Width;
        float height = page.Height;
        page.Dispose();
        string size = Number(width) + "," + Number(height);
        PackagePart pagePart = package.CreatePart(new Uri(pageName, UriKind.Relative), PageContentType, CompressionOption.Normal);
        pagePart.CreateRelationship(new Uri(imageName, UriKind.Relative), TargetMode.Internal, RequiredResourceType);
        using (XmlWriter writer = XmlWriter.Create(pagePart.GetStream()))
        {
            writer.WriteStartElement("FixedPage", XpsNamespace);
            writer.WriteAttributeString("Width", Number(width));
            writer.WriteAttributeString("Height", Number(height));
            writer.WriteAttributeString("xml", "lang", null, "und");
            writer.WriteStartElement("Path", XpsNamespace);
            writer.WriteAttributeString("Data", "M 0,0 L " + Number(width) + ",0 " + size + " 0," + Number(height) + " Z");
            writer.WriteStartElement("Path.Fill", XpsNamespace);
            writer.WriteStartElement("ImageBrush", XpsNamespace);
            writer.WriteAttributeString("ImageSource", imageName);
            writer.WriteAttributeString("Viewbox", "0,0," + size);
            writer.WriteAttributeString("ViewboxUnits", "Absolute");
            writer.WriteAttributeString("Viewport", "0,0," + size);
            writer.WriteAttributeString("ViewportUnits", "Absolute");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        pageNames.Add(pageName);
    }

    // Finishes the package: the fixed document listing the pages, the sequence over it, the core properties.
    internal void ᜄ()
    {
        PackagePart documentPart = package.CreatePart(new Uri(DocumentName, UriKind.Relative), DocumentContentType, CompressionOption.Normal);
        using (XmlWriter writer = XmlWriter.Create(documentPart.GetStream()))
        {
            writer.WriteStartElement("FixedDocument", XpsNamespace);
            foreach (string pageName in pageNames)
            {
                writer.WriteStartElement("PageContent", XpsNamespace);
                writer.WriteAttributeString("Source", pageName);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        PackagePart sequencePart = package.CreatePart(new Uri(SequenceName, UriKind.Relative), SequenceContentType, CompressionOption.Normal);
        using (XmlWriter writer = XmlWriter.Create(sequencePart.GetStream()))
        {
            writer.WriteStartElement("FixedDocumentSequence", XpsNamespace);
            writer.WriteStartElement("DocumentReference", XpsNamespace);
            writer.WriteAttributeString("Source", DocumentName);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        package.CreateRelationship(new Uri(SequenceName, UriKind.Relative), TargetMode.Internal, FixedRepresentationType);
        // Core properties (OPC): the PDF Creator (the making application) has no core-property slot and is not written.
        package.PackageProperties.Creator = properties.Author;
        package.PackageProperties.Created = properties.Created;
        package.PackageProperties.Keywords = properties.Keywords;
        package.PackageProperties.Subject = properties.Subject;
        package.PackageProperties.Title = properties.Title;
        package.Close();
    }

    // The finished package.
    internal SavedPackage ᜁ()
    {
        return new SavedPackage(packageStream);
    }

    private static string Number(float value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    internal class SavedPackage
    {
        private readonly MemoryStream packageStream;

        internal SavedPackage(MemoryStream packageStream)
        {
            this.packageStream = packageStream;
        }

        // Writes the package bytes to the stream (the closed package's stream still yields its bytes).
        internal void ᜀ(Stream stream)
        {
            byte[] bytes = packageStream.ToArray();
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
