using System;

using System.Drawing.Imaging;

using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;



/// <summary>

///     Provides methods for converting EMF+ image data bytes into their corresponding objects.

/// </summary>

internal class EmfImageParser

{

    #region Fields



    /// <summary>

    ///     The reader to be used.

    /// </summary>

    private readonly MetafileReader _reader;



    /// <summary>

    ///     The metafile context to be used.

    /// </summary>

    private readonly MetafileContext _context;



    #endregion



    #region Constructors and Destructors



    /// <summary>

    ///     Initializes a new instance of the <see cref="EmfImageParser" /> class.

    /// </summary>

    /// <param name="reader">The reader.</param>

    /// <param name="context">The metafile context.</param>

    public EmfImageParser(MetafileReader reader, MetafileContext context)

    {

        this._reader = reader;

        this._context = context;

    }



    #endregion



    #region Methods



    /// <summary>

    ///     Reads an image record info from the reader's curent position.

    /// </summary>

    /// <param name="endOfRecordPosition">Record's end position in the buffer.</param>

    /// <returns>A <see cref="LazyMetafileSource" /> instance.</returns>

    public LazyMetafileSource ReadImage(long endOfRecordPosition)

    {

        MetafileReader reader2 = this._reader;

        int num = reader2.ReadInt32();

        // reading image data type

        EmfPlusImageDataType emfPlusImageDataType = (EmfPlusImageDataType) reader2.ReadInt32();

        EmfPlusImageDataType emfPlusImageDataType2 = emfPlusImageDataType;

        switch (emfPlusImageDataType2)

        {

            case EmfPlusImageDataType.ImageDataTypeUnknown:

                return null;

            case EmfPlusImageDataType.ImageDataTypeBitmap:

                return this.ReadBitmap(endOfRecordPosition);

            case EmfPlusImageDataType.ImageDataTypeMetafile:

                return this.ReadMetafile(endOfRecordPosition);

        }

        throw new ArgumentOutOfRangeException();

    }



    /// <summary>

    ///     Reads a bitmap data from the reader's current position.

    /// </summary>

    /// <param name="endOfRecordPosition">Record's end position in the buffer.</param>

    /// <returns>A <see cref="BitmapRecord2" />.</returns>

    private BitmapRecord2 ReadBitmap(long endOfRecordPosition)

    {

        MetafileReader reader = this._reader;

        // Read information relating to the new Bitmap

        int width = reader.ReadInt32();

        int height = reader.ReadInt32();

        int stride = reader.ReadInt32();

        PixelFormat format = (PixelFormat) reader.ReadInt32();

        EmfPlusBitmapDataType emfPlusBitmapDataType =
            (EmfPlusBitmapDataType) reader.ReadInt32();

        EmfPlusBitmapDataType emfPlusBitmapDataType2 = emfPlusBitmapDataType;

        switch (emfPlusBitmapDataType2)

        {

            case EmfPlusBitmapDataType.BitmapDataTypePixel:

                return new BitmapRecord2(this.ReadBitmapUsingPixelInformation(width, height, stride, format));

            case EmfPlusBitmapDataType.BitmapDataTypeCompressed:

                return new BitmapRecord2(this.ReadBitmapData(endOfRecordPosition));

        }

        throw new ArgumentOutOfRangeException();

    }



    /// <summary>

    ///     Returns an array of palette colors from the reader's current position.

    /// </summary>

    /// <returns>An <see cref="ArgbColor" /> array.</returns>

    private ArgbColor[] ReadColorPaletteEntries()

    {

        this._reader.ReadInt32();

        int num = this._reader.ReadInt32();

        if (num < 0 || num > this.GetAvailableBytes() / 4)

        {

            throw new ArgumentOutOfRangeException();

        }

        ArgbColor[] array = new ArgbColor[num];

        int num2 = 0;

        while (true)

        {

            if (num2 >= num)

            {

                return array;

            }

            array[num2] = this._reader.ReadArgbColor();

            num2++;

        }

    }



    /// <summary>

    ///     Reads image data with a known size and pixel format.

    /// </summary>

    /// <param name="width">Width of the image.</param>

