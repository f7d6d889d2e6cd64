/*
 * Abstract base that turns fonts and images into named resources under a base URI and caches every
 * derived value so repeated requests return the same result. Images first go through a preparation
 * step cached per array, are then keyed together with their crop margins, and are stored once as
 * NamedResource objects. Fonts get a path key from a Guid built by HashBuilder, and a character
 * descriptor cached under that key, which EncodeString and FormatKeyList use to map code points.
 * Warnings go to the sink passed to the constructor.
 */
using System;
using System.Collections;
using System.Text;

internal abstract class ResourceWriter
{
	private readonly ImageFormatDetector imageDetector;

	private readonly string baseUri;

	private readonly WarningSink warningSink;

	/// <summary>
	/// Feeds MakeUniqueName: it starts at 0 and advances only when a new name is created.
	/// </summary>
	private int nameCounter;

	private readonly Hashtable uniqueNames = new Hashtable();

	private readonly StringBuilder encodeBuffer = new StringBuilder();

	private readonly Hashtable fontKeys = new Hashtable();

	private readonly DescriptorMap descriptors = new DescriptorMap();

	private readonly Hashtable preparedImages = new Hashtable();

	private readonly Hashtable resources = new Hashtable();

	/// <summary>
	/// Feeds NextResourceIndex, which increments before returning, so the first image index is 1.
	/// </summary>
	private int resourceCounter;

	private DocumentProperties options = new DocumentProperties();

