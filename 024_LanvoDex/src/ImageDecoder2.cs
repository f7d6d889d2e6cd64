/*
 * Decodes a PDF image dictionary, read through a decode context, into a System.Drawing Image. Most
 * getters fill a cache on first use and treat zero or null as "not read yet", so a value that
 * really reads as zero or null is read again on every call. RenderImage is the entry point. If a
 * static handler is registered, the handler supplies the image stream. Otherwise the decoded
 * stream goes through DecodeBitmap, then Image.FromStream when a label and values condition holds,
 * then DecodeStream, and any exception turns the result into null.
 */
using System;
using System.IO;

using LanvoDex.General.Render;

using System.Drawing;

/// <summary>
/// Decodes PDF image dictionaries into bitmaps.
/// </summary>
internal partial class ImageDecoder2
{
	/// <summary>
	/// Image quality mode
	/// </summary>
	private ImageQualityMode imageQualityMode;
	/// <summary>
	/// Decode context.
	/// </summary>
	private DecodeContext resMr = null;
	/// <summary>
	/// Static, so one handler chain is shared by every decoder; while it is non-null, RenderImage
	/// does none of its own decoding.
	/// </summary>
	private static ImageRenderEventHandler ImageRenderHandler;
	private string destination = null;
	private float scale = 0;

	/// <summary>
	/// A Dictionary contains the information about the image
	/// </summary>
	private PdfDictionary imageDic = null;

	private string label = null;
	private string[] values = null;
	/// <summary>
	/// Image data stream.
	/// </summary>
	private Stream imageStream = null;

	private bool hasImage = false;
	private float zoomFactor = 0;
	private byte[] IccProfile = null;
	private byte[] maskData = null;
	private int CompressionLevel = 0;
	private int componentsNumber = 0;
	private int rotation = 0;
	private bool isImageMask;
	private bool isInverted;

	private bool isRendering = false;
	private LanvoDex.General.Render.ColorSpace.PDFColorSpace alternateImageColorSpace;
	private float[] decode;
	private LanvoDex.General.Render.Function.PDFFunction imageDecodeFunction;
	private LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace;
	private bool isDecoded;
	private bool isTransparent;

	internal bool isEnabled = true;

	/// <summary>
	/// Gets image quality mode
	/// </summary>
	internal ImageQualityMode Quality()
	{
		return imageQualityMode;
	}

	/// <summary>
	/// Sets image quality mode
	/// </summary>
	internal void SetQuality(ImageQualityMode value)
	{
		imageQualityMode = value;
	}

	internal bool Rendering()
	{
		return isRendering;
	}

	internal void SetRendering(bool value)
	{
		isRendering = value;
	}

	/// <summary>
	/// Adds a function that will be called to modify event data before rendering the image
	/// </summary>
	internal static void AddImageRenderHandler(ImageRenderEventHandler value)
	{
		ImageRenderHandler += value;
	}

	/// <summary>
	/// Removes a function that is called before rendering the image
	/// </summary>
	internal static void RemoveImageRenderHandler(ImageRenderEventHandler value)
	{
		ImageRenderHandler -= value;
	}

	/// <summary>
	/// Zero marks "not read", so a stored scale of zero calls ReadNumber again each time; Rotation
	/// and Zoom use the same pattern.
	/// </summary>
	internal float Scale()
	{
		if (scale == 0)
			scale = ReadNumber();
		return scale;
	}

