using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using LanvoDex.General.Render.Decode.Jpeg;

internal sealed class JpegImage : IDisposable
{
    #region Variables

    private bool _isDisposed;
    private int _width;
    private int _height;
    private byte _bits;
    private byte _components;
    private Colorspace _colorspace;
    internal bool isProgressive;

    private MemoryStream _rawDataOriginal;
    private EncodeOptions _rawDataOriginalJCS;
    private MemoryStream _rawDataModified;
    private Bitmap _rawDataBmp;

    private List<ImagePlane> _scans = new List<ImagePlane>();

    #endregion


    #region Constructors

    /// <summary>
    /// Initializes a new instance of the Jpeg class.
    /// </summary>
    /// <param name="image">A Bitmap from which the Jpeg is to be created.</param>
    public JpegImage(Bitmap image)
    {
        this.LoadBitmap(image);
    }

    /// <summary>
    /// Initializes a new instance of the Jpeg class.
    /// </summary>
    /// <param name="data">A Stream from which the Jpeg is to be created.</param>
    public JpegImage(Stream data)
    {
        this.SetImage(data);
    }

    /// <summary>
    /// Initializes a new instance of the Jpeg class.
    /// </summary>
    /// <param name="filename">
    /// A filename of the file from which the Jpeg is to be created.
    /// </param>
    public JpegImage(string filename)
    {
        if (filename != null)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                this.SetImage(stream);
            }
        }
        else
        {
            throw new ArgumentNullException("filename");
        }
    }

    /// <summary>
    /// Initializes a new instance of the Jpeg class.
    /// </summary>
    /// <param name="scans">An array of planes.</param>
    /// <param name="colorspace">A Colorspace enumerable.</param>
    public JpegImage(ImagePlane[] scans, Colorspace colorspace)
    {
        if (scans != null)
        {
            if (scans.Length > 0)
            {
                if (colorspace != 0)
                {
                    _scans = new List<ImagePlane>(scans);

                    ImagePlane scan = _scans[0];

                    _width = scan.Width;
                    _height = _scans.Count;

                    ComponentInfo byteValue = scan.GetComponent(0);

                    _bits = byteValue.Bits;
                    _components = byteValue.Components;
                    _colorspace = colorspace;
                }
                else
                {
                    throw new ArgumentException("Colorspace");
                }
            }
            else
            {
                throw new ArgumentException("scans");
            }
        }
        else
        {
            throw new ArgumentNullException("scans");
        }
    }

    #endregion


    /// <summary>
    /// Creates a Jpeg from a Bitmap.
    /// </summary>
    /// <param name="image">A Bitmap from which the Jpeg is to be created.</param>
    /// <returns>The new Jpeg.</returns>
    public static JpegImage FromBitmap(Bitmap image)
    {
        return new JpegImage(image);
    }


    #region Dispose

    /// <summary>
    /// Releases all resources used by this Jpeg.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        //check if resource are realy need to be diposed
        if (!this._isDisposed)
        {
            if (disposing)
            {
                if (this._rawDataOriginal != null)
                {
                    this._rawDataOriginal.Dispose();
                }
                if (this._rawDataModified != null)
                {
                    this._rawDataModified.Dispose();
                }
                if (this._rawDataBmp != null)
                {
                    this._rawDataBmp.Dispose();
                }
            }
            this._rawDataOriginalJCS = null;
            this._rawDataOriginal = null;
            this._rawDataModified = null;
            this._rawDataBmp = null;
            this._scans = null;
            this._isDisposed = true;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the width of the Jpeg.
    /// </summary>
    /// <returns>An integer representing the width.</returns>
    public int Width
    {
        get { return this._width; }
        internal set { _width = value; }
    }

    /// <summary>
    /// Gets the height of the Jpeg.
    /// </summary>
    /// <returns>An integer representing the height.</returns>
    public int Height
    {
        get { return this._height; }
        internal set { _height = value; }
    }

    /// <summary>
    /// Gets the componenets of the Jpeg.
    /// </summary>
    /// <returns>An integer representing the components.</returns>
    public byte ComponentCount
    {
        get { return this._components; }
        internal set { _components = value; }
    }

    /// <summary>
    /// Gets the bits of the Jpeg.
    /// </summary>
    /// <returns>An integer representing the bits.</returns>
    public byte BitsPerComponent
    {
        get { return this._bits; }
        internal set { _bits = value; }
    }

    /// <summary>
    /// Gets the color space of the Jpeg.
    /// </summary>
    /// <returns>A Colorspace value.</returns>
    public Colorspace ColorSpace
    {
        get { return this._colorspace; }
        internal set { _colorspace = value; }
    }

    #endregion


    /// <summary>
    /// Returns the plane at the specified index.
    /// </summary>
    /// <param name="index">
    /// An integer which gives the index of the plane to returns
    /// </param>
    /// <returns>The plane at the specified index</returns>
    public ImagePlane GetPlane(int index)
    {
        return this._scans[index];
    }


    /// <summary>
    /// Saves an image as a Jpeg to the specified stream.
    /// </summary>
    /// <param name="out_stream">The stream to save the Jpeg to.</param>
    public void Save(Stream out_stream)
    {
        this.Save(out_stream, new EncodeOptions());
    }

    /// <summary>
    /// Saves an image as a Jpeg to the specified stream and with specified encoder parameters.
    /// </summary>
    /// <param name="out_stream">The stream to save the Jpeg to.</param>
    /// <param name="qvalue">The encoding options.</param>
    public void Save(Stream out_stream, EncodeOptions qvalue)
    {
        this.SetModified(qvalue);

        this.GetRawData().WriteTo(out_stream);
    }


    #region original raw data

    /// <summary>
    /// Writes the decoded data of the Jpeg to a stream.
    /// </summary>
    /// <param name="destination">The stream to write to.</param>
    public void SaveDecoded(Stream destination)
    {
        this.GetRawDataOrg().WriteTo(destination);
    }


    /// <summary>
    /// Returns an Image representing the Jpeg.
    /// </summary>
    /// <returns>An Image.</returns>
    public Bitmap ToBitmap()
    {
        return this.GetBmp().Clone() as Bitmap;
    }

    /// <summary>
    /// Returns the encoded raw data.
    /// </summary>
    private MemoryStream GetRawData()
    {
        if (this._rawDataOriginal == null)
        {
            this.SetModified(new EncodeOptions());
        }
        return this._rawDataOriginal;
    }

    /// <summary>
    /// Returns the decoded raw data.
    /// </summary>
    private MemoryStream GetRawDataOrg()
    {
        if ((this._rawDataModified == null) || (this._rawDataModified.Length == 0))
        {
            this.SetModifiedMdr();
        }
        return this._rawDataModified;
    }


    /// <summary>
    /// Returns a Bitmap representing the Jpeg.
    /// </summary>
    /// <returns>An Bitmap object.</returns>
    private Bitmap GetBmp()
    {
        if (this._rawDataBmp == null)
        {
            Int64 position = this.GetRawData().Position;

            this._rawDataBmp = new Bitmap(this.GetRawData());

            this.GetRawData().Seek(position, SeekOrigin.Begin);
        }
        return this._rawDataBmp;
    }

    #endregion


    /// <summary>
    /// Adds a plane to the Jpeg.
    /// </summary>
    /// <param name="scans">The plane to add.</param>
    internal void AddPlane(ImagePlane scans)
    {
        if (scans == null)
        {
            throw new ArgumentNullException("scans");
        }
        this._scans.Add(scans);
    }

    /// <summary>
    /// Checks if the Stream contains a JPEG image.
    /// </summary>
    /// <param name="stream">The stream to check.</param>
    /// <returns>true if the stream starts with a JPEG signature.</returns>
    private bool IsJpegStream(Stream stream)
    {
        if (stream != null)
        {
            // JPEG has an SOI marker at the beginning.
            if (stream.Length > 2)
            {
                stream.Seek(0, SeekOrigin.Begin);

                Int32 soi = stream.ReadByte(); // 255
                Int32 soi2 = stream.ReadByte(); // 216
                stream.Position = 23;
                Int32 colorspace = stream.ReadByte();


                if (colorspace == 12)
                {
                    this.isProgressive = true;
                }
                else
                {
                    this.isProgressive = false;
                }


                // signature = unsigned 16 bit big endian '0xFFD8'
                return (soi == 255) && (soi2 == 216);
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Sets the Jpeg to an image and encodes it.
    /// </summary>
    /// <param name="image">
    /// A Bitmap representing the Jpeg.
    /// </param>
    private void LoadBitmap(Bitmap image)
    {
        this.SetImage(image);
        this.SetModified(new EncodeOptions());
    }

    /// <summary>
    /// Sets the Jpeg to an image.
    /// </summary>
    /// <param name="image">
    /// A Bitmap representing the Jpeg.
    /// </param>
    private void SetImage(Bitmap image)
    {
        if (image != null)
        {
            this._rawDataBmp = image;
            this._width = _rawDataBmp.Width;
            this._height = _rawDataBmp.Height;

            this.SetBitsAndComponents(image.PixelFormat);

            this.SetScans();
            return;
        }
        throw new ArgumentNullException("image");
    }

    /// <summary>
    /// Sets the Jpeg to an image.
    /// </summary>
    /// <param name="stream">
    /// A Stream representing the Jpeg.
    /// </param>
    private void SetImage(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        else
        {
            if (this.IsJpegStream(stream))
            {
                this._rawDataOriginal = StreamHelper.ToMemoryStream(stream);
            }
            else
            {
                this.LoadBitmap(new Bitmap(stream));
            }
        }
    }


    /// <summary>
    /// Encodes the planes of the Jpeg with the specified options.
    /// </summary>
    /// <param name="qvalue">The encoding options.</param>
    private void SetModified(EncodeOptions qvalue)
    {
        PlaneEncoder source = new PlaneEncoder(this._scans, this._colorspace);

        this.Encode(source, qvalue);
    }

    /// <summary>
    /// Encodes the source if the options differ from the last used ones.
    /// </summary>
    /// <param name="source">The data to be encoded.</param>
    /// <param name="qvalue">The encoding options.</param>
    private void Encode(IEncodeSource source, EncodeOptions qvalue)
    {
        if (!this.IsChanged(qvalue))
        {
            return;
        }

        this._rawDataOriginal = new MemoryStream();

        this._rawDataOriginalJCS = new EncodeOptions(qvalue);

        JpegCodec encoder = new JpegCodec();
        encoder.SetOptions(this._rawDataOriginalJCS);

        encoder.Encode(source, this._rawDataOriginal);
    }

    /// <summary>
    ///  Compares the options to the ones last used for encoding.
    /// </summary>
    /// <param name="qvalue">The options to be compared.</param>
    /// <returns>A boolean specified if ther is a diffrence.</returns>
    private bool IsChanged(EncodeOptions qvalue)
    {
        if (_rawDataOriginal == null || _rawDataOriginalJCS == null)
        {
            return true;
        }
        else
        {
            return !_rawDataOriginalJCS.Equals(qvalue);
        }
    }

    /// <summary>
    /// Decodes the Jpeg into raw data.
    /// </summary>
    private void SetModifiedMdr()
    {
        this._rawDataModified = new MemoryStream();

        DecodedDataSink modification =
            new DecodedDataSink(this._rawDataModified);
        modification.IsProgressive = this.isProgressive;

        JpegCodec decoder = new JpegCodec();

        decoder.Decode(GetRawData(), modification);
    }

    /// <summary>
    /// Sets the Jpeg components.
    /// </summary>
    /// <param name="pixelFormat">The PixelFormat of the Bitmap.</param>
    private void SetBitsAndComponents(PixelFormat pixelFormat)
    {
        if (pixelFormat == PixelFormat.Format16bppGrayScale)
        {
            this._bits = 16;
            this._components = 1;
            this._colorspace = Colorspace.Grayscale;
        }
        else
        {
            byte formatIndex = (byte)((int)pixelFormat & 0xFF);
            byte formatSize = (byte)((int)pixelFormat & 0xFF00);

            if (formatSize == 32 && formatIndex == 15)
            {
                this._bits = 8;
                this._components = 4;
                this._colorspace = Colorspace.CMYK;
                return;
            }

            this._bits = 8;
            this._components = 3;
            this._colorspace = Colorspace.RGB;

            switch (formatSize)
            {
                case (16):
                    this._bits = 6;
                    break;
                case (24):
                case (32):
                    this._bits = 8;
                    break;
                case (48):
                case (64):
                    this._bits = 16;
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the Jpeg to planes.
    /// </summary>
    private void SetScans()
    {
        for (int y = 0; y < this.Height; y++)
        {
            short[] scan = new short[this.Width * 3];

            for (int x = 0; x < this.Width; x++)
            {
                Color pixel = _rawDataBmp.GetPixel(x, y);
                scan[x * 3] = pixel.R;
                scan[x * 3 + 1] = pixel.G;
                scan[x * 3 + 2] = pixel.B;
            }
            _scans.Add(new ImagePlane(scan, this._bits, this._components));
        }
    }
}
