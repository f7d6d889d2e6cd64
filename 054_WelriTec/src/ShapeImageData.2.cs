/*
 * Stores a shape's image settings in a shared property bag and forwards all image content work
 * (setting, reading, saving, size, type, link state) to an ImageHelper. Description, crop edges,
 * color, brightness, contrast and the aspect and layout flags are read and written as keyed bag
 * values. Crop, brightness and contrast values pass through UnitConverter2 (frq when read, fru
 * when written); brightness and contrast also pass through a centering or a ratio mapping. Through
 * IValueTable, the class serves as the value source for a lazily built BorderCollection and
 * exposes a static map from border side to bag key.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using WelriTec.Fields.Shape;

internal partial class ShapeImageData : IValueTable, WelriTec.Fields.Shape.IImageData
{
    /// <summary>
    /// The helper reads through a PropertyReader built on the same bag that the GetValue and
    /// SetValue calls in this class use.
    /// </summary>
    internal ShapeImageData(PropertyBag2 properties, WelriTec.Document document)
    {
        propertyBag = properties;
        imageHelper = new ImageHelper(document, new PropertyReader(properties));
    }

    public void SetImage(Image image)
    {
        imageHelper.tka(image);
    }

    void WelriTec.Fields.Shape.IImageData.SetImage(Stream stream)
    {
        imageHelper.tka(stream);
    }

    void WelriTec.Fields.Shape.IImageData.SetImage(string fileName)
    {
        imageHelper.tkb(fileName);
    }

    public Image ToImage()
    {
        return imageHelper.tkc();
    }

    public Stream ToStream()
    {
        return imageHelper.tkb();
    }

    public byte[] ToByteArray()
    {
        return imageHelper.tkd();
    }

    public void Save(Stream stream)
    {
        imageHelper.tke(stream);
    }

    void WelriTec.Fields.Shape.IImageData.Save(string fileName)
    {
        imageHelper.tkf(fileName);
    }

    byte[] WelriTec.Fields.Shape.IImageData.ImageBytes
    {
        get
        {
            return imageHelper.tkj();
        }
        set
        {
            imageHelper.tkb(value);
        }
    }

    bool WelriTec.Fields.Shape.IImageData.HasImage
    {
        get
        {
            return imageHelper.tkk();
        }
    }

    WelriTec.Fields.Shape.ImageSize WelriTec.Fields.Shape.IImageData.ImageSize
    {
        get
        {
            return imageHelper.tki();
        }
    }

    WelriTec.Documents.ImageType WelriTec.Fields.Shape.IImageData.ImageType
    {
        get
        {
            return imageHelper.tkf();
        }
    }

    internal LanvoDex.General.Paper.Base.FileFormat GetFileFormat()
    {
        return imageHelper.tke();
    }

    internal void LoadImageBytes(byte[] bytes)
    {
        imageHelper.tkg(bytes);
    }

    bool WelriTec.Fields.Shape.IImageData.IsLink
    {
        get
        {
            return imageHelper.tkl();
        }
    }

    bool WelriTec.Fields.Shape.IImageData.IsLinkOnly
    {
        get
        {
            return imageHelper.tkm();
        }
    }

    string WelriTec.Fields.Shape.IImageData.SourceFullName
    {
        get
        {
            return imageHelper.tkg();
        }
        set
        {
            imageHelper.tki(value);
        }
    }

    public string GetDescription()
    {
        return (string)GetValue(4103);
    }

    public void SetDescription(string value)
    {
        int stringId = 10;
        StringUtil.__n5feceb66ffc86f38d952786c((object)value, Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        SetValue(4103, value);
    }

    /// <summary>
    /// Keys 256 to 259 hold left, top, width and height; each getter and setter goes through
    /// GetRatio or SetRatio.
    /// </summary>
    public double GetLeft()
    {
        return GetRatio(256);
    }

    public void SetLeft(double value)
    {
        SetRatio(256, value);
    }

    public double GetTop()
    {
        return GetRatio(257);
    }

    public void SetTop(double value)
    {
        SetRatio(257, value);
    }

    public double GetWidth()
    {
        return GetRatio(258);
    }

    public void SetWidth(double value)
    {
        SetRatio(258, value);
    }

    public double GetHeight()
    {
        return GetRatio(259);
    }

    public void SetHeight(double value)
    {
        SetRatio(259, value);
    }

    /// <summary>
    /// The ImageCrop arguments are passed in the order width, height, left, top.
    /// </summary>
    internal ImageCrop GetCrop()
    {
        return new ImageCrop(GetWidth(), GetHeight(), GetLeft(), GetTop());
    }

    /// <summary>
    /// Unboxes the stored value as int, so the bag must hold a boxed int under the key; frq then
    /// turns it into the double returned.
    /// </summary>
    private double GetRatio(int key)
    {
        return UnitConverter2.frq((int)GetValue(key));
    }

    private void SetRatio(int key, double value)
    {
        int stringId = 17;
        // Only values from -1 to 1 inclusive are accepted; out-of-range input throws before
        // anything is written, so the bag keeps its old value.
        if (value > 1 || value < -1)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        SetValue(key, UnitConverter2.fru(value));
    }

    internal BorderCollection GetCachedLink()
    {
        // Built on first request with this instance as its value table, then the same collection
        // is returned on later calls.
        if (borders == null)
        {
            borders = new BorderCollection(this);
        }
        return borders;
    }

    public Color GetColor()
    {
        return ReadColor();
    }

    public void SetColor(Color value)
    {
        WriteColor(value);
    }

    /// <summary>
    /// Color lives under key 263, and the cast expects a boxed Color there.
    /// </summary>
    internal Color ReadColor()
    {
        return (Color)GetValue(263);
    }

    internal void WriteColor(Color value)
    {
        SetValue(263, value);
    }

    /// <summary>
    /// The stored value, after frq, must lie in -0.5 to 0.5 and is shifted up by 0.5; for example,
    /// a stored 0.2 reads as brightness 0.7.
    /// </summary>
    public double GetBrightness()
    {
        return FromCenteredValue(UnitConverter2.frq((int)GetValue(265)));
    }

    public void SetBrightness(double value)
    {
        int stringId = 0;
        if (value > 1 || value < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        // Writing reverses the read: brightness 0.7 becomes 0.2 through ToCenteredValue, then fru
        // converts it for storage.
        SetValue(265, UnitConverter2.fru(ToCenteredValue(value)));
    }

    /// <summary>
    /// Contrast is kept in an unbounded ratio form: ToRatio maps it back to 0 to 1 on read, and
    /// FromRatio maps a 0 to 1 input out to that form on write.
    /// </summary>
    public double GetContrast()
    {
        return ToRatio(UnitConverter2.frq((int)GetValue(264)));
    }

    public void SetContrast(double value)
    {
        int stringId = 1;
        if (value > 1 || value < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        SetValue(264, UnitConverter2.fru(FromRatio(value)));
    }

    /// <summary>
    /// Lock-aspect is key 318 and use-layout is key 317; both are unboxed as bool.
    /// </summary>
    public bool GetLockAspect()
    {
        return (bool)GetValue(318);
    }

    public void SetLockAspect(bool value)
    {
        SetValue(318, value);
    }

    public bool GetUseLayout()
    {
        return (bool)GetValue(317);
    }

    public void SetUseLayout(bool value)
    {
        SetValue(317, value);
    }

    internal static double FromCenteredValue(double value)
    {
        int stringId = 17;
        // Accepts -0.5 to 0.5 inclusive and maps it onto 0 to 1.
        if (value > 0.5 || value < -0.5)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        return value + 0.5;
    }

    internal static double ToCenteredValue(double value)
    {
        int stringId = 11;
        if (value > 1 || value < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        return value - 0.5;
    }

    /// <summary>
    /// For stored values up to 1, the result is half the value, giving 0 to 0.5; above 1, (value -
    /// 0.5) / value climbs toward 1 without reaching it. For example, 2 gives 1.5 / 2 = 0.75.
    /// Negative values throw.
    /// </summary>
    internal static double ToRatio(double value)
    {
        int stringId = 3;
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        if (value <= 1)
        {
            return value / 2;
        }
        return (value - 0.5) / value;
    }

    internal static double FromRatio(double value)
    {
        int stringId = 12;
        if (value < 0 || value > 1)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", stringId));
        }
        // This inverts ToRatio. For example, 0.25 doubles to 0.5, and 0.75 gives 0.5 / 0.25 = 2.
        // An input of exactly 1 returns double.MaxValue instead of dividing by zero.
        if (value <= 0.5)
        {
            return value * 2;
        }
        else if (value < 1)
        {
            return 0.5 / (1 - value);
        }
        return double.MaxValue;
    }

    /// <summary>
    /// Uses the bag's one-argument lookup (the same one IValueTable forwards to) rather than
    /// GetValue, and reports whether it yields non-null for the color key.
    /// </summary>
    internal bool HasColor()
    {
        return propertyBag.__n5feceb66ffc86f38d952786c(263) != null;
    }

    /// <summary>
    /// A null or zero-length source name gives false.
    /// </summary>
    internal bool HasSourceName()
    {
        if (__n5f9c4ab08cac7457e9111a30() != null)
        {
            return __n5f9c4ab08cac7457e9111a30().Length > 0;
        }
        return false;
    }

    private object GetValue(int key)
    {
        return propertyBag.__nd4735e3a265e16eee03f5971(key);
    }

    private void SetValue(int key, object value)
    {
        propertyBag.__n5feceb66ffc86f38d952786c(key, value);
    }

    /// <summary>
    /// The IValueTable members forward key lookups to the bag, route writes through SetValue, and
    /// return the shared static border map.
    /// </summary>
    object IValueTable.__n5feceb66ffc86f38d952786c(int key)
    {
        return propertyBag.__n5feceb66ffc86f38d952786c(key);
    }

    object IValueTable.GetEntry(int key)
    {
        return propertyBag.__n6b86b273ff34fce19d6b804e(key);
    }

    void IValueTable.__n5feceb66ffc86f38d952786c(int key, object value)
    {
        SetValue(key, value);
    }

    SortedList IValueTable.__n5feceb66ffc86f38d952786c()
    {
        return borderKeys;
    }

    /// <summary>
    /// Maps each BorderType side to its bag key, 4106 to 4109. SortedList keeps the entries ordered
    /// by BorderType, and every instance gets this same list.
    /// </summary>
    static ShapeImageData()
    {
        borderKeys = new SortedList();
        borderKeys.Add(BorderType.Top, 4106);
        borderKeys.Add(BorderType.Left, 4107);
        borderKeys.Add(BorderType.Bottom, 4108);
        borderKeys.Add(BorderType.Right, 4109);
    }

    internal byte[] GetImageData()
    {
        return imageHelper.tkh();
    }

    private readonly PropertyBag2 propertyBag;

    private BorderCollection borders;

    /// <summary>
    /// These constants equal the range limits that the checks above write out as literals.
    /// </summary>
    internal const double ZeroValue = 0.0;

    internal const double OneValue = 1.0;

    internal const double NegativeHalf = -0.5;

    internal const double Half = 0.5;

    private static readonly SortedList borderKeys;

    private readonly ImageHelper imageHelper;
}
