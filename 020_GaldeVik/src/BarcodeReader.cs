/*
 * Wraps a bitmap, image file, stream or grayscale region in a reader that scans it for barcodes
 * and lets the caller step through what was found. Each constructor builds a ReaderCore, gives it
 * a scanner image and a symbology, and the public properties forward tuning values to that core,
 * which keeps them for the scan. MoveNext runs the scan when the core is in the Idle state and
 * then moves an index through the detected list. The Current methods read the code at that index.
 * DetectedCode turns each raw scan item into a fixed record, and ReaderState records where the
 * stepping stands.
 */
using GaldeVik.WebUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// A component whose settings and result calls all forward to the nested ReaderCore in core. Every
/// constructor creates that core, and Dispose releases it.
/// </summary>
[ComVisible(false)]
[ToolboxItem(true)]
internal class BarcodeReader : Component
{
    /// <summary>
    /// Holds the image, the settings and the results. It is assigned in every constructor and set
    /// to null by Dispose.
    /// </summary>
    private ReaderCore core;

    /// <summary>
    /// Stored with no range check. The core reports it to the scan through its Width override.
    /// </summary>
    public int Tolerance
    {
        get
        {
            return this.core.StoredTolerance;
        }
        set
        {
            this.core.StoredTolerance = value;
        }
    }

    public int Density
    {
        get
        {
            return this.core.StoredDensity;
        }
        set
        {
            // Values outside 1 to 100 are dropped without error. Setting 0 or 150 keeps the
            // previous value, which starts at 100.
            if (value > 0 && value <= 100)
            {
                this.core.StoredDensity = value;
            }
        }
    }

    public int Contrast
    {
        get
        {
            return this.core.StoredContrast;
        }
        set
        {
            // Only 1 to 254 is accepted. Anything else is dropped silently, so the default of 128
            // or the last accepted value stays.
            if (value > 0 && value < 255)
            {
                this.core.StoredContrast = value;
            }
        }
    }

    public DecodeOptions Options
    {
        get
        {
            return this.core.StoredOptions;
        }
        set
        {
            this.core.StoredOptions = value;
        }
    }

    /// <summary>
    /// Caps how many detected codes MoveNext will step through. A value of 0 makes the first
    /// MoveNext return false.
    /// </summary>
    public int MaxLength
    {
        get
        {
            return this.core.StoredMaxLength;
        }
        set
        {
            // Negative limits throw here. The core setter has no check of its own, so this is the
            // only guard. The message text comes from BarCodeHtmlHelper.DecodeString.
            if (value < 0)
            {
                throw new ArgumentException(string.Format(BarCodeHtmlHelper.DecodeString("18566", 0), BarCodeHtmlHelper.DecodeString("18608", 0)));
            }
            this.core.StoredMaxLength = value;
        }
    }

    public bool Inverted
    {
        get
        {
            return this.core.StoredInverted;
        }
        set
        {
            this.core.StoredInverted = value;
        }
    }

    public ScanMode Mode
    {
        get
        {
            return this.core.StoredMode;
        }
        set
        {
            this.core.StoredMode = value;
        }
    }

    /// <summary>
    /// Goes through ReleaseScanner, which disposes the scanner image and leaves the state at Reset.
    /// </summary>
    public void Reset()
    {
        this.core.Restart();
    }

    /// <summary>
    /// The first call from the Idle state scans the image. Later calls move to the next code. See
    /// Advance for the exact stopping rules.
    /// </summary>
    public bool MoveNext()
    {
        return this.core.Advance();
    }

    public ScanOptions.Orientation Orientation
    {
        get
        {
            return this.core.Orientation;
        }
        set
        {
            this.core.Orientation = value;
        }
    }

    internal ScanOptions.Threshold Binarizer
    {
        get
        {
            return this.core.ThresholdLevel;
        }
        set
        {
            this.core.ThresholdLevel = value;
        }
    }

    internal ScanOptions.ScanStrength Intensity
    {
        get
        {
            return this.core.Strength;
        }
        set
        {
            this.core.Strength = value;
        }
    }

    public ScanOptions.ScanFlags Filter
    {
        get
        {
            return this.core.ScanMode;
        }
        set
        {
            this.core.ScanMode = value;
        }
    }

