/*
 * Collects a document's embedded objects and images into an ObjectWriter. CreateNumberedStream
 * adds a numbered image entry and makes it current. SerializeName and SerializeStream then record
 * each name they get from the base class on that entry under "r-path". WriteAllEntries adds the
 * base class's dictionary entries and one stream per encoded image. CreateNumberedStream must run
 * before either Serialize override, because both dereference the current entry.
 */
using System;
using System.Collections;

internal class PdfResourceSerializer : sprΩ
{
    #region Fields

    private readonly ObjectWriter _ctParser;

    private OutlineEntry _mainImage;

    private sprᾢ _preview;
    #endregion

    #region Read-only properties

    internal ObjectWriter GetObjectWriter()
    {
        return _ctParser;
    }

    internal OutlineEntry GetContentStream()
    {
        return _mainImage;
    }

    internal sprᾢ GetCurrentEntry()
    {
        return _preview;
    }
    #endregion

    #region Methods

    internal void SetCurrentEntry(sprᾢ preview)
    {
        _preview = preview;
    }

    internal override string SerializeName(NameToken2 SubDirEntry)
    {
        var fileName = base.SerializeName(SubDirEntry);

        _mainImage.ᜂ().ᜀ("r-path", fileName, false);

        return fileName;
    }

    internal override EncodedImage SerializeStream(byte[] buffer, StreamOptions parent)
    {
        var bff = base.SerializeStream(buffer, parent);

        _mainImage.ᜂ().ᜀ("r-path", bff.ᜁ(), false);

        return bff;
    }

    internal override void WriteAllEntries()
    {
        foreach (DictionaryEntry entry in ᜆ())
        {
            _ctParser.ᜁ().ᜀ(EntryFactory.ᜀ((DictionaryValue)entry.Value, (string)entry.Key));
        }

        // Each image becomes its own entry, named by ᜁ() and typed by the format detected in its
        // bytes.
        foreach (EncodedImage forms in ᜅ().Values)
        {
            var stream = CreateStream(forms);

            _ctParser.ᜁ().ᜀ(stream);
        }
    }

    internal void CreateNumberedStream(int imageCounter)
    {
        // D10 pads the counter to ten digits, so 7 gives "Ole0000000007".
        var mainImage = new OutlineEntry(string.Format("Ole{0:D10}", imageCounter), "image");
        _ctParser.ᜁ().ᜀ(mainImage);
        _mainImage = mainImage;
    }

    #endregion

    #region Static methods

    private static OutlineEntry CreateStream(EncodedImage ethalonImage)
    {
        var formatFile = FileFormatDetector.fmv(ethalonImage.ᜀ());
        var streamName = GetContentType(formatFile);

        var stream = new OutlineEntry(ethalonImage.ᜁ(), streamName);
        stream.ᜅ().Write(ethalonImage.ᜀ(), 0, ethalonImage.ᜀ().Length);

        return stream;
    }

    private static string GetContentType(LanvoDex.General.Paper.Base.FileFormat format)
    {
        switch (format)
        {
            case LanvoDex.General.Paper.Base.FileFormat.Png:
                return "image/png";
            case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
                return "image/jpeg";
            case LanvoDex.General.Paper.Base.FileFormat.Tiff:
                return "image/tiff";
            default:
                // Only PNG, JPEG and TIFF map to a content type; any other detected format stops
                // WriteAllEntries with this exception.
                throw new InvalidOperationException("Формат встраиваемого файла не определён.");
        }
    }
    #endregion

}
