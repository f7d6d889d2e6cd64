/*
 * Wraps a picture shape record: it keeps the image reference, source path and bit flags as
 * numbered entries in the view's property table and exposes the image bytes, path, size and
 * outline appearance. The stored image index is one-based into the book's picture list, with 0 or
 * less meaning no image, and CurrentImagePart, ImageBytes and ImageEncoding read through it.
 * SetImageBytes replaces the image and SetImagePath switches to a path, setting flags that
 * LoadImage later reads to choose between embedded bytes, a local file and a download. CopyFrom
 * duplicates another picture's bounds, label, view and annotation and registers its image in this
 * book.
 */
using System;
using System.Linq;

internal class Picture2 : CellStyle9 {
    /// <summary>
    /// Starts at 1 and changes only through SetKind.
    /// </summary>
    private byte kind = 1;

    internal Picture2(SheetContext2 context) : base(context, RecordKind.Picture, context) {
    }

    internal void CopyFrom(Picture2 source, CopyOptions options) {
        // Reference equality: formats that are equal but are different objects count as different.
        bool sameFormat = ReferenceEquals(source.GetFormat(), GetFormat());
        // A new ExportState is built from the three copied values instead of sharing the source's
        // object.
        if (source.Bounds != null) {
            Bounds = new ExportState();
            Bounds.Name = source.Bounds.Name;
            Bounds.Value = source.Bounds.Value;
            Bounds.RowIndex = source.Bounds.RowIndex;
        }
        Label = source.Label;
        GetView().atyw(source.GetView());
        if (source.GetAnnotation() != null) {
            GetAnnotation().tsc(source.GetAnnotation());
        }
        // When the formats differ and options.zpd is false, the copied annotation's trt is reset
        // to null.
        if (!sameFormat && !options.zpd) {
            GetAnnotation().trt = null;
        }
        if (source.CurrentImagePart != null) {
            SetImageIndex(GetBook().toz().anpe().alre(source.CurrentImagePart, source.ImageIndex, sameFormat));
        }
    }

    /// <summary>
    /// Anchors the picture at a cell; positions outside the sheet are ignored.
    /// </summary>
    /// <param name="iRow">The row where it should be anchored. It'll be the pic's top left corner.</param>
    /// <param name="iColumn">The column where it should be anchored. It'll be the pic's top left corner.</param>
    public void SetAnchor(int iRow, int iColumn) {
        if (iRow < 0 || iRow > 65535) {
            return;
        }
        if (iColumn < 0 || iColumn > 255) {
            return;
        }
        // Rows 0 to 65535 and columns 0 to 255 are accepted, and the anchor is placed with zero
        // offsets inside the cell.
        SetOffsets(iRow, 0, iColumn, 0);
    }

    public void SetSize(int height, int width) {
        // The caller's mode is saved and restored at the end, so the size is set under Absolute
        // without changing the mode the picture keeps.
        Alignment5 mode = Mode;
        Mode = Alignment5.Absolute;
        GetView().atzc().efb(0);
        GetView().atzc().efe(height);
        int bound = GetView().atzc().efl();
        // FindBound receives width plus one, a start of 0 and the bound read from efl; its two
        // results are stored through eez and efi.
        int[] bounds = FindBound(width + 1, 0, bound);
        GetView().atzc().eez(bounds[0]);
        GetView().atzc().efi(bounds[1]);
        Mode = mode;
    }

    /// <summary>
    /// Get the picture object that the image index refers to.
    /// </summary>
    internal MetafilePicture CurrentImagePart {
        get {
            if (ImageIndex < 1) {
                return null;
            }
            // Subtracting one turns the stored one-based index into a list position, so index 1
            // reads entry 0.
            return GetBook().toz().anpe()[ImageIndex - 1];
        }
    }

    internal ImageRecord ImageInfo {
        get {
            return CurrentImagePart.Body;
        }
    }

    public int RawWidth {
        get {
            return CurrentImagePart.Height;
        }
    }

    public int RawHeight {
        get {
            return CurrentImagePart.Width;
        }
    }

    internal int ImageIndex {
        get {
            // Property key 16644 holds the index, read with a default of 0 when absent.
            return GetView().atyx().axnz((ushort)16644, 0);
        }
    }

    internal void SetImageIndex(int index) {
        GetView().atyx().axoa((ushort)16644, DefaultKey.Integer, index);
    }

    public System.Drawing.Color ShapeColor {
        get {
            return Appearance.aarc();
        }
    }

    public void SetShapeColor(System.Drawing.Color color) {
        Appearance.aaqy(color);
    }

    public double ShapeWeight {
        get {
            return Appearance.aarj();
        }
    }

    public void SetShapeWeight(double weight) {
        Appearance.aaqy(weight);
    }

