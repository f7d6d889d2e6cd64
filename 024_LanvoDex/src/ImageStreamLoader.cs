#region Imports

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

#endregion

/// <summary>
/// Defines and provides functions to PDF specification image and performs image drawing using a GDI+ drawing surface.
/// </summary>
internal partial class ImageStreamLoader
{
    #region Variables

    ImageQualityMode _imageQualityMode;
    /// <summary>
    /// Render target that holds the image resources.
    /// </summary>
    IRenderTarget _reader = null;

    /// <summary>
    /// Event handler for callback
    /// </summary>
    private static ImageRenderEventHandler imageEvent;

    /// <summary>
    /// Variable to hold resource name
    /// </summary>
    private string _name;

    /// <summary>
    /// Variable to hold image scale
    /// </summary>
    private float _scale = 0;

    /// <summary>
    /// Defines an object to PDF object.
    /// </summary>
    private PdfDictionary _imagedata = null;

    /// <summary>
    /// Variable to hold filter name
    /// </summary>
    private string _filter;

    /// <summary>
    /// Variable to hold filter list
    /// </summary>
    private string[] _filterList;
    /// <summary>
    /// Variable to hold image data
    /// </summary>
    private System.IO.Stream _data = null;
    /// <summary>
    /// Variable to hold image declared
    /// </summary>
    private bool _declared = false;
    /// <summary>
    /// Variable to hold image ratio
    /// </summary>
    private float _ratio = 0;

    /// <summary>
    /// Variable to hold imge color per component
    /// </summary>
    private byte[] _colorJustPerComponents;

    /// <summary>
    /// Variable to hold imge color per components
    /// </summary>
    private byte[] _components;

    /// <summary>
    /// Variable to hold image width
    /// </summary>
    private int _width;

    /// <summary>
    /// Variable to hold image height
    /// </summary>
    private int _height;

    /// <summary>
    /// variable to hold image stride
    /// </summary>
    private int _stride;

    /// <summary>
    /// Variable to hold bitmap as color mask
    /// </summary>
    private bool _bitmairAsColorMask = false;

    /// <summary>
    /// Variable to hold image mask
    /// </summary>
    private bool _isImageMask = false;

    /// <summary>
    /// Variable to hold apply decode array
    /// </summary>
    private bool _applyDecodeArray = false;

    /// <summary>
    /// Variable to hold pdf color space
    /// </summary>
    private PDFColorSpace _objectColorSpace;

    /// <summary>
    /// Variable to hold value of decode array
    /// </summary>
    private float[] _decodeArray = null;

    /// <summary>
    /// Variable to hold PDF function
    /// </summary>
    private PDFFunction _function = null;

    /// <summary>
    /// Variable to hold alter nate color space
    /// </summary>
    private PDFColorSpace _alternateColorSpace = null;

    private bool _interpolate = false;

    private bool _isSoftMask = false;

    internal bool Enabled = true;

    #endregion

    #region Properties

    internal ImageQualityMode Quality
    {
        get { return _imageQualityMode; }
        set { _imageQualityMode = value; }
    }

    internal bool Interpolate
    {
        get { return _interpolate; }
        set { _interpolate = value; }
    }

    internal static void AddImageRendering(ImageRenderEventHandler handler)
    {
        imageEvent += handler;
    }

    internal static void RemoveImageRendering(ImageRenderEventHandler handler)
    {
        imageEvent -= handler;
    }

    internal float Scale
    {
        get
        {
            if (_scale == 0)
            {
                _scale = CalculateScale();
            }
            return _scale;
        }
    }