	/// <summary>
	/// Resolves the name from the image dictionary. A name starting with '/' is then looked up,
	/// without the slash, in the current resources' sub-dictionary, and the parent resources are
	/// used only when that sub-dictionary is absent. For example, "/CS0" is looked up under the key
	/// "CS0".
	/// </summary>
	internal string ResolveDestination()
	{
		if (destination == null)
			destination = ResolveColorSpaceName(imageDic, true);

		// Null, empty and slashless names return as they are, with no resource lookup.
		if (string.IsNullOrEmpty(destination) || destination[0] != '/')
			return destination;

		if (resMr.GetResources() != null
			&& resMr.GetResources().Contains("")
			&& resMr.GetResources().Get("") is PdfDictionary)
		{
			PdfDictionary resources = resMr.GetResources().Get("") as PdfDictionary;
			if (resources.ContainsKey(destination.TrimStart(new char[] { '/' })))
			{
				// Wrapping the found value in a one-entry dictionary lets ResolveColorSpaceName
				// resolve it the same way it resolves the image dictionary.
				PdfDictionary dic = new PdfDictionary();
				dic.GetItems().Add(new PdfName(""), resources.GetValue(destination.TrimStart(new char[] { '/' })));
				destination = ResolveColorSpaceName(dic, true);
			}
			// Returns here even when the key is not found, so the parent resources are never
			// consulted once the current sub-dictionary exists.
			return destination;
		}

		if (resMr.GetParentResources() == null || !resMr.GetParentResources().Contains(""))
			return destination;

		PdfDictionary parentResources = null;
		// The parent entry may be a direct dictionary or a reference. Any other kind leaves
		// parentResources null and the name unchanged.
		if (resMr.GetParentResources().Get("") is PdfDictionary)
			parentResources = resMr.GetParentResources().Get("") as PdfDictionary;
		else if (resMr.GetParentResources().Get("") is PdfReference)
			parentResources = (resMr.GetParentResources().Get("") as PdfReference).GetObject() as PdfDictionary;

		if (parentResources != null && parentResources.ContainsKey(destination.TrimStart(new char[] { '/' })))
		{
			PdfDictionary dic = new PdfDictionary();
			dic.GetItems().Add(new PdfName(""), parentResources.GetValue(destination.TrimStart(new char[] { '/' })));
			destination = ResolveColorSpaceName(dic, true);
		}
		return destination;
	}

	internal int Rotation()
	{
		if (rotation == 0)
			rotation = ReadInteger();
		return rotation;
	}

	/// <summary>
	/// Reads an integer from a nested dictionary that may be direct or indirect. It returns 1 when
	/// the image dictionary, the nested dictionary or the key is missing.
	/// </summary>
	internal int ReadRotation()
	{
		PdfDictionary dic = null;
		if (imageDic == null)
			return 1;

		if (imageDic.GetValue("") is PdfReference)
			dic = (imageDic.GetValue("") as PdfReference).GetObject() as PdfDictionary;
		else if (imageDic.GetValue("") is PdfDictionary)
			dic = imageDic.GetValue("") as PdfDictionary;

		if (dic == null || !dic.ContainsKey(""))
			return 1;
		return (dic.GetValue("") as PdfNumber).IntValue;
	}

	/// <summary>
	/// Same lookup and same defaults as ReadRotation.
	/// </summary>
	internal int ReadRotationFallback()
	{
		PdfDictionary dic = null;
		if (imageDic == null)
			return 1;

		if (imageDic.GetValue("") is PdfReference)
			dic = (imageDic.GetValue("") as PdfReference).GetObject() as PdfDictionary;
		else if (imageDic.GetValue("") is PdfDictionary)
			dic = imageDic.GetValue("") as PdfDictionary;

		if (dic == null || !dic.ContainsKey(""))
			return 1;
		return (dic.GetValue("") as PdfNumber).IntValue;
	}

	internal string Label()
	{
		if (label == null)
			label = ReadColorSpaceName();
		return label;
	}

	internal void SetLabel(string value)
	{
		label = value;
	}

	internal string[] Values()
	{
		if (values == null)
			values = ReadNameArray();
		return values;
	}

	internal void SetValues(string[] value)
	{
		values = value;
	}

	/// <summary>
	/// Image Stream object containing binary Image data as Stream
	/// </summary>
	public MemoryStream Data()
	{
		// The first call decodes the image dictionary as a PdfStream and caches the result. The
		// returned cast requires the cached stream, including one given to SetData, to be a
		// MemoryStream.
		if (imageStream == null)
			imageStream = (imageDic as PdfStream).GetDecodedStream();

		return (MemoryStream)imageStream;
	}

	public void SetData(MemoryStream value)
	{
		imageStream = value;
	}

	internal float Zoom()
	{
		if (zoomFactor == 0)
			zoomFactor = ReadFloat();
		return zoomFactor;
	}

	internal PdfObject GetImageResource()
	{
		return null;
	}

	/// <summary>
	/// hasImage is only ever set to true and never cleared, so after one positive result every
	/// later call returns true.
	/// </summary>
	internal bool DetectImageData()
	{
		PdfDictionary dic = imageDic;
		if (dic.GetValue("") != null)
		{
			if (dic.GetValue("") is PdfBoolean && (dic.GetValue("") as PdfBoolean).Value)
				hasImage = true;
			if (dic.GetValue("") is PdfStringObject && (dic.GetValue("") as PdfStringObject).Value == "")
				hasImage = true;
		}
		if (dic.GetValue("") != null)
		{
			if (dic.GetValue("") is PdfBoolean && (dic.GetValue("") as PdfBoolean).Value)
				hasImage = true;
			if (dic.GetValue("") is PdfStringObject && (dic.GetValue("") as PdfStringObject).Value == "")
				hasImage = true;
		}
		return hasImage;
	}

