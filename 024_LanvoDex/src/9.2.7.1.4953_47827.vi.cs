/*
 * Writes a document while collecting its fonts and images into a resource container. Each
 * registered font name or image is also added to the list of the current embedded item, and
 * ExportAll later turns every stored writer entry and image into an item of the container.
 * CreateNumbered must run before any registration, because currentImage starts null and is set
 * only there, so RegisterName or RegisterImage would throw a NullReferenceException.
 */
using System;
using System.Collections;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Base;

internal class ResourceWriter : DocumentWriter
{
    private readonly ResourceContainer resourceStore;
    private EmbeddedImage currentImage;
    private ImageOptions options;

    internal ResourceContainer ResourceStore
    {
        get { return resourceStore; }
    }

    internal EmbeddedImage CurrentImage
    {
        get { return currentImage; }
    }

    internal ImageOptions Options
    {
        get { return options; }
        set { options = value; }
    }

    /// <summary>
    /// The base writer picks the name, and the same name is then recorded under the current item
    /// with a false flag.
    /// </summary>
    internal override string RegisterName(FontFace font)
    {
        string name = base.RegisterName(font);
        currentImage.klx().Add(Pdf3DActivation.b("", 14), name, false);
        return name;
    }

    internal override ImageData RegisterImage(byte[] data, ImageContext2 context)
    {
        ImageData imageData = base.RegisterImage(data, context);
        currentImage.klx().Add(Pdf3DActivation.b("", 1), imageData.unm(), false);
        return imageData;
    }

    internal override void ExportAll()
    {
        foreach (DictionaryEntry entry in lht())
        {
            // Each entry is cast to a string key and a writer value, so any other key or value
            // type fails with InvalidCastException.
            resourceStore.vgl().Add(ResourceFactory.mma((StreamWriterBase)entry.Value, (string)entry.Key));
        }
        foreach (ImageData imageData in lhv().Values)
        {
            // Each image becomes a new item named after its image data, holding a copy of its
            // bytes.
            EmbeddedImage image = CreateImage(imageData);
            resourceStore.vgl().Add(image);
        }
    }

    internal void CreateNumbered(int number)
    {
        // The number is formatted into the item name, and the item is both stored and made current
        // so that later registrations attach to it.
        EmbeddedImage image = new EmbeddedImage(string.Format(Pdf3DActivation.b("", 0), number), Pdf3DActivation.b("", 0));
        resourceStore.vgl().Add(image);
        currentImage = image;
    }

    private static EmbeddedImage CreateImage(ImageData imageData)
    {
        // The content type comes from the format detected in the bytes themselves.
        FileFormat format = BitmapFactory.adco(imageData.uno());
        EmbeddedImage image = new EmbeddedImage(imageData.unm(), GetContentType(format));
        image.klw().Write(imageData.uno(), 0, imageData.uno().Length);
        return image;
    }

    private static string GetContentType(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Jpeg:
                return Pdf3DActivation.b("", 0);
            case FileFormat.Png:
                return Pdf3DActivation.b("", 0);
            case FileFormat.Tiff:
                return Pdf3DActivation.b("", 0);
            // Only JPEG, PNG and TIFF are accepted, so any other format throws and stops ExportAll
            // partway, with earlier items already in the container.
            default:
                throw new InvalidOperationException(Pdf3DActivation.b("", 0));
        }
    }
}
