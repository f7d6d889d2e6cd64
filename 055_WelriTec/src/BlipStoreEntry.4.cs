/*
 * Holds one picture entry: a properties block plus an optional blip. ReadBody and WriteBody handle
 * the record body, where a blip is carried inline only when x().g() exceeds 36; loaded records
 * that case so WriteBody writes the blip back only then. LoadBlip and SaveBlip handle a blip kept
 * elsewhere in a stream, at the offset held in properties.i. SetImage builds a blip from an image
 * and fills several property fields from it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Core.Escher;


internal class BlipStoreEntry : EscherRecord {
    private BlipProperties properties;

    private BlipData blip;

    private bool loaded;

    internal BlipStoreEntry()
        : base(MSOFBT.msofbtBSE, 2) {
        properties = new BlipProperties();
    }

    /// <summary>
    /// Only when x().g() is above 36 does the body carry a blip after the properties, and loaded is
    /// set so WriteBody writes it inline again.
    /// </summary>
    protected override void ReadBody(Stream stream) {
        properties.b(stream);
        if (x().g() > 36) {
            loaded = true;
            blip = RecordHeader.a(stream) as BlipData;
        }
    }

    /// <summary>
    /// Properties are written first and the blip after them, with the result of blip.g kept in
    /// properties.g. The stream then goes back to start so the properties are written again with
    /// that value, and finally returns to end so later writes follow the blip.
    /// </summary>
    protected override void WriteBody(Stream stream) {
        int start = Convert.ToInt32(stream.Position);
        properties.a(stream);
        if (loaded && blip != null) {
            properties.g = blip.g(stream);
            int end = Convert.ToInt32(stream.Position);
            stream.Position = start;
            properties.a(stream);
            stream.Position = end;
        }
    }

    /// <summary>
    /// Takes the blip from the offset in properties.i, then restores the caller's position so the
    /// surrounding read carries on where it was.
    /// </summary>
    internal void LoadBlip(Stream stream) {
        long position = stream.Position;
        stream.Position = properties.i;
        blip = RecordHeader.a(stream) as BlipData;
        stream.Position = position;
    }

    /// <summary>
    /// Saves the current position in properties.i for a later LoadBlip; with no blip, properties.g
    /// stays zero.
    /// </summary>
    internal void SaveBlip(Stream stream) {
        properties.i = (int)stream.Position;
        properties.g = 0;
        if (blip != null) {
            properties.g = blip.g(stream);
        }
    }

    /// <summary>
    /// EMF and WMF images become a MetafileBlip; every other format goes through BlipFactory.a,
    /// flagged lossless only for PNG and BMP.
    /// </summary>
    internal void SetImage(Image image, byte[] imageData) {
        BlipData data;
        if (this.IsMetafile(image.RawFormat)) {
            data = new MetafileBlip(imageData, image as Metafile);
        } else {
            bool lossless = this.IsLosslessBitmap(image.RawFormat);
            data = BlipFactory.a(imageData, lossless);
        }

        x().b((int)data.m());
        Properties().c = (int)data.m();
        Properties().d = (int)data.m();
        Properties().e = data.l().ToByteArray();
        Properties().f = 255;
        Properties().h = 1;
        this.Blip(data);
    }

    internal BlipData Blip() {
        return blip;
    }

    internal void Blip(BlipData value) {
        blip = value;
    }

    internal BlipProperties Properties() {
        return properties;
    }

    internal bool IsLoaded() {
        return loaded;
    }

    internal void IsLoaded(bool value) {
        loaded = value;
    }

    internal override EscherRecord Duplicate() {
        BlipStoreEntry copy = new BlipStoreEntry();
        copy.loaded = loaded;
        // Properties and blip come from calls on the source objects, while loaded is copied
        // directly; a null blip stays null in the copy.
        copy.properties = properties.a();
        if (blip != null) {
            copy.blip = (BlipData)blip.b();
        }

        copy.a(x().h());
        return copy;
    }

    private bool IsMetafile(ImageFormat format) {
        if (!format.Equals(ImageFormat.Emf)) {
            return format.Equals(ImageFormat.Wmf);
        }

        return true;
    }

    private bool IsLosslessBitmap(ImageFormat format) {
        if (!format.Equals(ImageFormat.Png)) {
            return format.Equals(ImageFormat.Bmp);
        }

        return true;
    }
}
