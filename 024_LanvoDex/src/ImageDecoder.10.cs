/*
 * Wraps a PDF image object and the page style it sits on, and turns that image into a
 * System.Drawing.Image. Most properties read entries from the image dictionary on first use and
 * cache them in the private fields at the end, with null or zero marking a value not yet computed.
 * GetImage either hands the work to a subscriber of the static ImageRender event or decodes the
 * stream itself, trying LoadImage, then a direct GDI+ load, then DecodeImage. The parameterless
 * constructor leaves both the image dictionary and the page style null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageDecoder
{
	internal LanvoDex.General.Render.ImageQualityMode QualityMode
	{
		get
		{
			return this.qualityMode;
		}
		set
		{
			this.qualityMode = value;
		}
	}

	internal bool IsComplete
	{
		get
		{
			return this.isComplete;
		}
		set
		{
			this.isComplete = value;
		}
	}

	/// <summary>
	/// Static, so one subscriber takes over rendering for every decoder instance; GetImage raises
	/// it with a null sender and reads the result from the args' ImageStream.
	/// </summary>
	internal static event LanvoDex.General.Render.ImageRenderEventHandler ImageRender;

	internal float NumberResource
	{
		get
		{
			// Zero doubles as the "not computed" marker, so a computed result of 0 makes
			// GetNumberResource run again on every read.
			if (this.numberResource == 0f)
			{
				this.numberResource = this.GetNumberResource();
			}
			return this.numberResource;
		}
	}

	internal string ColorSpaceName
	{
		get
		{
			if (this.colorSpaceName == null)
			{
				this.colorSpaceName = this.ResolveColorSpaceName(this.imageDictionary, true);
			}
			// Null or empty results, and names without a leading slash, are returned as they are;
			// only slash-prefixed names go on to a resource lookup.
			if (string.IsNullOrEmpty(this.colorSpaceName))
			{
				return this.colorSpaceName;
			}
			if (this.colorSpaceName[0] != '/')
			{
				return this.colorSpaceName;
			}
			// For example "/CS0" gives the key "CS0"; TrimStart removes every leading slash, not
			// just one.
			string key = this.colorSpaceName.TrimStart('/');
			// The page content is consulted first, and when its entry is a PdfDictionary the
			// background is never checked, even if the key is missing there.
			if (this.pageStyle.Content != null && this.pageStyle.Content.anxj(LanvoDex.Actions.PdfNamedAction.b("", 10)) && this.pageStyle.Content.anxk(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfDictionary)
			{
				PdfDictionary contentResources = this.pageStyle.Content.anxk(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
				if (contentResources.ContainsKey2(key))
				{
					// The found entry is put into a fresh one-entry dictionary so
					// ResolveColorSpaceName can resolve it the same way it resolves the image
					// dictionary; the result overwrites the cache.
					PdfDictionary wrapper = new PdfDictionary();
					wrapper.GetDictionary().Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 10)), contentResources.kiu(key));
					this.colorSpaceName = this.ResolveColorSpaceName(wrapper, true);
				}
				return this.colorSpaceName;
			}
			if (this.pageStyle.Background != null && this.pageStyle.Background.anxj(LanvoDex.Actions.PdfNamedAction.b("", 10)))
			{
				PdfDictionary backgroundResources = null;
				// The background entry may be a direct dictionary or an IndirectReference to one;
				// anything else leaves backgroundResources null and the cached name is returned
				// unchanged.
				if (this.pageStyle.Background.anxk(LanvoDex.Actions.PdfNamedAction.b("", 10)) is PdfDictionary)
				{
					backgroundResources = this.pageStyle.Background.anxk(LanvoDex.Actions.PdfNamedAction.b("", 10)) as PdfDictionary;
				}
				else if (this.pageStyle.Background.anxk(LanvoDex.Actions.PdfNamedAction.b("", 10)) is IndirectReference)
				{
					backgroundResources = (this.pageStyle.Background.anxk(LanvoDex.Actions.PdfNamedAction.b("", 10)) as IndirectReference).GetInnerObject() as PdfDictionary;
				}
				if (backgroundResources != null && backgroundResources.ContainsKey2(key))
				{
					PdfDictionary wrapper = new PdfDictionary();
					wrapper.GetDictionary().Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 10)), backgroundResources.kiu(key));
					this.colorSpaceName = this.ResolveColorSpaceName(wrapper, true);
				}
			}
			return this.colorSpaceName;
		}
	}

	internal int IntEntry
	{
		get
		{
			if (this.intEntry == 0)
			{
				this.intEntry = this.ReadIntEntry();
			}
			return this.intEntry;
		}
	}

	internal int PrimaryParameter
	{
		get
		{
			// Returns 1 when there is no dictionary, when the entry is missing or is neither a
			// dictionary nor a reference to one, and when the nested entry is absent.
			if (this.imageDictionary == null)
			{
				return 1;
			}
			PdfDictionary parameters = null;
			// The entry may be stored directly or behind an IndirectReference, so both forms are
			// unwrapped to a PdfDictionary before the nested lookup.
			if (this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 8)) is IndirectReference)
			{
				parameters = ((this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 8)) as IndirectReference).GetInnerObject() as PdfDictionary);
			}
			else if (this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 8)) is PdfDictionary)
			{
				parameters = (this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfDictionary);
			}
			if (parameters != null && parameters.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 8)))
			{
				return (parameters.kiu(LanvoDex.Actions.PdfNamedAction.b("", 8)) as PdfNumber).aeds();
			}
			return 1;
		}
	}

	internal int SecondaryParameter
	{
		get
		{
			// Same lookup shape and defaults as PrimaryParameter, applied to a different entry.
			if (this.imageDictionary == null)
			{
				return 1;
			}
			PdfDictionary parameters = null;
			if (this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 1)) is IndirectReference)
			{
				parameters = ((this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 1)) as IndirectReference).GetInnerObject() as PdfDictionary);
			}
			else if (this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfDictionary)
			{
				parameters = (this.imageDictionary.kiu(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary);
			}
			if (parameters != null && parameters.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 1)))
			{
				return (parameters.kiu(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfNumber).aeds();
			}
			return 1;
		}
	}

	internal string ResourceName
	{
		get
		{
			if (this.resourceName == null)
			{
				this.resourceName = this.GetResourceName();
			}
			return this.resourceName;
		}
		set
		{
			this.resourceName = value;
		}
	}

	internal string[] NameArray
	{
		get
		{
			if (this.nameArray == null)
			{
				this.nameArray = this.GetNameArray();
			}
			return this.nameArray;
		}
		set
		{
			this.nameArray = value;
		}
	}

	internal bool IsPng
	{
		get
		{
			// Once set to true here it stays true; the setter can clear it, but the next read sets
			// it again if the stream's ImageFormat is Png.
			if (this.imageDictionary is PdfStream && (this.imageDictionary as PdfStream).ImageFormat == LanvoDex.Graphics.PdfImageFormat.Png)
			{
				this.isPng = true;
			}
			return this.isPng;
		}
		set
		{
			this.isPng = value;
		}
	}

	public System.IO.MemoryStream DataStream
	{
		get
		{
			// Requires the image dictionary to be a PdfStream, and the value returned by the cast
			// must be a MemoryStream or the getter throws InvalidCastException.
			if (this.dataStream == null)
			{
				this.dataStream = (this.imageDictionary as PdfStream).Stream;
			}
			return (System.IO.MemoryStream)this.dataStream;
		}
		set
		{
			this.dataStream = value;
		}
	}

	internal float FloatEntry
	{
		get
		{
			if (this.floatEntry == 0f)
			{
				this.floatEntry = this.ReadFloatEntry();
			}
			return this.floatEntry;
		}
	}

	internal PdfObject SourceObject
	{
		get
		{
			return null;
		}
	}

	internal bool IsMask
	{
		get
		{
			// Requires imageDictionary to be non-null. The flag is only ever raised here, when the
			// entry is a true boolean or a matching string, and is never reset to false.
			PdfDictionary dictionary = this.imageDictionary;
			string key = LanvoDex.Actions.PdfNamedAction.b("", 8);
			if (dictionary.kiu(key) != null)
			{
				if (dictionary.kiu(key) is PdfBooleanObject && (dictionary.kiu(key) as PdfBooleanObject).abwv())
				{
					this.isMask = true;
				}
				if (dictionary.kiu(key) is PdfString && (dictionary.kiu(key) as PdfString).mqm() == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					this.isMask = true;
				}
			}
			if (dictionary.kiu(key) != null)
			{
				if (dictionary.kiu(key) is PdfBooleanObject && (dictionary.kiu(key) as PdfBooleanObject).abwv())
				{
					this.isMask = true;
				}
				if (dictionary.kiu(key) is PdfString && (dictionary.kiu(key) as PdfString).mqm() == LanvoDex.Actions.PdfNamedAction.b("", 8))
				{
					this.isMask = true;
				}
			}
			return this.isMask;
		}
	}

	internal bool Inverted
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

	public ImageDecoder()
	{
	}

	public ImageDecoder(IPageStyle pageStyle, PdfObject source)
	{
		// A source that is not a PdfDictionary leaves imageDictionary null, so PrimaryParameter
		// and SecondaryParameter return 1 and IsMask throws.
		this.imageDictionary = (source as PdfDictionary);
		this.pageStyle = pageStyle;
	}

	public System.Drawing.Image GetImage()
	{
		return this.GetImage(false);
	}

	public System.Drawing.Image GetImage(bool decodeOption)
	{
		System.Drawing.Image result;
		System.IO.Stream stream = null;
		try
		{
			// Cleared before decoding starts, so a caller polling IsComplete does not see the
			// state from a previous call.
			this.isComplete = false;
			LanvoDex.General.Render.ImageRenderEventArgs imageRenderEventArgs = new LanvoDex.General.Render.ImageRenderEventArgs(this);
			if (ImageDecoder.ImageRender != null)
			{
				ImageDecoder.ImageRender(null, imageRenderEventArgs);
				result = System.Drawing.Image.FromStream(imageRenderEventArgs.ImageStream);
			}
			else
			{
				stream = this.GetDecodedStream();
				// Rewound because GetDecodedStream may leave the position at the end of the data,
				// and LoadImage reads from the current position.
				stream.Position = 0L;
				System.Drawing.Image image = this.LoadImage(stream);
				if (image != null)
				{
					stream.Close();
				}
				// Fallback when LoadImage gives nothing: with a non-empty ResourceName whose last
				// NameArray entry matches a fixed name, GDI+ reads the stream directly.
				if (image == null && this.ResourceName.Length > 0 && this.NameArray[this.NameArray.Length - 1] == LanvoDex.Actions.PdfNamedAction.b("", 4))
				{
					image = System.Drawing.Image.FromStream(stream);
					if (this.SourceObject != null && this.SourceObject is PdfStream)
					{
						ImageDecoder decoder = new ImageDecoder(this.pageStyle, this.SourceObject);
						System.Drawing.Image image2 = decoder.GetImage();
						if (image2.Width > image.Width && image2.Height > image.Height)
						{
							image = image2;
						}
					}
				}
				// Last resort: DecodeImage does the decoding itself, and decodeOption is passed
				// only on this path.
				if (image == null)
				{
					image = this.DecodeImage(stream, decodeOption);
				}
				if (image != null)
				{
					bool flag = false;
					double bytesPerPixel = this.GetBytesPerPixel(image.PixelFormat);
					// The threshold is 52,428,800 bytes; for example 4000 x 4000 at 4 bytes per
					// pixel is 64,000,000 and forces a collection, while 3000 x 3000 at 4 is
					// 36,000,000 and does not.
					if (image.Width * image.Height * bytesPerPixel > 5.24288E+07)
					{
						flag = true;
					}
					if (flag)
					{
						System.GC.Collect();
					}
				}
				result = image;
			}
		}
		catch (System.Exception)
		{
			// Any failure, including one thrown by an ImageRender handler or by Image.FromStream,
			// makes the result null instead of propagating.
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Saves the image under a fixed path from PdfNamedAction.b and opens that file with the shell;
	/// any error is swallowed.
	/// </summary>
	private void ShowImage(System.Drawing.Image image)
	{
		try
		{
			image.Save(LanvoDex.Actions.PdfNamedAction.b("", 9));
			System.Diagnostics.Process.Start(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		catch (System.Exception)
		{
		}
	}

	private LanvoDex.General.Render.ImageQualityMode qualityMode;

	private IPageStyle pageStyle;

	/// <summary>
	/// Null means not resolved yet. After a resource lookup it holds the resolved name, not the
	/// original slash-prefixed one.
	/// </summary>
	private string colorSpaceName;

	private float numberResource;

	internal bool isEnabled = true;

	private PdfDictionary imageDictionary;

	private string resourceName;

	private string[] nameArray;

	/// <summary>
	/// Held as a Stream but read back through DataStream as a MemoryStream.
	/// </summary>
	private System.IO.Stream dataStream;

	private bool isMask;

	private float floatEntry;

	private byte[] primaryBuffer;

	private byte[] secondaryBuffer;

	private int primaryCount;

	private int secondaryCount;

	private int intEntry;

	private bool isPng;

	private bool ccittDecoded;

	private bool isComplete;

	private LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace;

	private float[] floatValues;

	private LanvoDex.General.Render.Function.PDFFunction function;

	private LanvoDex.General.Render.ColorSpace.PDFColorSpace secondaryColorSpace;

	private bool isFallback;

	private bool inverted;
}
