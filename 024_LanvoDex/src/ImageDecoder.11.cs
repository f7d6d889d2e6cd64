/*
 * ImageDecoder reads the properties of a PDF image dictionary and turns the image data into a
 * System.Drawing Image, working with the draw state it was given. Most getters read their value on
 * first access and store it in a field, with zero or null meaning the value has not been read yet.
 * RenderImage first lets static ImageRendering handlers supply the image. Otherwise it decodes the
 * data stream and tries DecodeStream, then Image.FromStream when the last filter matches a given
 * name, then DecodeImage. Any exception during rendering makes it return null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;
using LanvoDex.Graphics;
using Actionss = LanvoDex.Actions;
using Grapffhicss = LanvoDex.Graphics;
using Utilitiess = LanvoDex.Utilities;

internal partial class ImageDecoder
{
	/// <summary>
	/// Static, so handlers added here apply to every instance; while any are attached, RenderImage
	/// takes the image from the handler's stream and does no decoding of its own.
	/// </summary>
	private static ImageRenderEventHandler imageRendering;
	internal bool isEnabled = true;
	private string filterName;
	private float scale;
	private PdfDictionary imageDictionary;
	private string filterValue;
	private string[] filters;
	private Stream imageStream;
	private bool hasAlpha;
	private float resolution;
	private byte[] dataBuffer;
	private byte[] palette;
	private int paletteSize;
	private int bitDepth;
	private int bitsPerComponent;
	private bool isPng;
	private bool ccittApplied;
	private bool isDecoded;
	private PDFColorSpace colorSpace;
	private float[] decodeArray;
	private PDFFunction function;
	private PDFColorSpace alternateColorSpace;
	private bool isDirectCopy;
	private bool interpolate;
	private ImageQualityMode imageQuality;
	/// <summary>
	/// Stays null when the parameterless constructor is used, and ImageName calls methods on it, so
	/// that getter needs the two-argument constructor.
	/// </summary>
	private IDrawState drawState=null; 

	internal ImageQualityMode ImageQuality
	{
		get
		{
			return imageQuality;
		}
		set
		{
			imageQuality = value;
		}
	}

	internal bool SkipRender
	{
		get
		{
			return isDecoded;
		}
		set
		{
			isDecoded = value;
		}
	}

	internal static event ImageRenderEventHandler ImageRendering
	{
		add
		{
			imageRendering += value;
		}
		remove
		{
			imageRendering -= value;
		}
	}

	internal float Scale
	{
		get
		{
			// Zero marks the value as unread, so a stored value of zero is read again on every
			// access.
			if (scale == 0)
			{
				scale = ReadFloatEntry2();
			}

			return scale;
		}
	}

	internal string ImageName
	{
		get
		{
			if (filterName == null)
			{
				filterName = ResolveColorSpaceName(imageDictionary, true);
			}

			// Only names beginning with '/' go on to the resource lookup; null, empty or other
			// names are returned as they are.
			if (string.IsNullOrEmpty(filterName) || filterName[0] != '/')
			{
				return filterName;
			}

			PdfDictionary t_resources = null;

			// Resources come from the brush first; only when the brush lacks the entry is the
			// effect tried, where the entry may be an inline dictionary or a reference resolved
			// through amal.
			if (drawState.Brush() != null && drawState.Brush().anxx(PdfNamedAction.b("", 5)) && drawState.Brush().anxy(PdfNamedAction.b("", 5)) is PdfDictionary)
			{
				t_resources = drawState.Brush().anxy(PdfNamedAction.b("", 5)) as PdfDictionary;
			}
			else if (drawState.Effect() != null && drawState.Effect().anxx(PdfNamedAction.b("", 5)))
			{
				if (drawState.Effect().anxy(PdfNamedAction.b("", 5)) is PdfDictionary)
				{
					t_resources = drawState.Effect().anxy(PdfNamedAction.b("", 5)) as PdfDictionary;
				}
				else if (drawState.Effect().anxy(PdfNamedAction.b("", 5)) is PdfReference)
				{
					t_resources = (drawState.Effect().anxy(PdfNamedAction.b("", 5)) as PdfReference).amal() as PdfDictionary;
				}
			}

			// The leading slash is trimmed for the lookup, so "/X" is looked up as "X". The found
			// value is wrapped in a new one-entry dictionary so ResolveColorSpaceName can resolve
			// it the same way as an image dictionary, and the result replaces the cached name.
			if (t_resources != null && t_resources.HasKey(filterName.TrimStart(new[] { '/' })))
			{
				PdfDictionary imageDic = new PdfDictionary();
				imageDic.Entries().Add(new PdfName2(PdfNamedAction.b("", 5)), t_resources.kjc(filterName.TrimStart(new[] { '/' })));
				filterName = this.ResolveColorSpaceName(imageDic, true);
			}
			return filterName;
		}
	}

	internal int BitsPerComponent
	{
		get
		{
			if (bitsPerComponent == 0)
			{
				bitsPerComponent = this.ReadIntEntry();
			}
			return bitsPerComponent;
		}
	}

	/// <summary>
	/// Returns 1 when there is no image dictionary, when the entry is neither a reference nor a
	/// dictionary, or when the nested dictionary lacks the same key; otherwise it returns the
	/// nested number.
	/// </summary>
	internal int GetComponentCount()
	{
		PdfDictionary t_image = null;
		if (imageDictionary == null)
		{
			return 1;
		}
		if (imageDictionary.kjc(PdfNamedAction.b("", 11)) is PdfReference)
		{
			t_image = (imageDictionary.kjc(PdfNamedAction.b("", 11)) as PdfReference).amal() as PdfDictionary;
		}
		else if (imageDictionary.kjc(PdfNamedAction.b("", 11)) is PdfDictionary)
		{
			t_image = imageDictionary.kjc(PdfNamedAction.b("", 11)) as PdfDictionary;
		}
		if (t_image != null && t_image.HasKey(PdfNamedAction.b("", 11)))
			return (t_image.kjc(PdfNamedAction.b("", 11)) as PdfNumber).aeea();
		return 1;
	}

	/// <summary>
	/// Follows the same steps as GetComponentCount but with a different key.
	/// </summary>
	internal int GetColorComponentCount()
	{
		PdfDictionary t_image = null;
		if (imageDictionary == null)
		{
			return 1;
		}
		if (imageDictionary.kjc(PdfNamedAction.b("", 5)) is PdfReference)
		{
			t_image = (imageDictionary.kjc(PdfNamedAction.b("", 5)) as PdfReference).amal() as PdfDictionary;
		}
		else if (imageDictionary.kjc(PdfNamedAction.b("", 5)) is PdfDictionary)
		{
			t_image = imageDictionary.kjc(PdfNamedAction.b("", 5)) as PdfDictionary;
		}
		if (t_image != null && t_image.HasKey(PdfNamedAction.b("", 5)))
			return (t_image.kjc(PdfNamedAction.b("", 5)) as PdfNumber).aeea();
		return 1;
	}

	internal string FilterName
	{
		get
		{
			if (filterValue == null)
			{
				filterValue = ReadColorSpaceName();
			}
			return filterValue;
		}
		set
		{
			filterValue = value;
		}
	}

	internal string[] Filters
	{
		get
		{
			if (filters == null)
			{
				filters = ReadStringArray();
			}
			return filters;
		}
		set
		{
			filters = value;
		}
	}

	internal bool IsPng
	{
		get
		{
			// A Png stream format sets the field to true, and this overrides any false value given
			// to the setter.
			if (imageDictionary is PdfStream && (imageDictionary as PdfStream).GetImageFormat() == Grapffhicss.PdfImageFormat.Png)
			{
				isPng = true;
			}
			return isPng;
		}
		set
		{
			isPng = value;
		}
	}

	/// <summary>
	/// The getter casts to MemoryStream, so any stream given to the setter must be a MemoryStream.
	/// </summary>
	public MemoryStream ImageStream
	{
		get
		{
			if (imageStream == null)
			{
				imageStream = (imageDictionary as PdfStream).GetDataStream();
			}
			return (MemoryStream)imageStream;
		}
		set
		{
			imageStream = value;
		}
	}

	internal float Resolution
	{
		get
		{
			if (resolution == 0)
			{
				resolution = this.ReadFloatEntry();
			}
			return  resolution;
		}
	}

	internal PdfObject2 Source
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// hasAlpha is set true when the entry is a true boolean or a string equal to the given name.
	/// It is never reset to false, so after one true result later calls also return true.
	/// </summary>
	internal bool DetermineAlpha()
	{
		PdfDictionary t_imageDictionary = imageDictionary;
		if (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) != null)
		{
			if (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) is PdfBoolean && (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) as PdfBoolean).abxd())
			{
				hasAlpha = true;
			}
			else if (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) is PdfString && (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) as PdfString).mqn() == PdfNamedAction.b("", 8))
			{
				hasAlpha = true;
			}
		}
		if (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) != null)
		{
			if (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) is PdfBoolean && (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) as PdfBoolean).abxd())
			{
				hasAlpha = true;
			}
			else if (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) is PdfString && (t_imageDictionary.kjc(PdfNamedAction.b("", 8)) as PdfString).mqn() == PdfNamedAction.b("", 8))
			{
				hasAlpha = true;
			}
		}
		return hasAlpha;
	}

	internal bool Interpolate
	{
		get
		{
			return interpolate;
		}
		set
		{
			interpolate = value;
		}
	}

	public ImageDecoder()
	{
	}

	public ImageDecoder(IDrawState state, PdfObject2 source)
	{
		// A source that is not a dictionary leaves imageDictionary null; the component counts then
		// return 1, but DetermineAlpha and ImageStream need a dictionary.
		imageDictionary = source as PdfDictionary;
		drawState = state;
	}

	public Image GetImage()
	{
		return this.RenderImage(false);
	}

	public Image RenderImage(bool decodeFlag)
	{
		Image roundthImage = null;
		Stream streamctedImage = null;
		try
		{
			isDecoded = false;

			// The event arguments carry this decoder, so handlers can read its properties.
			ImageRenderEventArgs e = new ImageRenderEventArgs(this);

			if (imageRendering != null)
			{
				// Handlers are called with a null sender, and the stream they set in the arguments
				// is used directly.
				imageRendering(null, e);
				return Image.FromStream(e.ImageStream);
			}

			streamctedImage = DecodeImageStream();
			// Rewinds the decoded stream so DecodeStream reads it from the start.
			streamctedImage.Position = 0;
			roundthImage = DecodeStream(streamctedImage);

			// The stream is closed only when DecodeStream succeeds, because the fallbacks below
			// still read from it.
			if (roundthImage != null)
			{
				streamctedImage.Close();
			}
			else if (FilterName.Length > 0 && Filters[Filters.Length - 1] == PdfNamedAction.b("", 8))
			{
				roundthImage = Image.FromStream(streamctedImage);

				if (Source != null && Source is PdfStream)
				{
					ImageDecoder verticalImgImpl = new ImageDecoder(drawState, Source);

					Image verticalImage = verticalImgImpl.GetImage();

					// The second image replaces the first only when it is larger in both width and
					// height.
					if ((verticalImage.Width > roundthImage.Width) && (verticalImage.Height > roundthImage.Height))
					{
						roundthImage = verticalImage;
					}
				}
			}

			if (roundthImage == null)
			{
				roundthImage = DecodeImage(streamctedImage, decodeFlag);
			}

			if (roundthImage != null)
			{
				bool isSimilarStream = false;
				double streamAleaLength = GetPixelFormatFactor(roundthImage.PixelFormat);

				// The limit is 52,428,800. For example, 4000 by 4000 pixels with a factor of 4
				// gives 64,000,000, which exceeds it and triggers a collection.
				if (roundthImage.Width * roundthImage.Height * streamAleaLength > 50 * 1024 * 1024)
				{
					isSimilarStream = true;
				}

				if (isSimilarStream)
				{
					GC.Collect();
				}
			}

			return roundthImage;
		}
		catch (Exception)
		{
			return null;
		}
	}

	private void SaveAndOpenImage(Image image)
	{
		// Errors from saving or starting the process are swallowed.
		try
		{
			image.Save(PdfNamedAction.b("", 1));
			System.Diagnostics.Process.Start(PdfNamedAction.b("", 1));
		}
		catch (Exception) {}
	}
}