    /// <summary>
    /// Like most Current methods, this returns a sentinel when there is no current code.
    /// CurrentData and CurrentBounds are the exceptions: they throw before the first successful
    /// MoveNext.
    /// </summary>
    public string CurrentText()
    {
        return this.core.GetCurrentText();
    }

    public string CurrentData()
    {
        return this.core.GetCurrentData();
    }

    public BarcodeFormat CurrentType()
    {
        return this.core.GetCurrentType();
    }

    public byte[] CurrentBytes()
    {
        return this.core.GetCurrentBytes();
    }

    public string CurrentValue()
    {
        return this.core.GetCurrentValue();
    }

    public int CurrentRotation()
    {
        return this.core.GetCurrentRotation();
    }

    public bool IsCurrentValid()
    {
        return this.core.IsCurrentValid();
    }

    public PolygonShape CurrentBounds()
    {
        return this.core.GetCurrentBounds();
    }

    public EncodingMode CurrentSymbology()
    {
        return this.core.GetCurrentSymbology();
    }

    /// <summary>
    /// The bitmap is copied, so the caller keeps ownership of its own bitmap and may dispose it.
    /// All symbologies are searched.
    /// </summary>
    public BarcodeReader(Bitmap bitmap)
    {
        if (bitmap == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23047", 6));
        }
        this.core = new ReaderCore();
        this.core.SetImage(CopyBitmap(bitmap));
        this.core.SelectSymbology(EncodingMode.All);
    }

    public BarcodeReader(Bitmap bitmap, EncodingMode symbology)
    {
        if (bitmap == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23137", 18));
        }
        this.core = new ReaderCore();
        this.core.SetImage(CopyBitmap(bitmap));
        this.core.SelectSymbology(symbology);
    }