	internal bool Transparent()
	{
		return isTransparent;
	}

	internal void SetTransparent(bool value)
	{
		isTransparent = value;
	}

	/// <summary>
	/// Initializes a new instance of <code>ImageDecoder2</code> class.
	/// </summary>
	public ImageDecoder2()
	{
	}

	/// <summary>
	/// Initializes a new instance of <code>ImageDecoder2</code> class with the specified
	/// decode context and image dictionary.
	/// </summary>
	/// <param name="resMr">Decode context</param>
	/// <param name="imageDic">Image dictionary that contains the image information</param>
	public ImageDecoder2(DecodeContext resMr, PdfObject imageDic)
	{
		// A non-dictionary object leaves imageDic null, so ReadRotation returns 1 and Data would
		// fail.
		this.imageDic = imageDic as PdfDictionary;
		this.resMr = resMr;
	}

	/// <summary>
	/// Gets images the rendering
	/// </summary>
	/// <returns></returns>
	public Image RenderPreview()
	{
		return RenderImage(false);
	}

	/// <summary>
	/// Gets the image rendering
	/// </summary>
	/// <param name="isColormap">Determine if color map</param>
	/// <returns>Image</returns>
	public Image RenderImage(bool isColormap)
	{
		isRendering = false;
		ImageRenderEventArgs e = new ImageRenderEventArgs(this);
		Image originalImage = null;
		Image rtn;
		try
		{
			if (ImageRenderHandler != null)
			{
				ImageRenderHandler(null, e);
				// The handler must leave a readable image stream in e.ImageStream, or FromStream
				// throws and the catch returns null.
				rtn = Image.FromStream(e.ImageStream);
			}
			else
			{
				Stream ims = GetDecodedStream();
				// Rewinds the stream, because DecodeBitmap reads from the current position.
				ims.Position = 0;
				originalImage = DecodeBitmap(ims);

				// The stream is closed only after DecodeBitmap succeeds, so it stays open for the
				// FromStream and DecodeStream fallbacks.
				if (originalImage != null)
					ims.Close();

				// The fallback needs a non-empty label and a matching last entry in Values. An
				// empty Values array makes the index -1, which throws, and the catch then returns
				// null.
				if (originalImage == null && Label().Length > 0 && Values()[Values().Length - 1] == "")
				{
					originalImage = Image.FromStream(ims);
					if (GetImageResource() != null && GetImageResource() is PdfStream)
					{
						ImageDecoder2 resourceDecoder = new ImageDecoder2(resMr, GetImageResource());
						Image resourceImage = resourceDecoder.RenderPreview();
						// The resource image replaces the original only when it is strictly larger
						// in both width and height.
						if (resourceImage.Width > originalImage.Width && resourceImage.Height > originalImage.Height)
							originalImage = resourceImage;
					}
				}

				if (originalImage == null)
					originalImage = DecodeStream(ims, isColormap);

				if (originalImage != null)
				{
					bool resizeImage = false;
					double bpp = GetBytesPerPixel(originalImage.PixelFormat);
					// The threshold is 50 × 1024 × 1024 = 52,428,800. For example, 4000 × 4000
					// pixels at 4 bytes per pixel gives 64,000,000, which is over it and forces a
					// collection. The image itself is returned unchanged.
					if (originalImage.Width * originalImage.Height * bpp > (1024 * 1024 * 50))   //big image 
					{
						resizeImage = true;
					}

					if (resizeImage)
						GC.Collect();
				}

				rtn = originalImage;
			}
			return rtn;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Save the image to specified path
	/// </summary>
	/// <param name="img">Image</param>
	private void SaveAndOpenImage(Image img)
	{
		// Saves the image under a name built from the literal and the index, then opens that file
		// with the shell. Every failure is swallowed.
		int index = 11;
		try
		{  
			img.Save("LanvoDex.Exporting.XPS.Schema" + index);
			System.Diagnostics.Process.Start("LanvoDex.Exporting.XPS.Schema" + index);
		}
		catch
		{
		}
	}
}