	protected ResourceWriter(string baseUri, WarningSink warningSink)
	{
		int key = 11;
		// The sink is required because the image detector and ReportWarning both use it. baseUri
		// is not checked.
		if (warningSink == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("`\u0019\u001c]i{yzQ渇漇渔弯弯溌", key));
		}
		this.baseUri = baseUri;
		this.warningSink = warningSink;
		imageDetector = new ImageFormatDetector(100, warningSink, LanvoDex.General.Paper.Base.WarningSourceCore.Xps);
	}

	internal DocumentProperties Options()
	{
		return options;
	}

	internal void SetOptions(DocumentProperties value)
	{
		options = value;
	}

	internal DescriptorMap DescriptorCache()
	{
		return descriptors;
	}

	internal ImageFormatDetector Warnings()
	{
		return imageDetector;
	}

	protected Hashtable ResourceCache()
	{
		return resources;
	}

	internal virtual string GetKey(Document4 font)
	{
		string key = CreateFontKey(font);
		return key;
	}

	internal virtual NamedResource GetResource(byte[] imageData, CropMargins margins)
	{
		// Preparation runs before the key is computed, so the key reflects the prepared bytes and
		// the margins, not the caller's original array.
		imageData = PrepareImage(imageData);
		int key = CropMargins.ComputeKeyHash(imageData, margins);
		NamedResource resource = (NamedResource)resources[key];
		if (resource == null)
		{
			// The detector's second pass and the name and info lookups run only on a cache miss. A
			// later request with the same key returns the first resource, whatever bytes it
			// brings.
			imageData = imageDetector.ttv(imageData, margins);
			resource = new NamedResource(CreateImageName(imageData), ImageLoader.icu(imageData), imageData);
			resources[key] = resource;
		}
		return resource;
	}

	internal virtual void Reset()
	{
	}

	internal string MakeUniqueName(string name)
	{
		int key = 18;
		// Repeated names map to the name created the first time. For example, the first new name
		// is formatted with 0, and the second distinct name is formatted with 1.
		string text = (string)uniqueNames[name];
		if (text != null)
		{
			return text;
		}
		text = string.Format(LanvoDex.Actions.PdfNamedAction.b("darv\u001flysrtwXDX|\tv\u0001?z{<}||}[>Y@YX", key), nameCounter++);
		uniqueNames[name] = text;
		return text;
	}

	internal string EncodeString(Document4 font, string text)
	{
		ValueProvider descriptor = GetDescriptor(font);
		// Clears what the previous call left in the shared buffer.
		encodeBuffer.Length = 0;
		foreach (int codePoint in new CodePointEnumerable(text))
		{
			// Code points the descriptor cannot look up (negative result) are dropped silently, so
			// the output can be shorter than the input.
			if (descriptor.Lookup(codePoint) >= 0)
			{
				encodeBuffer.Append(BitUtil.absu(codePoint));
			}
		}
		return encodeBuffer.ToString();
	}

	internal string FormatKeyList(Document4 font, string text)
	{
		int key = 13;
		ValueProvider descriptor = GetDescriptor(font);
		StringBuilder stringBuilder = new StringBuilder();
		bool flag = false;
		foreach (int codePoint in new CodePointEnumerable(text))
		{
			// A code point rejected by absv gets one fixed text and does not set flag. Accepted
			// ones get their formatted lookup value.
			if (!BitUtil.absv(codePoint))
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("brA\u001fv", key));
				continue;
			}
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("r\u001fv", key), descriptor.Lookup(codePoint));
			flag = true;
		}
		if (stringBuilder.Length <= 0)
		{
			return "";
		}
		// Drops the last appended character. The earlier length check keeps this from running on
		// an empty builder.
		stringBuilder.Length--;
		// If every code point was rejected, the result is empty even though text was appended.
		if (flag)
		{
			return stringBuilder.ToString();
		}
		return "";
	}

	internal void ReportWarning(LanvoDex.General.Paper.Base.WarningTypeCore warningType, string message)
	{
		warningSink.__n5feceb66ffc86f38d952786c(warningType, LanvoDex.General.Paper.Base.WarningSourceCore.Xps, message);
	}

	private byte[] PrepareImage(byte[] imageData)
	{
		// The cache is keyed on the array's GetHashCode, so passing the same array instance again
		// reuses the prepared result.
		int hashCode = imageData.GetHashCode();
		byte[] array = (byte[])preparedImages[hashCode];
		if (array == null)
		{
			array = imageDetector.ttu(imageData);
			preparedImages[hashCode] = array;
		}
		return array;
	}

	private ValueProvider GetDescriptor(Document4 font)
	{
		string key = CreateFontKey(font);
		ValueProvider descriptor = (ValueProvider)descriptors[key];
		if (descriptor == null)
		{
			// The descriptor is built once per font key and then shared by EncodeString and
			// FormatKeyList.
			descriptor = font.ueh(false);
			descriptors[key] = descriptor;
		}
		return descriptor;
	}

	private string CreateImageName(byte[] imageData)
	{
		int key = 15;
		LanvoDex.General.Paper.Base.FileFormat format = ImageLoader.ico(imageData);
		string name = string.Format(LanvoDex.Actions.PdfNamedAction.b("r弧漉炽溫巠溯洣洤漍灌漍津漰漣漮弤弬怎怔", key), NextResourceIndex(), FormatNames.lbg(format));
		return CombinePath(name);
	}

	private string CreateFontKey(Document4 font)
	{
		int key = 17;
		// The cache is keyed on ufe() alone, although the Guid below also uses ued(). A font whose
		// ufe() value was already seen gets the stored key back.
		string text = (string)fontKeys[font.ufe()];
		if (text == null)
		{
			Guid guid = HashBuilder.aiwn(font.ufe(), font.ued());
			string guidText = guid.ToString(LanvoDex.Actions.PdfNamedAction.b("򊉉t핍\uf005ﮖ冯ー⫕毲毑桴噧墽嗵", key));
			text = CombinePath(string.Format(LanvoDex.Actions.PdfNamedAction.b("s\udedf\ue0b3⣺硺磞嶖⮔㙕棽殀海堂潷桾", key), guidText, LanvoDex.Actions.PdfNamedAction.b("򊘈t햋\uf031ﮩ冻ン⫬毥毼桬噦墳嗲", key)));
			// Add cannot hit a duplicate here because the null check above returned early for any
			// key already stored.
			fontKeys.Add(font.ufe(), text);
		}
		return text;
	}

	private string CombinePath(string name)
	{
		return UriHelper.ConcatWithSeparator(baseUri, name);
	}

	private int NextResourceIndex()
	{
		return ++resourceCounter;
	}
}