    /// <summary>
    /// Resolves the resource name of the image.
    /// </summary>
    internal string ResolveName()
    {
        if (_name == null)
        {
            _name = GetResourceName(_imagedata, true);
        }

        if (string.IsNullOrEmpty(_name) || _name[0] != '/')
        {
            return _name;
        }

        if (_reader.GetResources() != null
            && _reader.GetResources().ContainsKey(PdfNamedAction.b("", 7))
            && _reader.GetResources().GetValue(PdfNamedAction.b("", 7)) is PdfDictionary)
        {
            PdfDictionary resources = _reader.GetResources().GetValue(PdfNamedAction.b("", 7)) as PdfDictionary;
            if (resources.ContainsKey(_name.TrimStart(new char[] { '/' })))
            {
                PdfDictionary dictionary = new PdfDictionary();
                dictionary.Items.Add(new PdfName(PdfNamedAction.b("", 7)), resources.GetValue(_name.TrimStart(new char[] { '/' })));
                _name = GetResourceName(dictionary, true);
            }
            return _name;
        }

        if (_reader.GetParentResources() == null || !_reader.GetParentResources().ContainsKey(PdfNamedAction.b("", 7)))
        {
            return _name;
        }

        PdfDictionary parentResources = null;
        object value = _reader.GetParentResources().GetValue(PdfNamedAction.b("", 7));
        if (value is PdfDictionary)
        {
            parentResources = value as PdfDictionary;
        }
        else if (value is PdfReference)
        {
            parentResources = (value as PdfReference).Target as PdfDictionary;
        }

        if (parentResources != null && parentResources.ContainsKey(_name.TrimStart(new char[] { '/' })))
        {
            PdfDictionary dictionary = new PdfDictionary();
            dictionary.Items.Add(new PdfName(PdfNamedAction.b("", 7)), parentResources.GetValue(_name.TrimStart(new char[] { '/' })));
            _name = GetResourceName(dictionary, true);
        }
        return _name;
    }

    internal int GetStride()
    {
        if (_stride == 0)
        {
            _stride = CalculateStride();
        }
        return _stride;
    }

    internal int GetWidth()
    {
        if (_imagedata == null)
        {
            return 1;
        }

        PdfDictionary dictionary = null;
        object value = _imagedata.GetValue(PdfNamedAction.b("", 4));
        if (value is PdfReference)
        {
            dictionary = (value as PdfReference).Target as PdfDictionary;
        }
        else if (value is PdfDictionary)
        {
            dictionary = value as PdfDictionary;
        }

        if (dictionary == null || !dictionary.ContainsKey(PdfNamedAction.b("", 4)))
        {
            return 1;
        }
        object number = dictionary.GetValue(PdfNamedAction.b("", 4));
        return (number as PdfNumber).IntValue;
    }

    internal int GetHeight()
    {
        if (_imagedata == null)
        {
            return 1;
        }

        PdfDictionary dictionary = null;
        object value = _imagedata.GetValue(PdfNamedAction.b("", 15));
        if (value is PdfReference)
        {
            dictionary = (value as PdfReference).Target as PdfDictionary;
        }
        else if (value is PdfDictionary)
        {
            dictionary = value as PdfDictionary;
        }

        if (dictionary == null || !dictionary.ContainsKey(PdfNamedAction.b("", 15)))
        {
            return 1;
        }
        object number = dictionary.GetValue(PdfNamedAction.b("", 15));
        return (number as PdfNumber).IntValue;
    }

    internal string FilterName
    {
        get
        {
            if (_filter == null)
            {
                _filter = ReadFilterName();
            }
            return _filter;
        }
    }

    internal void SetFilterName(string filterName)
    {
        _filter = filterName;
    }

    internal string[] Filters
    {
        get
        {
            if (_filterList == null)
            {
                _filterList = ReadFilters();
            }
            return _filterList;
        }
    }

    internal void SetFilters(string[] filters)
    {
        _filterList = filters;
    }

    public MemoryStream DataStream
    {
        get
        {
            if (_data == null)
            {
                _data = ((object)_imagedata as PdfStream).GetData();
            }
            return (MemoryStream)_data;
        }
    }

    public void SetDataStream(MemoryStream stream)
    {
        _data = stream;
    }

