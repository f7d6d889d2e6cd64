/*
 * Stores a shape's picture bytes as a package entry under ObjectReplacements and writes a
 * self-closing image element that links to it. WriteShape passes method_28's value plus one to
 * method_29, then WriteImage reads method_28 again to name the entry. Null or empty bytes produce
 * neither entry nor element.
 */
using System;
using WelriTec.Fields;
using WelriTec;

internal class ShapeImageWriter2
{
    // Fields
    private readonly XmlExportContext context;

    // Methods
    internal ShapeImageWriter2(XmlExportContext e)
    {
        this.context = e;
    }

    internal void WriteShape(ShapeObject shape)
    {
        XmlExportContext exportContext = this.context;
        int num1 = exportContext.method_28() + 1;
        exportContext.method_29(num1);
        this.WriteImage("draw:image", shape.ImageData);
    }

    private void WriteImage(string elementName, DocPicture picture)
    {
        if ((picture.ImageBytes != null) && (picture.ImageBytes.Length != 0))
        {
            byte[] buffer1 = picture.ImageBytes;
            // If method_28 returns 3, the name is "ObjectReplacements/Object 3", which also
            // becomes the href.
            string text1 = string.Format("ObjectReplacements/Object {0}", this.context.method_28());
            PackageEntry entry = new PackageEntry(text1);
            // The entry is handed to method_1 only when method_2 returns null for its method_1
            // value; the bytes are written either way.
            if (this.context.method_14().method_1().method_2(entry.method_1()) == null)
            {
                this.context.method_14().method_1().method_1(entry);
            }
            entry.method_3().Write(buffer1, 0, buffer1.Length);
            this.WriteImageElement(elementName, text1, null);
        }
    }

    private void WriteImageElement(string elementName, string href, string classId)
    {
        XmlElementWriter writer = this.context.method_19();
        writer.method_76(elementName);
        writer.method_78("xlink:href", href);
        writer.method_78("xlink:type", "simple");
        writer.method_78("xlink:show", "embed");
        writer.method_78("xlink:actuate", "onLoad");
        writer.method_78("draw:class-id", classId);
        // Closing with "/>" leaves the element with attributes only and no content.
        writer.method_15("/>");
    }
}
