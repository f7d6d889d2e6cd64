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
internal class PictureEscherData : IBlipData
{
    #region fields
    private readonly MemoryStream _stream;
    private int _offsetInMemoryStream;
    private Image _image;
    private EscherContainer _container;
    private string _name;
    private byte[] _inlineData;
    private int _actualSize;
    private BlipRecord _blip;
    private BlipImageData _imageData;
    private string _imagePath = string.Empty;
    private FieldData _header = new FieldData();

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
        get { return _header.BlipType; }
        set { _header.BlipType = value; }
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
        get { return _header.Tag; }
        set { _header.Tag = value; }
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
        get { return _header.BlipRecordSize; }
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
        get { return _header.ReferenceCount; }
    }

    int IBlipData.ReferenceCount
    {
        get { return this.ReferenceCount; }
    }

    /// <summary>
    /// Gets the drawing container.
    /// </summary>
    /// <value>The drawing container.</value>
    internal EscherContainer Container
    {
        get { return _container; }
    }

    /// <summary>
    /// Gets the image data of the blip.
    /// </summary>
    /// <value>The image data.</value>
    internal BlipImageData ImageData
    {
        get { return _imageData; }
    }

    /// <summary>
    /// Gets the picture header.
    /// </summary>
    /// <value>The picture header.</value>
    internal FieldData Header
    {
        get { return _header; }
    }

    /// <summary>
    /// Gets the blip.
    /// </summary>
    /// <value>The blip.</value>
    internal BlipRecord Blip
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
            this._stream.Position = (long)offset;

            BinaryReader br = new BinaryReader((Stream)stream);

            //read the picture header
            _header.Read(br);

            this._actualSize = (int)_stream.Position;

            _container = EscherContainer.ReadContainer(_header.DataLength - _header.HeaderLength, this._stream, doc);
            CreateName();
            BlipStoreEntry entry = EscherContainer.FindBlipStoreEntry((EscherContainerRecord)_container);
            _blip = entry.Blip;
            if (_blip != null)
            {
                _imageData = new BlipImageData(_blip);
            }
        }
        catch
        {
            if (this._container == null)
            {
                int blipStoreEntryLength = _header.DataLength - _header.HeaderLength;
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
        byte[] data = this._container.GetOptByteValue(897);
        if (data != null)
        {
            //unicode encoding
            string imagePath = Encoding.Unicode.GetString(data);
            this._name = imagePath.Replace(ColumnCollection.b("", 18), string.Empty);
        }
    }

    #endregion
}