    internal float Ratio
    {
        get
        {
            if (_ratio == 0)
            {
                _ratio = CalculateRatio();
            }
            return _ratio;
        }
    }

    internal PdfObject GetResource()
    {
        return null;
    }

    /// <summary>
    /// Checks the image dictionary for soft mask entries.
    /// </summary>
    internal bool DetectSoftMask()
    {
        PdfDictionary dictionary = _imagedata;

        object value = dictionary.GetValue(PdfNamedAction.b("", 0));
        if (value != null)
        {
            if (value is PdfBoolean && (value as PdfBoolean).Value)
            {
                _declared = true;
            }
            if (value is PdfString && (value as PdfString).Value == PdfNamedAction.b("", 0))
            {
                _declared = true;
            }
        }

        value = dictionary.GetValue(PdfNamedAction.b("", 0));
        if (value != null)
        {
            if (value is PdfBoolean && (value as PdfBoolean).Value)
            {
                _declared = true;
            }
            if (value is PdfString && (value as PdfString).Value == PdfNamedAction.b("", 0))
            {
                _declared = true;
            }
        }

        return _declared;
    }

    internal bool IsSoftMask
    {
        get { return _isSoftMask; }
    }

    internal void SetSoftMask(bool isSoftMask)
    {
        _isSoftMask = isSoftMask;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Creates the loader
    /// </summary>
    public ImageStreamLoader() { }

    /// <summary>
    /// Creates the loader
    /// </summary>
    public ImageStreamLoader(IRenderTarget reader, PdfObject data)
    {
        this._imagedata = data as PdfDictionary;
        this._reader = reader;
    }
    #endregion

    #region Override Methods

    /// <summary>
    /// Returns a new Image class that represents the PDF image.
    /// </summary>
    /// <returns>A new Image class that represents the PDF image.</returns>
    public Image GetImage()
    {
        return Render(false);
    }

    /// <summary>
    /// Returns a new Image class that represents the PDF image.
    /// </summary>
    /// <returns>A new Image class that represents the PDF image.</returns>
    public Image Render(bool isThumb)
    {
        Image image = null;
        Stream stream = null;

        try
        {
            _interpolate = false;

            ImageRenderEventArgs imageargs = new ImageRenderEventArgs(this);
            if (imageEvent != null)
            {
                imageEvent(null, imageargs);
                image = Image.FromStream(imageargs.ImageStream);
            }
            else
            {
                stream = GetStream();
                stream.Position = 0;

                image = ConvertStreamToImage(stream);
                if (image != null)
                {
                    stream.Close();
                }

                if (image == null && FilterName.Length > 0 && Filters[Filters.Length - 1] == PdfNamedAction.b("", 2))
                {
                    image = Image.FromStream(stream);
                    if (GetResource() != null && GetResource() is PdfStream)
                    {
                        ImageStreamLoader resourceLoader = new ImageStreamLoader(_reader, GetResource());
                        Image resourceImage = resourceLoader.GetImage();
                        if (resourceImage.Width > image.Width && resourceImage.Height > image.Height)
                        {
                            image = resourceImage;
                        }
                    }
                }

                if (image == null)
                {
                    image = DecodeImage(stream, isThumb);
                }

                if (image != null)
                {
                    bool isResized = false;
                    double pixelSize = GetPixelScale(image.PixelFormat);
                    if (image.Width * image.Height * pixelSize > 1024 * 1024 * 50)//50 Mb
                    {
                        isResized = true;
                    }
                    if (isResized)
                    {
                        GC.Collect();
                    }
                }
            }
        }
        catch (Exception)
        {
            image = null;
        }

        return image;
    }
    #endregion

    private void SaveAndOpen(Image image)
    {
        string extension = ".jpg";
        try
        {
            image.Save(extension);
            System.Diagnostics.Process.Start(extension);
        }
        catch (Exception)
        {
        }
    }
}