    /// <summary>
    /// Makes a bitmap the size of area, with the source's pixel format and resolution, and draws
    /// only that area at the origin. For example, area (10,20,50,30) gives a 50x30 bitmap whose
    /// pixel (0,0) is source pixel (10,20). The Graphics object is disposed even if drawing fails.
    /// </summary>
    private static Bitmap CropBitmap(Bitmap source, Rectangle area)
    {
        Bitmap result = source;
        result = new Bitmap(area.Width, area.Height, source.PixelFormat);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);
        try
        {
            graphics.DrawImage(source, 0, 0, area, GraphicsUnit.Pixel);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Locks the source read-only and copies its raw rows into a byte array. It then creates a
    /// bitmap of the same size and format, copies the palette, and writes the rows into the new
    /// bitmap's locked buffer. The new bitmap shares no memory with the source.
    /// </summary>
    private static Bitmap CopyBitmap(Bitmap source)
    {
        Bitmap result;
        try
        {
            Rectangle bounds = new Rectangle(0, 0, source.Width, source.Height);
            BitmapData sourceData = source.LockBits(bounds, ImageLockMode.ReadOnly, source.PixelFormat);
            IntPtr sourcePointer = sourceData.Scan0;
            // Math.Abs covers bottom-up bitmaps, whose Stride is negative. Stride is padded to a
            // multiple of 4 bytes. For example, a 101-pixel-wide 24-bit row needs 303 bytes,
            // padded to 304, so 50 rows need 15200 bytes.
            int length = Math.Abs(sourceData.Stride) * source.Height;
            byte[] sourceBytes = new byte[length];
            Marshal.Copy(sourcePointer, sourceBytes, 0, sourceBytes.Length);
            source.UnlockBits(sourceData);
            Bitmap copy = new Bitmap(source.Width, source.Height, source.PixelFormat);
            BitmapData copyData = copy.LockBits(bounds, ImageLockMode.WriteOnly, copy.PixelFormat);
            IntPtr copyPointer = copyData.Scan0;
            length = Math.Abs(copyData.Stride) * copy.Height;
            byte[] copyBytes = new byte[length];
            // Errors from setting the palette are swallowed, so formats without a usable palette
            // still get their pixel rows copied.
            try
            {
                copy.Palette = source.Palette;
            }
            catch
            {
            }
            for (int i = 0; i < sourceBytes.Length; i++)
            {
                copyBytes[i] = sourceBytes[i];
            }
            // The copy has the same width, height and format as the source, so its buffer has the
            // same stride and takes the same byte count.
            Marshal.Copy(sourceBytes, 0, copyPointer, sourceBytes.Length);
            copy.UnlockBits(copyData);
            result = copy;
        }
        catch
        {
            // On any failure, such as LockBits rejecting the format, the caller's own bitmap is
            // returned. The core then refers to the caller's object instead of a copy.
            result = source;
        }
        return result;
    }

    /// <summary>
    /// No copy is made here. The bitmap and area go into a GrayscaleImage, which is installed as a
    /// cropped scanner image.
    /// </summary>
    public BarcodeReader(Bitmap bitmap, Rectangle area, EncodingMode symbology)
    {
        if (bitmap == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23210", 8));
        }
        this.core = new ReaderCore();
        this.core.SetCroppedImage(new GrayscaleImage(bitmap, area));
        this.core.SelectSymbology(symbology);
    }

    public BarcodeReader(GrayscaleImage image, EncodingMode symbology)
    {
        if (image == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23302", 17));
        }
        this.core = new ReaderCore();
        this.core.SetCroppedImage(image);
        this.core.SelectSymbology(symbology);
    }

    public BarcodeReader(string fileName)
    {
        // Null, empty or missing paths are rejected with ArgumentException before any bitmap is
        // loaded.
        if (fileName == null || fileName.Length < 1 || !File.Exists(fileName))
        {
            throw new ArgumentException(BarCodeHtmlHelper.DecodeString("23350", 17));
        }
        this.core = new ReaderCore();
        // The loaded bitmap is copied and then disposed in the finally block. GDI+ keeps a file
        // open while a Bitmap loaded from it is alive, so disposing releases the file.
        Bitmap bitmap = new Bitmap(fileName);
        try
        {
            this.core.SetImage(CopyBitmap(bitmap));
        }
        finally
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
        this.core.SelectSymbology(EncodingMode.All);
    }

    public BarcodeReader(string fileName, EncodingMode symbology)
    {
        if (fileName == null || fileName.Length < 1 || !File.Exists(fileName))
        {
            throw new ArgumentException(BarCodeHtmlHelper.DecodeString("23462", 4));
        }
        this.core = new ReaderCore();
        Bitmap bitmap = new Bitmap(fileName);
        try
        {
            this.core.SetImage(CopyBitmap(bitmap));
        }
        finally
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
        this.core.SelectSymbology(symbology);
    }

    /// <summary>
    /// The stream's bitmap is used directly, without a copy. GDI+ needs the source stream to stay
    /// open for the life of such a Bitmap, so the caller must keep it open while the reader is in
    /// use.
    /// </summary>
    public BarcodeReader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23498", 3));
        }
        this.core = new ReaderCore();
        this.core.SetImage(new Bitmap(stream));
        this.core.SelectSymbology(EncodingMode.All);
    }

    public BarcodeReader(Stream stream, EncodingMode symbology)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23548", 8));
        }
        this.core = new ReaderCore();
        this.core.SetImage(new Bitmap(stream));
        this.core.SelectSymbology(symbology);
    }

    /// <summary>
    /// Installs the grayscale image as is and searches all symbologies.
    /// </summary>
    public BarcodeReader(GrayscaleImage image)
    {
        if (image == null)
        {
            throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23654", 12));
        }
        this.core = new ReaderCore();
        this.core.SetCroppedImage(image);
        this.core.SelectSymbology(EncodingMode.All);
    }

    /// <summary>
    /// The null check means repeated Dispose calls skip the release and only reach the base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (this.core != null)
        {
            this.core.ReleaseScanner(true);
            this.core = null;
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Gives other code in the assembly the current scanner image and the selected symbology.
    /// </summary>
    internal Brush2 Scanner()
    {
        return this.core.GetSession();
    }

    internal EncodingMode Symbology()
    {
        return this.core.GetProfile();
    }

    /// <summary>
    /// Holds the tuning values, the scanner image, the symbology and the results. It derives from
    /// ScannerSettingsBase so that Scan can wrap it in a ScannerSettingsWrapper and hand it to the
    /// binarizer as the settings source.
    /// </summary>
    internal class ReaderCore : ScannerSettingsBase
    {
        private int tolerance;
        private int density = 100;
        /// <summary>
        /// Defaults to int.MaxValue, so by default Advance places no practical cap on the number of
        /// codes.
        /// </summary>
        private int maxLength = 2147483647;
        private int contrast = 128;
        private bool inverted;
        private ScanMode mode = global::ScanMode.Standard;
        private DecodeOptions options;
        /// <summary>
        /// Uninitialised, so it starts at Idle, the first enum member. A new core therefore scans
        /// on its first Advance.
        /// </summary>
        private ReaderState state;
        private ScanOptions scanOptions = new ScanOptions();
        internal Brush2 scanner;
        private DetectedCodeList detectedCodes;
        /// <summary>
        /// A value of -1 means there is no current code. Advance increments the index before a code
        /// is read, and Scan does not reset it.
        /// </summary>
        private int currentIndex = -1;
        private EncodingMode symbology = EncodingMode.All;

        internal ReaderCore()
        {
            this.SelectedSymbology = EncodingMode.All;
        }

        /// <summary>
        /// Unlike the outer constructors, these pass the bitmap to SetImage directly, with no copy.
        /// </summary>
        internal ReaderCore(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23652", 6));
            }
            this.SelectedSymbology = EncodingMode.All;
            this.SetImage(bitmap);
        }

        internal ReaderCore(Bitmap bitmap, EncodingMode symbology)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23682", 8));
            }
            this.SelectedSymbology = symbology;
            this.SetImage(bitmap);
        }

        internal ReaderCore(string fileName)
        {
            if (fileName == null || fileName.Length < 1 || !File.Exists(fileName))
            {
                throw new ArgumentException(BarCodeHtmlHelper.DecodeString("23765", 8));
            }
            this.SelectedSymbology = EncodingMode.All;
            this.SetImage(new Bitmap(fileName));
        }

        internal ReaderCore(string fileName, EncodingMode symbology)
        {
            if (fileName == null || fileName.Length < 1 || !File.Exists(fileName))
            {
                throw new ArgumentException(BarCodeHtmlHelper.DecodeString("23814", 17));
            }
            this.SelectedSymbology = symbology;
            this.SetImage(new Bitmap(fileName));
        }

        internal ReaderCore(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23860", 0));
            }
            this.SelectedSymbology = EncodingMode.All;
            this.SetImage(new Bitmap(stream));
        }

        internal ReaderCore(Stream stream, EncodingMode symbology)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("23914", 2));
            }
            this.SelectedSymbology = symbology;
            this.SetImage(new Bitmap(stream));
        }

        internal int StoredTolerance
        {
            get
            {
                return this.tolerance;
            }
            set
            {
                this.tolerance = value;
            }
        }

        internal int StoredDensity
        {
            get
            {
                return this.density;
            }
            set
            {
                if (value > 0 && value <= 100)
                {
                    this.density = value;
                }
            }
        }

        internal int StoredMaxLength
        {
            get
            {
                return this.maxLength;
            }
            set
            {
                this.maxLength = value;
            }
        }

        public bool StoredInverted
        {
            get
            {
                return this.inverted;
            }
            set
            {
                this.inverted = value;
            }
        }

        internal int StoredContrast
        {
            get
            {
                return this.contrast;
            }
            set
            {
                if (value > 0 && value < 255)
                {
                    this.contrast = value;
                }
            }
        }

        internal DecodeOptions StoredOptions
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        internal ScanMode StoredMode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        /// <summary>
        /// This and the next three members pass straight through to the scanOptions instance.
        /// </summary>
        internal override ScanOptions.Orientation Orientation
        {
            get
            {
                return this.scanOptions.RotationMode;
            }
            set
            {
                this.scanOptions.RotationMode = value;
            }
        }

        internal override ScanOptions.Threshold ThresholdLevel
        {
            get
            {
                return this.scanOptions.ReadThreshold;
            }
            set
            {
                this.scanOptions.ThresholdMode = value;
            }
        }

        internal override ScanOptions.ScanStrength Strength
        {
            get
            {
                return this.scanOptions.StrengthLevel;
            }
            set
            {
                this.scanOptions.StrengthLevel = value;
            }
        }

        internal override ScanOptions.ScanFlags ScanMode
        {
            get
            {
                return this.scanOptions.FlagSet;
            }
            set
            {
                this.scanOptions.FlagSet = value;
            }
        }

        internal EncodingMode SelectedSymbology
        {
            get
            {
                return this.symbology;
            }
            set
            {
                // Values that fail the flag check are ignored, so a zero, a negative, or a value
                // with an undefined bit keeps the previous symbology.
                if (IsValidFlagCombination((long) value, typeof(EncodingMode)))
                {
                    this.symbology = value;
                }
            }
        }

        internal void Restart()
        {
            this.ReleaseScanner(true);
            this.state = ReaderState.Reset;
        }

        /// <summary>
        /// Throws if no scanner image is set. In Idle it runs Scan and moves to Reading. In Reading
        /// it steps forward until the list or the maxLength cap runs out, and then marks Exhausted.
        /// </summary>
        internal bool Advance()
        {
            if (this.scanner == null)
            {
                throw new ReaderException(BarCodeHtmlHelper.DecodeString("24030", 10));
            }
            switch (this.state)
            {
                case ReaderState.Idle:
                    this.Scan();
                    this.state = ReaderState.Reading;
                    // After the scan the state becomes Reading whether or not anything was found.
                    // With maxLength 0 the check 0 >= 0 fails the call at once.
                    if (this.detectedCodes.Count <= 0 || this.currentIndex + 1 >= this.maxLength)
                    {
                        return false;
                    }
                    this.currentIndex++;
                    return true;
                case ReaderState.Reading:
                    // Trace with five codes and maxLength 2: the Idle call moves the index to 0.
                    // The next call sees 1 >= 2 is false and moves to 1. The third call sees 2 >=
                    // 2 and returns false. So at most maxLength codes are seen.
                    if (this.detectedCodes.Count <= 0
                        || this.currentIndex <= -1
                        || this.currentIndex >= this.detectedCodes.Count - 1
                        || this.currentIndex + 1 >= this.maxLength)
                    {
                        this.state = ReaderState.Exhausted;
                        return false;
                    }
                    this.currentIndex++;
                    return true;
                // Exhausted, Reset and any other state return false without scanning.
                default:
                    return false;
            }
        }

        internal string GetCurrentText()
        {
            string text;
            // Any exception becomes null: a null list before the first scan, index -1, or an index
            // past the end.
            try
            {
                text = this.detectedCodes[this.currentIndex].Text;
            }
            catch
            {
                text = null;
            }
            return text;
        }

        internal string GetCurrentData()
        {
            // No try block here, so a missing list or an out-of-range index throws to the caller.
            return this.detectedCodes[this.currentIndex].rawData;
        }

        internal byte[] GetCurrentBytes()
        {
            byte[] bytes;
            try
            {
                bytes = this.detectedCodes[this.currentIndex].BuildBytes();
            }
            catch
            {
                bytes = null;
            }
            return bytes;
        }

        public BarcodeFormat GetCurrentType()
        {
            BarcodeFormat format;
            try
            {
                // Falls back to BarcodeFormat.Unknown when there is no current code.
                format = this.detectedCodes[this.currentIndex].Format;
            }
            catch
            {
                format = BarcodeFormat.Unknown;
            }
            return format;
        }

        internal string GetCurrentValue()
        {
            string value;
            try
            {
                // A null note or a missing current code both end in the catch and give null.
                value = this.detectedCodes[this.currentIndex].note.ToString();
            }
            catch
            {
                value = null;
            }
            return value;
        }

        internal int GetCurrentRotation()
        {
            int rotation;
            try
            {
                rotation = this.detectedCodes[this.currentIndex].rotation;
            }
            catch
            {
                // -1 is the "no rotation available" value, matching the DetectedCode field
                // default.
                rotation = -1;
            }
            return rotation;
        }

        internal bool IsCurrentValid()
        {
            bool valid;
            try
            {
                valid = this.detectedCodes[this.currentIndex].isValid;
            }
            catch
            {
                // A missing current code reads as not valid.
                valid = false;
            }
            return valid;
        }

        internal PolygonShape GetCurrentBounds()
        {
            // Throws when there is no current code. It returns null for a code whose source had no
            // points.
            return this.detectedCodes[this.currentIndex].Bounds;
        }

        internal EncodingMode GetCurrentSymbology()
        {
            EncodingMode result;
            try
            {
                result = this.detectedCodes[this.currentIndex].Symbology;
            }
            catch
            {
                // -1 is cast into the enum as a marker for "no current code".
                result = (EncodingMode)(-1);
            }
            return result;
        }

        internal void ReleaseScanner(bool disposing)
        {
            // The null check lets this run more than once. The state becomes Reset either way.
            if (this.scanner != null)
            {
                this.scanner.Dispose();
                this.scanner = null;
            }
            this.state = ReaderState.Reset;
        }

        /// <summary>
        /// Replaces the scanner with a BitmapImage. The old scanner is disposed in the finally
        /// block whether or not the new one is built. State, results and index are left unchanged.
        /// </summary>
        internal void SetImage(Bitmap bitmap)
        {
            Brush2 previous = this.scanner;
            try
            {
                this.scanner = new BitmapImage(bitmap);
            }
            finally
            {
                if (previous != null)
                {
                    previous.Dispose();
                }
            }
        }

        internal void SetCroppedImage(GrayscaleImage image)
        {
            Brush2 previous = this.scanner;
            try
            {
                this.scanner = new RegionImage(image);
            }
            finally
            {
                if (previous != null)
                {
                    previous.Dispose();
                }
            }
        }

        internal void SelectSymbology(EncodingMode value)
        {
            this.SelectedSymbology = value;
        }

        /// <summary>
        /// Component maps to ComponentSetup and Extended to BinarizerPipeline. Every other kind,
        /// including any unlisted value, gets a ValidationPipeline.
        /// </summary>
        private static ActionList CreateAction(ReaderKind kind, ImageBinarizer2 binarizer)
        {
            switch (kind)
            {
                case ReaderKind.Component:
                    return new ComponentSetup(binarizer);
                case ReaderKind.Extended:
                    return new BinarizerPipeline(binarizer);
                default:
                    return new ValidationPipeline(binarizer);
            }
        }

        /// <summary>
        /// The binarizer reads its settings from this core through the wrapper and adds what it
        /// finds to results. The results are turned into DetectedCodes before the using block
        /// disposes the binarizer. This replaces detectedCodes but leaves currentIndex as it was.
        /// </summary>
        private DetectedCodeList Scan()
        {
            PathBuilderList results = new PathBuilderList();
            using (ImageBinarizer2 binarizer = new ImageBinarizer2(new ScannerSettingsWrapper(this), results))
            {
                ActionList action = CreateAction(ReaderKind.Standard, binarizer);
                action.Invoke(binarizer);
                DetectedCodeList found = BuildCodeList(results);
                this.detectedCodes = found;
                return found;
            }
        }

        internal override Brush2 GetSession()
        {
            return this.scanner;
        }

        internal override EncodingMode GetProfile()
        {
            return this.SelectedSymbology;
        }

        /// <summary>
        /// These overrides expose the stored values under the base class's names: Width is
        /// tolerance, Height is density, Margin is contrast, GetOptions is options, IsEnabled is
        /// inverted, GetLimits is mode, and Count is maxLength.
        /// </summary>
        internal override int Width()
        {
            return this.StoredTolerance;
        }

        internal override int Height()
        {
            return this.StoredDensity;
        }

        internal override int Margin()
        {
            return this.StoredContrast;
        }

        internal override DecodeOptions GetOptions()
        {
            return this.StoredOptions;
        }

        internal override bool IsEnabled()
        {
            return this.StoredInverted;
        }

        internal override ScanMode GetLimits()
        {
            return this.StoredMode;
        }

        internal override int Count()
        {
            return this.StoredMaxLength;
        }

        /// <summary>
        /// Converts the items in order, so the index Advance uses matches the order in which the
        /// scan produced them.
        /// </summary>
        private static DetectedCodeList BuildCodeList(PathBuilderList items)
        {
            DetectedCodeList list = new DetectedCodeList();
            for (int i = 0; i < items.Count; i++)
            {
                list.Add(DetectedCode.FromSource(items.GetItem(i)));
            }
            return list;
        }

        /// <summary>
        /// Accepts a positive value only if each set bit is, on its own, a defined member of
        /// enumType. For example, 5 (binary 101) passes only when both 1 and 4 are defined. Any
        /// value of 0 or less fails at once.
        /// </summary>
        private static bool IsValidFlagCombination(long value, Type enumType)
        {
            if (value <= 0L)
            {
                return false;
            }
            bool valid = true;
            int bit = 0;
            while (valid && value > 0L)
            {
                if ((value & 1L) == 1L)
                {
                    valid = Enum.IsDefined(enumType, (1L << bit));
                }
                value >>= 1;
                bit++;
            }
            return valid;
        }
    }

    /// <summary>
    /// A snapshot of one scan result, filled only by FromSource through the private constructor.
    /// </summary>
    private class DetectedCode
    {
        private EncodingMode symbology;
        private PointList points;
        private PolygonShape bounds;
        private BarcodeFormat format;
        private byte[] bytes;
        private string text;
        /// <summary>
        /// Indexed by the source's Mode(): 0 is Text, 1 is Byte, 2 is Numeric, 3 is Mixed and 4 is
        /// Unknown.
        /// </summary>
        private static BarcodeFormat[] formatTable = new BarcodeFormat[]
        {
            BarcodeFormat.Text, BarcodeFormat.Byte, BarcodeFormat.Numeric, BarcodeFormat.Mixed, BarcodeFormat.Unknown
        };
        internal int[] codes;
        internal string note;
        internal bool isValid;
        internal DetectedCode parent;
        /// <summary>
        /// Stays -1 until FromSource copies the source's Depth.
        /// </summary>
        internal int startIndex = -1;
        internal int rotation = -1;
        internal string rawData = "";

        private DetectedCode()
        {
        }

        internal EncodingMode Symbology
        {
            get
            {
                return this.symbology;
            }
        }

        internal PolygonShape Bounds
        {
            get
            {
                return this.bounds;
            }
        }

        internal string Text
        {
            get
            {
                return this.text;
            }
        }

        internal BarcodeFormat Format
        {
            get
            {
                return this.format;
            }
        }

        /// <summary>
        /// Built on first call and cached. The code values take priority; the text is used only
        /// when codes is null. Each value is truncated to its low byte.
        /// </summary>
        internal byte[] BuildBytes()
        {
            if (this.bytes == null)
            {
                if (this.codes != null)
                {
                    this.bytes = new byte[this.codes.Length];
                    for (int i = 0; i < this.bytes.Length; i++)
                    {
                        // The cast keeps only the low 8 bits, so a code of 321 (0x141) becomes 65
                        // (0x41).
                        this.bytes[i] = (byte) this.codes[i];
                    }
                }
                else
                {
                    this.bytes = new byte[this.text.Length];
                    for (int i = 0; i < this.bytes.Length; i++)
                    {
                        // Characters above 255 lose their high byte, so U+0100 becomes 0. A null
                        // text here throws, which GetCurrentBytes turns into null.
                        this.bytes[i] = (byte) this.text[i];
                    }
                }
            }
            return this.bytes;
        }

        internal static DetectedCode FromSource(BarcodeItem source)
        {
            DetectedCode code = new DetectedCode();
            code.symbology = source.Category;
            code.points = source.Points();
            code.text = source.Text();
            // Bounds stay null when the source reports no points.
            if (code.points != null && code.points.Count > 0)
            {
                code.bounds = new PolygonShape(code.points.ToPointArray());
            }
            code.codes = source.Indices;
            AssignFormat(code, source);
            code.note = source.Note;
            code.rotation = source.Position;
            code.isValid = source.IsMarked;
            code.startIndex = source.Depth();
            code.rawData = source.Title();
            return code;
        }

        private static void AssignFormat(DetectedCode code, BarcodeItem source)
        {
            // The mode cast to int must be 0 to 4. Any other value throws IndexOutOfRangeException
            // out of FromSource, and so out of the scan.
            code.format = formatTable[(int) source.Mode()];
        }
    }

    /// <summary>
    /// Holds the results of one scan in scan order. ReaderCore indexes it with currentIndex.
    /// </summary>
    private class DetectedCodeList : List<DetectedCode>
    {
        internal DetectedCodeList()
        {
        }

        private void AppendCode(DetectedCode code)
        {
            this.Add(code);
        }

        private void SkipCode(DetectedCode code)
        {
        }

        private void RemoveCodeAt(int index)
        {
            this.RemoveAt(index);
        }

        /// <summary>
        /// Returns a new array, so later changes to the list do not affect it.
        /// </summary>
        internal DetectedCode[] ToSymbolArray()
        {
            return this.ToArray();
        }
    }

    /// <summary>
    /// Idle makes Advance scan, and Reading makes it step. Exhausted and Reset make Advance return
    /// false. ReleaseScanner and Restart set Reset.
    /// </summary>
    internal enum ReaderState
    {
        Idle,
        Reading,
        Waiting,
        Exhausted,
        Reset
    }
}
