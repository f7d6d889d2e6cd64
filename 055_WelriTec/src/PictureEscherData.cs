using System;
using System.Drawing;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Collections;


/// <summary>
/// The escher part.
/// </summary>
[CLSCompliant(false)]
internal partial class PictureEscherData : IBlipData
{
    #region fields
    private readonly MemoryStream _stream;
    private int _offsetInMemoryStream;
    private Image _image;
    private ShapeRecordBuilder _container;
    private string _name;
    private byte[] _inlineData;
    private int _actualSize;
    private BlipData _blip;
    private ImageData _imageData;
    private string _imagePath = string.Empty;
    private PictureDescriptor _header = new PictureDescriptor();

    #endregion

    #region attrs

    /// <summary>
    /// Gets the image path.
    /// </summary>
    /// <value>The image path.</value>
    internal string ImagePath
    {
        get { return _imagePath; }
    }

    /// <summary>
    /// Gets or sets the blip type.
    /// </summary>
    /// <value>The blip type.</value>
    public short BlipType
    {
        get { return (short)BlipEntry().MajorVersion; }
        set { BlipEntry().MajorVersion = value; }
    }

    short IBlipData.BlipType
    {
        get { return this.BlipType; }
    }

    /// <summary>
    /// Gets or sets the tag.
    /// </summary>
    /// <value>The tag.</value>
    public short Tag
    {
        get { return (short)BlipEntry().Format; }
        set { BlipEntry().Format = value; }
    }

    short IBlipData.Tag
    {
        get { return this.Tag; }
    }

    /// <summary>
    /// Gets the image.
    /// </summary>
    /// <value>The image.</value>
    public Image Image
    {
        get { return _image; }
    }

    Image IBlipData.Image
    {
        get { return this.Image; }
    }

    /// <summary>
    /// Gets the blip record size.
    /// </summary>
    /// <value>The blip record size.</value>
    public int BlipRecordSize
    {
        get { return BlipEntry().DataSize; }
    }

    int IBlipData.BlipRecordSize
    {
        get { return this.BlipRecordSize; }
    }

    /// <summary>
    /// Gets the reference count.
    /// </summary>
    /// <value>The reference count.</value>
    public int ReferenceCount
    {
        get { return BlipEntry().DataOffset; }
    }

    int IBlipData.ReferenceCount
    {
        get { return this.ReferenceCount; }
    }

    /// <summary>
    /// Gets the drawing container.
    /// </summary>
    /// <value>The drawing container.</value>
    internal ShapeRecordBuilder Container
    {
        get { return _container; }
    }

    /// <summary>
    /// Gets the image data of the blip.
    /// </summary>
    /// <value>The image data.</value>
    internal ImageData ImageData
    {
        get { return _imageData; }
    }

    /// <summary>
    /// Gets the picture header.
    /// </summary>
    /// <value>The picture header.</value>
    internal PictureDescriptor Header
    {
        get { return _header; }
    }

    /// <summary>
    /// Gets the blip.
    /// </summary>
    /// <value>The blip.</value>
    internal BlipData Blip
    {
        get { return _blip; }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    internal string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    /// <summary>
    /// Gets the raw data kept when the container could not be read.
    /// </summary>
    /// <value>The inline data.</value>
    internal byte[] InlineData
    {
        get { return _inlineData; }
    }
    #endregion

    #region ctor
    internal PictureEscherData(MemoryStream stream, int offset, Document doc)
    {
        try
        {
            if (offset > stream.Length)
            {
                return;
            }
            this._stream = stream;
            this._offsetInMemoryStream = offset;

            // Set the EscherStream to it's initial state.
            this._stream.Position = offset;

            BinaryReader br = new BinaryReader(stream);

            //read the picture header
            _header = new PictureDescriptor(br);

            this._actualSize = (int)_stream.Position;

            _container = ShapeRecordBuilder.Load(_header.TotalSize - _header.HeaderSize, this._stream, doc);
            CreateName();
            PictureBlipEntry entry = _container.GetPicture();
            _blip = entry.Blip();
            if (_blip != null)
            {
                _imageData = _blip.GetImageData();
            }
        }
        catch
        {
            if (this._container == null)
            {
                int blipStoreEntryLength = _header.TotalSize - _header.HeaderSize;
                if (blipStoreEntryLength > 0 && blipStoreEntryLength < (_stream.Length - this._actualSize))
                {
                    _stream.Position = 0;
                    byte[] remainedData = new byte[_stream.Length];
                    _stream.Read(remainedData, 0, remainedData.Length);
                    this._inlineData = new byte[blipStoreEntryLength];
                    for (int i = 0; i < blipStoreEntryLength; i++)
                    {
                        this._inlineData[i] = remainedData[this._actualSize + i];
                    }
                }
            }
        }
    }

    #endregion

    #region methods

    /// <summary>
    /// Creates the name.
    /// </summary>
    private void CreateName()
    {
        byte[] data = this._container.GetComplexProperty(897);
        if (data != null)
        {
            //unicode encoding
            string imagePath = Encoding.Unicode.GetString(data);
            this._name = imagePath.Replace(ColumnCollection.b("", 18), string.Empty);
        }
    }

    #endregion
}
