internal partial class ShapeImage : IKeyedValues, WelriTec.Fields.Shape.IImageData
{
    internal const double Zero = 0.0;
    internal const double One = 1.0;
    internal const double NegativeHalf = -0.5;
    internal const double Half = 0.5;
    private readonly DataStore store;
    private BorderSet formatter;
    private static readonly System.Collections.SortedList borderKeys;
    private readonly DocumentImageStore imageStore;

    /// <summary>
    /// Both fields are wired to the same DataStore. The keyed property accessors use it directly.
    /// The image store reaches it through a ClipboardAdapter, so image state and the numbered
    /// properties share one backing store.
    /// </summary>
    internal ShapeImage(DataStore A_0, WelriTec.Document A_1)
    {
        this.store = A_0;
        this.imageStore = new DocumentImageStore(A_1, new ClipboardAdapter(A_0));
    }

    /// <summary>
    /// Every image operation in this group forwards to imageStore and adds no logic of its own. The
    /// Stream and path overloads of SetImage, and Save to a path, are reachable only through the
    /// IImageData interface.
    /// </summary>
    public void SetImage(System.Drawing.Image A_0)
    {
        this.imageStore.WriteImage(A_0);
    }
    void WelriTec.Fields.Shape.IImageData.SetImage(System.IO.Stream A_0)
    {
        this.imageStore.WriteStream(A_0);
    }
    void WelriTec.Fields.Shape.IImageData.SetImage(string A_0)
    {
        this.imageStore.SetFromPath(A_0);
    }
    public System.Drawing.Image ToImage()
    {
        return this.imageStore.GetImage();
    }
    public System.IO.Stream ToStream()
    {
        return this.imageStore.GetStream();
    }
    public byte[] ToByteArray()
    {
        return this.imageStore.GetBytes();
    }
    public void Save(System.IO.Stream A_0)
    {
        this.imageStore.CopyDataTo(A_0);
    }
    void WelriTec.Fields.Shape.IImageData.Save(string A_0)
    {
        this.imageStore.SaveToFile(A_0);
    }
    /// <summary>
    /// ImageBytes uses GetData and SetData, while ToByteArray uses GetBytes and StoreImageBytes
    /// uses StoreBytes, so these are separate store entry points.
    /// </summary>
    byte[] WelriTec.Fields.Shape.IImageData.ImageBytes
    {
        get
        {
            return this.imageStore.GetData();
        }
        set
        {
            this.imageStore.SetData(value);
        }
    }
    bool WelriTec.Fields.Shape.IImageData.HasImage
    {
        get
        {
            return this.imageStore.HasImageData();
        }
    }
    WelriTec.Fields.Shape.ImageSize WelriTec.Fields.Shape.IImageData.ImageSize
    {
        get
        {
            return this.imageStore.GetImageSize();
        }
    }
    WelriTec.Documents.ImageType WelriTec.Fields.Shape.IImageData.ImageType
    {
        get
        {
            return this.imageStore.GetImageType();
        }
    }
    internal LanvoDex.General.Paper.Base.FileFormat GetFileFormat()
    {
        return this.imageStore.GetFileFormat();
    }
    internal void StoreImageBytes(byte[] A_0)
    {
        this.imageStore.StoreBytes(A_0);
    }
    /// <summary>
    /// IsLink and IsLinkOnly ask the image store different questions: HasSourceName versus
    /// IsExternalLink.
    /// </summary>
    bool WelriTec.Fields.Shape.IImageData.IsLink
    {
        get
        {
            return this.imageStore.HasSourceName();
        }
    }
    bool WelriTec.Fields.Shape.IImageData.IsLinkOnly
    {
        get
        {
            return this.imageStore.IsExternalLink();
        }
    }
    string WelriTec.Fields.Shape.IImageData.SourceFullName
    {
        get
        {
            return this.imageStore.GetFileName();
        }
        set
        {
            this.imageStore.SetFileName(value);
        }
    }
    public string GetLinkSource()
    {
        // Key 4103 holds the link source. The cast throws if that key holds a non-string value.
        return (string)this.GetValue(4103);
    }
    public void SetLinkSource(string A_0)
    {
        TextHelper.__n5feceb66ffc86f38d952786c((object)A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        this.SetValue(4103, A_0);
    }
    /// <summary>
    /// Crop edges use keys 256 to 259 for left, top, right and bottom. Setters pass through
    /// SetDouble, so each edge is limited to the range -1 to 1.
    /// </summary>
    public double GetCropLeft()
    {
        return this.GetDouble(256);
    }
    public void SetCropLeft(double A_0)
    {
        this.SetDouble(256, A_0);
    }
    public double GetCropTop()
    {
        return this.GetDouble(257);
    }
    public void SetCropTop(double A_0)
    {
        this.SetDouble(257, A_0);
    }
    public double GetCropRight()
    {
        return this.GetDouble(258);
    }
    public void SetCropRight(double A_0)
    {
        this.SetDouble(258, A_0);
    }
    public double GetCropBottom()
    {
        return this.GetDouble(259);
    }
    public void SetCropBottom(double A_0)
    {
        this.SetDouble(259, A_0);
    }
    internal CropRectangle GetCropRectangle()
    {
        // The arguments go in right, bottom, left, top order, not in the order the getters are
        // declared. Keep this order aligned with the CropRectangle constructor.
        return new CropRectangle(this.GetCropRight(), this.GetCropBottom(), this.GetCropLeft(), this.GetCropTop());
    }
    private double GetDouble(int A_0)
    {
        // The unboxing cast requires an int in the store. A null or differently typed value throws
        // before SizeCalculator.frc runs.
        return SizeCalculator.frc((int)this.GetValue(A_0));
    }
    private void SetDouble(int A_0, double A_1)
    {
        // Only values from -1 to 1 inclusive are accepted. For example, -1 is stored, while 1.5
        // throws before anything is written.
        if (A_1 < -1)
            throw new System.ArgumentOutOfRangeException();
        if (A_1 > 1)
            throw new System.ArgumentOutOfRangeException();
        this.SetValue(A_0, SizeCalculator.frg(A_1));
    }
    internal BorderSet GetFormatter()
    {
        // The formatter is created on first request and then reused, so one BorderSet per instance
        // wraps this object's keyed values.
        if (this.formatter == null)
            this.formatter = new BorderSet(this);
        return this.formatter;
    }
    public System.Drawing.Color LineColor()
    {
        return this.RawLineColor();
    }
    public void SetLineColor(System.Drawing.Color A_0)
    {
        this.SetRawLineColor(A_0);
    }
    internal System.Drawing.Color RawLineColor()
    {
        return (System.Drawing.Color)this.GetValue(263);
    }
    internal void SetRawLineColor(System.Drawing.Color A_0)
    {
        this.SetValue(263, A_0);
    }
    public double Brightness()
    {
        // The stored value must lie between -0.5 and 0.5, and AddHalf shifts it into 0 to 1. For
        // example, a stored 0 reads back as 0.5.
        return AddHalf(SizeCalculator.frc((int)this.GetValue(265)));
    }
    public void SetBrightness(double A_0)
    {
        if (A_0 > 1)
            throw new System.ArgumentOutOfRangeException();
        if (A_0 < 0)
            throw new System.ArgumentOutOfRangeException();
        // A user value from 0 to 1 is shifted down by 0.5 before storing, so 0.75 is stored as
        // 0.25.
        this.SetValue(265, SizeCalculator.frg(SubtractHalf(A_0)));
    }
    public double Contrast()
    {
        // ToRatio turns the stored factor into 0 to 1. A stored 1 gives 0.5, and a stored 2 gives
        // (2 - 0.5) / 2 = 0.75.
        return ToRatio(SizeCalculator.frc((int)this.GetValue(264)));
    }
    public void SetContrast(double A_0)
    {
        if (A_0 > 1)
            throw new System.ArgumentOutOfRangeException();
        if (A_0 < 0)
            throw new System.ArgumentOutOfRangeException();
        // FromRatio is the inverse of ToRatio. 0.25 stores 0.5, 0.75 stores 0.5 / 0.25 = 2, and
        // exactly 1 stores double.MaxValue.
        this.SetValue(264, SizeCalculator.frg(FromRatio(A_0)));
    }
    public bool IsLocked()
    {
        // Key 318 holds the locked flag and key 317 the hidden flag. Reading either one unboxes to
        // bool, so an absent or non-bool value throws.
        return (bool)this.GetValue(318);
    }
    public void SetIsLocked(bool A_0)
    {
        this.SetValue(318, A_0);
    }
    public bool IsHidden()
    {
        return (bool)this.GetValue(317);
    }
    public void SetIsHidden(bool A_0)
    {
        this.SetValue(317, A_0);
    }
    internal static double AddHalf(double A_0)
    {
        if (A_0 > 0.5)
            throw new System.ArgumentOutOfRangeException();
        if (A_0 < -0.5)
            throw new System.ArgumentOutOfRangeException();
        return A_0 + 0.5;
    }
    internal static double SubtractHalf(double A_0)
    {
        if (A_0 > 1)
            throw new System.ArgumentOutOfRangeException();
        if (A_0 < 0)
            throw new System.ArgumentOutOfRangeException();
        return A_0 - 0.5;
    }
    internal static double ToRatio(double A_0)
    {
        // The mapping is piecewise and continuous at 1, where both branches give 0.5. Factors up
        // to 1 are halved, and larger factors approach but never reach 1.
        if (A_0 < 0)
            throw new System.ArgumentOutOfRangeException();
        if (A_0 <= 1)
            return A_0 / 2.0;
        return (A_0 - 0.5) / A_0;
    }
    internal static double FromRatio(double A_0)
    {
        if (A_0 > 1)
            throw new System.ArgumentOutOfRangeException();
        if (A_0 < 0)
            throw new System.ArgumentOutOfRangeException();
        // Because values above 1 were already rejected, this branch catches exactly 1. The upper
        // formula would divide by zero there, so the largest double stands in for it.
        if (A_0 >= 1)
            return double.MaxValue;
        if (A_0 > 0.5)
            return 0.5 / (1.0 - A_0);
        return A_0 * 2.0;
    }
    internal bool HasLineColor()
    {
        // This tests key 263, the key RawLineColor reads, against null rather than casting it to
        // Color.
        return this.store.__n5feceb66ffc86f38d952786c(263) != null;
    }
    internal bool HasImageBytes()
    {
        // The byte source is called twice. A null result and an empty array both count as no image
        // bytes.
        if (this.__n5f9c4ab08cac7457e9111a30() != null)
            return this.__n5f9c4ab08cac7457e9111a30().Length > 0;
        return false;
    }
    private object GetValue(int A_0)
    {
        return this.store.__nd4735e3a265e16eee03f5971(A_0);
    }
    private void SetValue(int A_0, object A_1)
    {
        this.store.__n5feceb66ffc86f38d952786c(A_0, A_1);
    }
    object IKeyedValues.__n5feceb66ffc86f38d952786c(int A_0)
    {
        // The getter forwards straight to the store, while the interface setter goes through
        // SetValue. Both end at the same store.
        return this.store.__n5feceb66ffc86f38d952786c(A_0);
    }
    object IKeyedValues.GetKey(int A_0)
    {
        return this.store.__n6b86b273ff34fce19d6b804e(A_0);
    }
    void IKeyedValues.__n5feceb66ffc86f38d952786c(int A_0, object A_1)
    {
        this.SetValue(A_0, A_1);
    }
    System.Collections.SortedList IKeyedValues.__n5feceb66ffc86f38d952786c()
    {
        // Every instance returns the same static border-key list.
        return ShapeImage.borderKeys;
    }
    internal byte[] LoadImageData()
    {
        return this.imageStore.LoadData();
    }
    static ShapeImage()
    {
        // The list maps each border side to its property key, 4106 to 4109. SortedList.Add throws
        // on a duplicate key, so each side can be registered only once.
        ShapeImage.borderKeys = new System.Collections.SortedList();
        ShapeImage.borderKeys.Add(WelriTec.Fields.Shape.BorderType.Top, 4106);
        ShapeImage.borderKeys.Add(WelriTec.Fields.Shape.BorderType.Left, 4107);
        ShapeImage.borderKeys.Add(WelriTec.Fields.Shape.BorderType.Bottom, 4108);
        ShapeImage.borderKeys.Add(WelriTec.Fields.Shape.BorderType.Right, 4109);
    }
}
