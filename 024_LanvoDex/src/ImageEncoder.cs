/*
 * Runs JPEG compression and decompression through two codec objects that live as long as this
 * encoder. Encode copies the source's values into the compressor and applies the Image settings.
 * It then pulls rows from the source one at a time until the compressor's row counter reaches its
 * target, and finishes. EncodeTo works the other way: it reads the header from the input with the
 * Parameters settings applied and builds an info object for the sink. It then decompresses one row
 * per pass and hands each row to the sink before finishing. EncodeFiltered hooks a caller's
 * callback into the decompressor under an int passed as marker.
 */
using System;
using System.IO;
using LanvoDex.Annotations;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

/// <summary>
/// Drives the JPEG compressor and decompressor with the image and decoding settings.
/// </summary> 
internal class ImageEncoder
{
    /// <summary>
    /// Created once with the encoder and reused by every Encode call rather than built per call.
    /// </summary>
    private spr3074 compressor = new spr3074(new spr5940());
    private spr3472 jpegWriter = new spr3472(new spr5940());
    private spr7427 image = new spr7427();
    private spr1411 parameters = new spr1411();

    /// <summary>
    /// Callback asked by the decompressor while it runs.
    /// </summary>
    public delegate bool EncodeFilter(ImageEncoder encoder);

    /// <summary>
    /// Image settings used when compressing.
    /// </summary>
    public spr7427 Image {
        get {
            return image;
        }
        set {
            // Null is rejected here so ApplyImage can read the settings without its own check.
            if (value == null)
                throw new ArgumentNullException(Pdf3DActivation.b("", 3));
            image = value;
        }
    }

    /// <summary>
    /// Settings used when decompressing.
    /// </summary>
    public spr1411 Parameters {
        get {
            return parameters;
        }
        set {
            // Null is rejected here so ApplyParameters can read the settings without its own
            // check.
            if (value == null)
                throw new ArgumentNullException(Pdf3DActivation.b("", 18));
            parameters = value;
        }
    }

    public spr3074 Compressor {
        get {
            return compressor;
        }
    }

    public spr3472 JpegWriter {
        get {
            return jpegWriter;
        }
    }