    /// <summary>
    /// Returns the actual data of the picture.
    /// </summary>
    public byte[] ImageBytes {
        get {
            if (ImageIndex <= 0) {
                return null;
            }
            MetafilePicture picture = CurrentImagePart;
            return picture.GetPayload();
        }
    }

    public void SetImageBytes(byte[] data) {
        int index;
        System.IO.MemoryStream stream;
        // The old index is cleared to 0 before it is handed to tpe; passing null data stops there
        // and leaves no image.
        if (ImageIndex != -1) {
            index = ImageIndex;
            SetImageIndex(0);
            GetBook().tpe(index);
        }
        if (data != null) {
            stream = new System.IO.MemoryStream(data);
            // alre returns a list position, so one is added to match the one-based stored index.
            SetImageIndex(GetBook().toz().anpe().alre((System.IO.Stream)stream) + 1);
        }
    }

    public string ImagePath {
        get {
            // Mask 10 tests bits 2 and 8, so the path under key 49413 is returned only when either
            // is set.
            if ((Flags & 10) != 0) {
                return GetView().atyx().axoa((ushort)49413);
            }
            return null;
        }
    }

    public void SetImagePath(string path) {
        GetView().atyx().axoa((ushort)49413, DefaultKey.String, path);
        // 14 sets bits 2, 4 and 8, which makes ImagePath readable and IsPrinted true for
        // LoadImage.
        SetFlags(14);
        // When an image index entry exists, the current picture's counter is advanced and axny is
        // called on key 16644.
        if (GetView().atyx()[(ushort)16644] != null) {
            CurrentImagePart.AdvanceCounter();
            GetView().atyx().axny((ushort)16644);
        }
    }

    internal int Flags {
        get {
            // Key 262 holds the bit flags, default 0; the properties below each test one bit: 1,
            // 2, 4 and 8.
            return GetView().atyx().axnz((ushort)262, 0);
        }
    }

    internal void SetFlags(int flags) {
        GetView().atyx().axoa((ushort)262, DefaultKey.Integer, flags);
    }

    internal bool IsLocked4 {
        get {
            return !((Flags & 2) == 0);
        }
    }

    internal bool IsPrinted {
        get {
            return !((Flags & 8) == 0);
        }
    }

    internal bool IsAutoSized {
        get {
            return !((Flags & 4) == 0);
        }
    }

    internal bool IsMovable {
        get {
            return !((Flags & 1) == 0);
        }
    }

    internal bool HasNoFlags {
        get {
            return Flags == 0;
        }
    }

    /// <summary>
    /// Get the Image from the picture.
    /// </summary>
    internal System.Drawing.Image LoadImage {
        get {
            System.IO.Stream stream;
            string image_url;
            System.Drawing.Image image;
            // Embedded bytes take priority over any path; an empty byte array yields null.
            if (ImageBytes != null) {
                stream = new System.IO.MemoryStream(ImageBytes);
                if (stream != null && stream.Length != 0) {
                    return System.Drawing.Image.FromStream(stream);
                }
                return null;
            }
            // Without bit 8 the path is not consulted at all.
            if (!IsPrinted) {
                return null;
            }
            image_url = ImagePath;
            // A path without the marker string is treated as a local file and returns null if the
            // file is absent; otherwise it is opened through WebClient.
            if (image_url.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)) < 0) {
                if (System.IO.File.Exists(image_url)) {
                    return System.Drawing.Image.FromFile(image_url);
                }
                return null;
            }
            try {
                stream = new System.Net.WebClient().OpenRead(image_url);
                if (stream == null) {
                    image = null;
                } else {
                    image = System.Drawing.Image.FromStream(stream);
                }
                return image;
            } catch {
                return null;
            }
        }
    }

    internal byte Kind {
        get {
            return kind;
        }
    }

    internal void SetKind(byte value) {
        kind = value;
    }

    public System.Drawing.Imaging.ImageFormat ImageEncoding {
        get {
            MetafilePicture picture = CurrentImagePart;
            // Falls back to Bmp when there is no picture, no body or no inner body.
            if (picture == null || picture.Body == null || picture.Body.Body == null) {
                return System.Drawing.Imaging.ImageFormat.Bmp;
            }
            return picture.RawFormat;
        }
    }

    public double WidthInPoints {
        get {
            // The point and unit sizes are derived from RawWidth and RawHeight through ToPoints
            // and FromUnits.
            return ToPoints(RawWidth);
        }
    }

    public double HeightInPoints {
        get {
            return ToPoints(RawHeight);
        }
    }

    public double WidthInUnits {
        get {
            return FromUnits((double)RawWidth);
        }
    }

    public double HeightInUnits {
        get {
            return FromUnits((double)RawHeight);
        }
    }
}
