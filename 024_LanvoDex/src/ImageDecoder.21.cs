/*
 * Turns a PDF image object into a System.Drawing Image. A decoder is built from a color source and
 * the image's dictionary, and its properties read entries from that dictionary on first access and
 * cache them in fields. RenderImage lets a registered static handler supply the image bytes.
 * Otherwise it decodes the stream and tries DecodeStream, then Image.FromStream when the last
 * filter name matches, then the other DecodeImage overload.
 */
using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using LanvoDex.Exceptions;
using System.Security.Cryptography;
using LanvoDex.General.Render;
using LanvoDex.Actions;
using LanvoDex.Graphics.Filter;
using LanvoDex.General.Paths;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ICC;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.ImageAttrib;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
	private ImageQualityMode imageQuality;

	private ColorSource source;

	/// <summary>
	/// Shared by every instance: while any handler is registered, RenderImage skips its own
	/// decoding and loads whatever stream the handler puts on the event arguments.
	/// </summary>
	private static ImageRenderEventHandler imageRendering;

	private string resourceKey;

	private float scale;

	private PdfDictionary dictionary;

	private string filterName;

	private string[] filterNames;

	private Stream imageStream;

	private bool hasTransparency;

	private float imageDpi;

	private byte[] imageBytes;

	private byte[] maskBytes;

	private int imageWidth;

	private int imageHeight;

	private int colorComponents;

	private bool isMask;

	private bool isIndexed;

	private bool skipRendering;

	private PDFColorSpace colorSpace;

	private float[] decodeValues;

	private PDFFunction function;

	private PDFColorSpace baseColorSpace;

	private bool isInverted;

	internal bool canRender = true;

	private bool isInterpolated;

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

	internal bool SkipRendering
	{
		get
		{
			return skipRendering;
		}
		set
		{
			skipRendering = value;
		}
	}

	internal static void AddImageRenderingHandler(ImageRenderEventHandler A_0)
	{
		imageRendering += A_0;
	}

	internal static void RemoveImageRenderingHandler(ImageRenderEventHandler A_0)
	{
		imageRendering -= A_0;
	}

	internal float Scale
	{
		get
		{
			// Zero marks "not yet read", so if ReadNumber yields 0 it is read again on every
			// access instead of being cached.
			if (scale == 0f)
			{
				scale = ReadNumber();
			}
			return scale;
		}
	}

	/// <summary>
	/// Resolves the key from the dictionary once, then returns keys not starting with '/'
	/// unchanged. For a key such as "/Im1", it looks up "Im1" in a resource subdictionary, wraps
	/// the match in a new one-entry dictionary under the same key, and resolves again, replacing
	/// the cached key.
	/// </summary>
	internal string ResolveResourceKey()
	{
		if (resourceKey == null)
		{
			resourceKey = ResolveName(dictionary, true);
		}
		if (string.IsNullOrEmpty(resourceKey) || resourceKey[0] != '/')
		{
			return resourceKey;
		}
		// When the source's own resources hold this subdictionary, they decide alone: a missed
		// lookup returns the key without consulting the page resources.
		if (source.GetResources() != null && source.GetResources().ContainsKey(PdfNamedAction.b("", 6)) && source.GetResources().GetValue(PdfNamedAction.b("", 6)) is PdfDictionary)
		{
			PdfDictionary pdfDictionary = source.GetResources().GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
			if (pdfDictionary.ContainsKey(resourceKey.TrimStart('/')))
			{
				PdfDictionary pdfDictionary2 = new PdfDictionary();
				pdfDictionary2.GetItems().Add(new PdfName(PdfNamedAction.b("", 6)), pdfDictionary.GetValue(resourceKey.TrimStart('/')));
				resourceKey = ResolveName(pdfDictionary2, true);
			}
			return resourceKey;
		}
		if (source.GetPageResources() != null && source.GetPageResources().ContainsKey(PdfNamedAction.b("", 6)))
		{
			PdfDictionary pdfDictionary = null;
			// The page entry may be a direct dictionary or an indirect reference resolved through
			// GetObject; any other type leaves the key unchanged.
			if (source.GetPageResources().GetValue(PdfNamedAction.b("", 6)) is PdfDictionary)
			{
				pdfDictionary = source.GetPageResources().GetValue(PdfNamedAction.b("", 6)) as PdfDictionary;
			}
			else if (source.GetPageResources().GetValue(PdfNamedAction.b("", 6)) is PdfReference)
			{
				pdfDictionary = (source.GetPageResources().GetValue(PdfNamedAction.b("", 6)) as PdfReference).GetObject() as PdfDictionary;
			}
			if (pdfDictionary != null && pdfDictionary.ContainsKey(resourceKey.TrimStart('/')))
			{
				PdfDictionary pdfDictionary2 = new PdfDictionary();
				pdfDictionary2.GetItems().Add(new PdfName(PdfNamedAction.b("", 6)), pdfDictionary.GetValue(resourceKey.TrimStart('/')));
				resourceKey = ResolveName(pdfDictionary2, true);
			}
		}
		return resourceKey;
	}

    internal int ColorComponents
    {
        get
        {
            // As with Scale, zero means unread, so a zero result is fetched again on each access.
            if (colorComponents == 0f)
            {
                colorComponents = GetIntEntry();
            }
            return colorComponents;
        }
    }

	internal string FilterName
	{
		get
		{
			if (filterName == null)
			{
				filterName = ReadBaseColorSpaceName();
			}
			return filterName;
		}
	}

    internal void SetFilterName(string A_0)
    {
        filterName = A_0;
    }

    internal string[] FilterNames
	{
		get
		{
			if (filterNames == null)
			{
				filterNames = ReadColorNames();
			}
			return filterNames;
		}
		set
		{
			filterNames = value;
		}
	}

	public MemoryStream ImageStream
	{
		get
		{
			if (imageStream == null)
			{
				// Decoding happens only once per decoder; if the dictionary is not a PdfStream
				// this throws, and RenderImage's catch turns that into a null image.
				imageStream = (dictionary as PdfStream).GetDecodedStream();
			}
			return (MemoryStream)imageStream;
		}
		set
		{
			imageStream = value;
		}
	}

	internal float ImageDpi
	{
		get
		{
			if (imageDpi == 0f)
			{
				imageDpi = GetFloatEntry();
			}
			return imageDpi;
		}
	}

	internal PdfObject GetImageObject()
	{
		return null;
	}

	internal bool HasTransparency
	{
		get
		{
			// The flag is only ever set to true here, so once an access finds a match later
			// accesses keep returning true.
			PdfDictionary pdfDictionary = dictionary;
			if (pdfDictionary.GetValue(PdfNamedAction.b("", 13)) != null)
			{
				if (pdfDictionary.GetValue(PdfNamedAction.b("", 13)) is PdfBoolean && ((PdfBoolean)pdfDictionary.GetValue(PdfNamedAction.b("", 13))).GetValue())
				{
					hasTransparency = true;
				}
				if (pdfDictionary.GetValue(PdfNamedAction.b("", 13)) is PdfString && ((PdfString)pdfDictionary.GetValue(PdfNamedAction.b("", 13))).Value == PdfNamedAction.b("", 13))
				{
					hasTransparency = true;
				}
			}
			if (pdfDictionary.GetValue(PdfNamedAction.b("", 13)) != null)
			{
				if (pdfDictionary.GetValue(PdfNamedAction.b("", 13)) is PdfBoolean && ((PdfBoolean)pdfDictionary.GetValue(PdfNamedAction.b("", 13))).GetValue())
				{
					hasTransparency = true;
				}
				if (pdfDictionary.GetValue(PdfNamedAction.b("", 13)) is PdfString && ((PdfString)pdfDictionary.GetValue(PdfNamedAction.b("", 13))).Value == PdfNamedAction.b("", 13))
				{
					hasTransparency = true;
				}
			}
			return hasTransparency;
		}
	}

	internal bool IsInterpolated
	{
		get
		{
			return isInterpolated;
		}
		set
		{
			isInterpolated = value;
		}
	}

	public ImageDecoder()
	{
	}

	public ImageDecoder(ColorSource A_0, PdfObject A_1)
	{
		// A non-dictionary object leaves the dictionary null, so later property reads on this
		// decoder fail.
		dictionary = A_1 as PdfDictionary;
		source = A_0;
	}

	public Image ToImage()
	{
		return RenderImage(false);
	}

	/// <summary>
	/// A_0 is passed only to the final fallback decoder; any exception on any path makes this
	/// return null rather than throw.
	/// </summary>
	public Image RenderImage(bool A_0)
	{
		Image image = null;
		Stream stream = null;
		try
		{
			// Cleared at the start of each render so a value left from an earlier call does not
			// carry over.
			skipRendering = false;
			ImageRenderEventArgs imageRenderEventArgs = new ImageRenderEventArgs(this);
			if (imageRendering != null)
			{
				// The handler gets a null sender and must fill ImageStream, otherwise
				// Image.FromStream throws and null is returned.
				imageRendering(null, imageRenderEventArgs);
				return Image.FromStream(imageRenderEventArgs.ImageStream);
			}
			stream = DecodeImage();
			stream.Position = 0L;
			image = DecodeStream(stream);
			// The length check on FilterName runs before FilterNames is indexed by its last
			// element.
			if (image == null && FilterName.Length > 0 && FilterNames[FilterNames.Length - 1] == PdfNamedAction.b("", 9))
			{
				image = Image.FromStream(stream);
				if (GetImageObject() != null && GetImageObject() is PdfStream)
				{
					ImageDecoder imageDecoder = new ImageDecoder(source, GetImageObject());
					Image image2 = imageDecoder.ToImage();
					// The replacement is kept only if it is strictly larger in both width and
					// height; e.g. 200×100 does not replace 150×100.
					if (image2.Width > image.Width && image2.Height > image.Height)
					{
						image = image2;
					}
				}
			}
			if (image == null)
			{
				image = DecodeImage(stream, A_0);
			}
		}
		catch (Exception)
		{
			return null;
		}
		return image;
	}

	private void SaveAndOpenImage(Image A_0)
	{
		try
		{
			A_0.Save(PdfNamedAction.b("", 18));
			Process.Start(PdfNamedAction.b("", 18));
		}
		catch (Exception)
		{
		}
	}
}