    /// <summary>
    /// Compresses the rows read from the source into the output stream.
    /// </summary>
    public void Encode(spr1598 source, Stream output)
    {
        if (source == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 1));
        if (output == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 1));

        compressor.cme(source.__n4b227777d4dd1fc61c6f884f());
        compressor.cmg(source.__nef2d127de37b942baad06145());
        compressor.cmk((J_COLOR_SPACE)source.__ne7f6c011776e8db7cd330b54());
        compressor.cmi(source.__n7902699be42c8a8e46fbbb45());
        // Called after the source's values are copied and before ApplyImage, so the Image settings
        // are applied after whatever cnl sets.
        compressor.cnl();
        ApplyImage(image);
        compressor.cmc(output);
        compressor.cme(true);
        source.__n2c624232cdd221771294dfbb();

        // Loops until the compressor's counter cnh reaches cmf, wrapping each source row in a
        // one-element array. A null row means the source ran short of rows and throws
        // InvalidDataException.
        while (compressor.cnh() < compressor.cmf()) {
            byte[] row = source.__n19581e27de7ced00ff1ce50b();
            if (row == null)
                throw new InvalidDataException(Pdf3DActivation.b("", 1));
            byte[][] rows = new byte[1][];
            rows[0] = row;
            compressor.cmc(rows, 1);
        }

        // The source's closing call comes before the compressor's final call cnj.
        source.__n4a44dc15364204a80fe80e90();
        compressor.cnj();
    }

    /// <summary>
    /// Decompresses the input stream and passes the header and every row to the sink.
    /// </summary>
    public void EncodeTo(Stream input, spr592 sink)
    {
        if (input == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 13));
        if (sink == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 13));

        // When the sink is an spr6724, its jis value is copied into the decompressor before the
        // header is read.
        if (sink is spr6724)
            jpegWriter.vzi = (sink as spr6724).jis;

        ReadHeader(input);
        jpegWriter.wbe();
        spr3702 info = CreateImageInfo();
        // The sink gets the header info first, then the start call, then one row per pass, then
        // the end call.
        sink.__n6b86b273ff34fce19d6b804e(info);
        sink.__nd4735e3a265e16eee03f5971();

        while (jpegWriter.was() < jpegWriter.wam()) {
            // Each pass obtains a one-row buffer wal() times wao() bytes long, and row 0 of it
            // goes to the sink.
            byte[][] rows = spr7754.cjl(jpegWriter.wal() * jpegWriter.wao(), 1);
            jpegWriter.vzk(rows, 1);
            sink.__n6b86b273ff34fce19d6b804e(rows[0]);
        }

        sink.__n4e07408562bedb8b60ce05c1();
        jpegWriter.wbf();
    }

    private void ReadHeader(Stream input)
    {
        jpegWriter.vzk(input);
        jpegWriter.vzk(true);
        // Parameters are applied after the input is attached and before wbk, so they take effect
        // for this read.
        ApplyParameters(parameters);
        jpegWriter.wbk();
    }

    private spr3702 CreateImageInfo()
    {
        spr3702 info = new spr3702();
        // Several values go through the aasu name, so which overload runs, and what it sets,
        // depends on each argument's type.
        info.aasu((LanvoDex.General.Render.Decode.Jpeg.Colorspace)jpegWriter.vzq());
        info.aasu(jpegWriter.wad());
        info.aasx(jpegWriter.wal());
        info.aasz(jpegWriter.wam());
        info.aasv(jpegWriter.wan());
        info.aata(jpegWriter.wao());
        info.aatb(jpegWriter.waq());
        info.aasu(jpegWriter.war());
        info.aasu(jpegWriter.way());
        info.aatd((int)jpegWriter.waz());
        info.aasu((int)jpegWriter.wba());
        return info;
    }

    /// <summary>
    /// Installs a callback that the decompressor calls with this encoder.
    /// </summary>
    public void EncodeFiltered(int marker, EncodeFilter filter)
    {
        // The lambda ignores its writer argument and passes this encoder to the filter, so the
        // filter sees the Parameters and codecs of the encoder that installed it.
        spr3472.ef callback = new spr3472.ef(writer => filter(this));
        jpegWriter.vzk(marker, callback);
    }

    private void ApplyParameters(spr1411 settings)
    {
        // A zero value leaves the decompressor's colour space untouched; any other value is cast
        // to J_COLOR_SPACE and set.
        if (settings.zfx() != 0)
            jpegWriter.vzr((J_COLOR_SPACE)settings.zfx());

        jpegWriter.__nf74efabef12ea619e30b79bd(settings.zfw());
        jpegWriter.vzu(settings.zfz());
        jpegWriter.vzw(settings.zfy());
        jpegWriter.vzy(settings.zgb());
        jpegWriter.vzk((J_DCT_METHOD)settings.zgc());
        jpegWriter.vzk((J_DITHER_MODE)settings.zgg());
        jpegWriter.wab(settings.zgd());
        jpegWriter.vzu(settings.zgf());
        jpegWriter.wae(settings.zge());
        jpegWriter.__nf74efabef12ea619e30b79bd(settings.zgh());
        jpegWriter.wab(settings.zgi());
        jpegWriter.vzp(settings.zgj());
        jpegWriter.wak(settings.zga());
        jpegWriter.vzr(settings.zgk());
        jpegWriter.cjk().eih(settings.zfv());
    }

    private void ApplyImage(spr7427 source)
    {
        compressor.cmk(source.ubp());
        compressor.cmk(source.ubo(), true);
        // cnn is called only when ubq() returns true.
        if (source.ubq())
            compressor.cnn();
    }
}
