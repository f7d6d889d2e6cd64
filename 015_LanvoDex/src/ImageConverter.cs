/*
 * Turns image bytes into bytes that a subclass accepts. Subclasses override NeedsConversion, where
 * a true result means the data or format is kept as it is; the base always answers false.
 * ConvertStream re-encodes a decoded bitmap. It keeps an accepted format, turns GIF into PNG when
 * PNG is accepted, and otherwise writes JPEG at the configured quality.
 */
using System;
using System.IO;

#region Members
internal abstract class ImageConverter
{
    #region Constructor
    protected ImageConverter(int quality, IWarningReporter cs, LanvoDex.General.Paper.Base.WarningSourceCore source)
	{
        this.jPGquality = quality;
		this.space = cs;
        this.osource = source;
	}
	#endregion
	
	#region Methods
	internal byte[] ConvertBytes(byte[] byteContent)
	{
		// A true answer returns the caller's array unchanged, without decoding it.
		if (this.NeedsConversion(byteContent))
		{
			return byteContent;
		}

		// Any failure to decode or encode yields the default bytes instead of an exception.
		try
		{
			using (BitmapWrapper bitmap = new BitmapWrapper(byteContent))
			{
				return this.ConvertStream(bitmap);
			}
		}
		catch
		{
			return DataUtilities.ReadDefaultBytes();
		}
	}

	internal byte[] ConvertStream(BitmapWrapper bitmap)
	{
		MemoryStream ms = new MemoryStream();

		if (this.NeedsConversion(bitmap.Format))
		{
			bitmap.SaveToStream(ms, bitmap.Format);
		}
		else if (bitmap.Format == LanvoDex.General.Paper.Base.FileFormat.Gif
			&& this.NeedsConversion(LanvoDex.General.Paper.Base.FileFormat.Png))
		{
			bitmap.SaveToStream(ms, LanvoDex.General.Paper.Base.FileFormat.Png);
		}
		else
		{
			bitmap.SaveAsJpeg(ms, this.jPGquality);

			if (bitmap.Format != default(LanvoDex.General.Paper.Base.FileFormat))
			{
				FileFormatRegistry.lbi(bitmap.Format);
			}
		}

		return DataUtilities.ReadAllBytes(ms);
	}

    internal byte[] ConvertWithOptions(byte[] svgByteContent, RectangleInsets xUtility)
    {
        // Cropping runs only when the insets are non-null and HasPositive is true. Any exception
        // is swallowed, and the bytes come back uncropped.
        try
        {
            if (xUtility != null && xUtility.HasPositive())
            {
                using (BitmapWrapper nImage = xUtility.CropImage(svgByteContent))
                {
                    svgByteContent = this.ConvertStream(nImage);
                }
            }
        }
        catch (Exception)
        { }
        return svgByteContent;
    }

    internal virtual bool NeedsConversion(byte[] imageData)
	{
		LanvoDex.General.Paper.Base.FileFormat fileType = ImageFileHelper.DetectFileFormat(imageData);
        return NeedsConversion(fileType);
	}

    internal virtual bool NeedsConversion(LanvoDex.General.Paper.Base.FileFormat fileType)
    {
        return false;
    }
	#endregion

	#region Var
    private readonly int jPGquality = 95;
	private readonly IWarningReporter space;
    private readonly LanvoDex.General.Paper.Base.WarningSourceCore osource;
	#endregion
}
#endregion