    /// <param name="height">Height of the image.</param>

    /// <param name="stride">Stride.</param>

    /// <param name="format">Pixel format of the image.</param>

    /// <returns>The image saved as a bitmap file.</returns>

    private byte[] ReadBitmapUsingPixelInformation(int width, int height, int stride, PixelFormat format)

    {

        ArgbColor[] colorPaletteEntries = null;

        if ((format & PixelFormat.Indexed) == PixelFormat.Indexed)

        {

            colorPaletteEntries = this.ReadColorPaletteEntries();

        }

        long size = (long) height*stride;

        if (size < 0 || size > this.GetAvailableBytes())

        {

            throw new ArgumentOutOfRangeException();

        }

        int num = (int) size;

        byte[] array = this._reader.ReadBytes(num);

        BitmapWrapper bitmap = new BitmapWrapper(width, height, stride, format, array, colorPaletteEntries);

        try

        {

            using (MemoryStream memoryStream = new MemoryStream())

            {

                bitmap.SaveAsBmp(memoryStream);

                memoryStream.Position = 0L;

                byte[] array2 = memoryStream.ToArray();

                return array2;

            }

        }

        finally

        {

            if (bitmap != null)

            {

                ((IDisposable) bitmap).Dispose();

            }

        }

    }



    /// <summary>

    ///     Reads bitmap data from the reader's current position.

    /// </summary>

    /// <param name="endOfRecordPosition">Record's end position in the buffer.</param>

    /// <returns>A <see cref="byte" /> array.</returns>

    private byte[] ReadBitmapData(long endOfRecordPosition)

    {

        long remaining = endOfRecordPosition - this._reader.BaseStream.Position;

        if (remaining > this.GetAvailableBytes())

        {

            throw new ArgumentOutOfRangeException("endOfRecordPosition");

        }

        return this._reader.ReadBytes((int) remaining);

    }



    /// <summary>

    ///     Returns the number of bytes left in the underlying stream.

    /// </summary>

    /// <returns>The remaining byte count, at most <see cref="int.MaxValue" />.</returns>

    private long GetAvailableBytes()

    {

        Stream stream = this._reader.BaseStream;

        return Math.Min(Math.Max(stream.Length - stream.Position, 0L), int.MaxValue);

    }



    /// <summary>

    ///     Read a metafile from present reader's position.

    /// </summary>

    /// <param name="endOfRecordPosition">Record's end position in the buffer.</param>

    /// <returns>Metafile object, or null when the placeable data is too short.</returns>

    private EmfPlusMetafileSource ReadMetafile(long endOfRecordPosition)

    {

        var dataType = (EmfPlusMetafileDataType) this._reader.ReadInt32();

        this._reader.ReadInt32();

        long remaining = endOfRecordPosition - this._reader.BaseStream.Position;

        if (remaining > this.GetAvailableBytes())

        {

            throw new ArgumentOutOfRangeException("endOfRecordPosition");

        }

        var length = (int) remaining;

        byte[] data;

        if (dataType == EmfPlusMetafileDataType.WmfPlaceable)

        {

            data = this.ReadWmfData(length);

            if (data == null)

            {

                return null;

            }

        }

        else

        {

            data = this._reader.ReadBytes(length);

        }

        return new EmfPlusMetafileSource(data, dataType, this._context);

    }



    /// <summary>

    ///     Read a placeable wmf file from current reader position.

    /// </summary>

    /// <param name="length">File length.</param>

    /// <returns>Content for a wmf file.</returns>

    private byte[] ReadWmfData(int length)

    {

        if (length < 24)

        {

            return null;

        }

        using (MemoryStream memoryStream = new MemoryStream(length - 2))

        {

            byte[] buffer = this._reader.ReadBytes(22);

            memoryStream.Write(buffer, 0, buffer.Length);

            this._reader.ReadBytes(2);

            byte[] buffer2 = this._reader.ReadBytes(length - 22 - 2);

            memoryStream.Write(buffer2, 0, buffer2.Length);

            byte[] array = memoryStream.ToArray();

            return array;

        }

    }



    #endregion

}
