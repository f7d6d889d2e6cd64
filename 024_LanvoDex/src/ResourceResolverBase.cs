/*
 * Maps packaging parts and embedded resource bytes to names and paths under basePath, caching each
 * result in a Hashtable so a repeated request reuses the first answer. LoadPart runs input bytes
 * through the FormatDetector twice: first through a cache of normalized arrays, then after a hash
 * lookup in ResultCache. It then builds a CachedPart with a numbered resource path. Part names
 * come from a Guid derived from the part, and GetPartInfo memoizes per-part info for the two
 * character-code methods. Warnings go to the IBrushSource given at construction.
 */
using System;
using System.Collections;
using System.Text;

internal abstract class ResourceResolverBase {
	private readonly FormatDetector reader;
	private readonly string basePath;
	private readonly IBrushSource warningSource;
	private readonly Hashtable uniqueNames;
	private readonly StringBuilder charCodeBuilder;
	private readonly Hashtable partNames;
	private readonly PartTable parts;
	private readonly Hashtable normalizedData;
	private readonly Hashtable resultCache;
	/// <summary>
	/// Next index for GetUniqueName; starts at 0.
	/// </summary>
	private int nameCounter;

	private ResolverState context = new ResolverState();
	/// <summary>
	/// Last index handed out by NextResourceIndex; starts at 0, so the first resource gets 1.
	/// </summary>
	private int resourceCounter;

	protected ResourceResolverBase(string basePath, IBrushSource warningSource) {
		uniqueNames = new Hashtable();
		charCodeBuilder = new StringBuilder();
		partNames = new Hashtable();
		parts = new PartTable();
		normalizedData = new Hashtable();
		resultCache = new Hashtable();
		// Only warningSource is checked; basePath may be null and is passed unchanged to
		// UriHelper.JoinPaths.
		if (warningSource == null) {
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		this.basePath = basePath;
		this.warningSource = warningSource;
		reader = new FormatDetector(100, warningSource, LanvoDex.General.Paper.Base.WarningSourceCore.Xps);
	}

	internal ResolverState Context {
		get {
			return context;
		}
		set {
			context = value;
		}
	}

	internal PartTable Parts {
		get {
			return parts;
		}
	}

	internal FormatDetector Reader {
		get {
			return reader;
		}
	}

	protected Hashtable ResultCache {
		get {
			return resultCache;
		}
	}

	internal virtual string ResolvePartName(PartUri part) {
		string name = GetPartName(part);
		return name;
	}

	internal virtual CachedPart LoadPart(byte[] data, HashProvider hashProvider) {
		data = NormalizeData(data);
		// The cache key comes from the normalized bytes before wns transforms them, so the lookup
		// uses the earlier form while the stored CachedPart holds the transformed data.
		int key = HashProvider.adtv(data, hashProvider);
		CachedPart part = (CachedPart)resultCache[key];

		if (part == null) {
			data = reader.wns(data, hashProvider);
			part = new CachedPart(CreateResourcePath(data), PaperFormatLoader.LoadImageBytes(data), data);

			resultCache[key] = part;
		}

		return part;
	}

	/// <summary>
	/// Does nothing here; subclasses may override it.
	/// </summary>
	internal virtual void Flush() {
	}

	internal string GetUniqueName(string key) {
		string name;
		int index;

		name = (string)uniqueNames[key];

		if (name != null) {
			return name;
		}

		string format = LanvoDex.Actions.PdfNamedAction.b("", 12);
		// Post-increment: the first new key gets index 0 and the second gets 1, while a key seen
		// before returns its stored name without advancing the counter.
		nameCounter = (index = nameCounter) + 1;
		
		name = string.Format(format, index);

		uniqueNames[key] = name;

		return name;
	}

	internal string AppendCharCodes(PartUri part, string text) {
		PartInfo info = GetPartInfo(part);
		// The builder is shared and cleared on each call, and ToString copies the result out
		// before returning.
		charCodeBuilder.Length = 0;

		foreach (int code in new CharEnumerable(text)) {
			// Only codes for which the part info lookup returns zero or more are converted and
			// kept; the rest are dropped.
			if (info.__n7902699be42c8a8e46fbbb45(code) >= 0) {
				charCodeBuilder.Append(CharCodeConverter.afke(code));
			}
		}

		return charCodeBuilder.ToString();
	}

	internal string BuildFormattedList(PartUri part, string text) {
		PartInfo info = GetPartInfo(part);
		StringBuilder builder = new StringBuilder();
		bool hasEntries = false;

		foreach (int code in new CharEnumerable(text)) {
			if (CharCodeConverter.afkf(code)) {
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 8), info.__n7902699be42c8a8e46fbbb45(code));
				hasEntries = true;
			}

			// The separator is appended after every code, qualifying or not, and the final
			// character is trimmed below.
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}

		if (builder.Length > 0) {
			builder.Length -= 1;
		}

		// If no code passed afkf, the separators alone are discarded and an empty string is
		// returned.
		if (!hasEntries) {
			return "";
		}

		return builder.ToString();
	}

	internal void RaiseWarning(LanvoDex.General.Paper.Base.WarningTypeCore type, string message) {
		warningSource.__n5feceb66ffc86f38d952786c(type, LanvoDex.General.Paper.Base.WarningSourceCore.Xps, message);
	}

	private byte[] NormalizeData(byte[] data) {
		// byte[] does not override GetHashCode, so this key follows the array instance, not its
		// contents: the same array hits the cache and an equal copy does not.
		int key = data.GetHashCode();

		byte[] result = (byte[])normalizedData[key];

		if (result == null) {
			result = reader.wnr(data);

			normalizedData[key] = result;
		}

		return result;
	}

	private PartInfo GetPartInfo(PartUri part) {
		string name = GetPartName(part);

		PartInfo info = (PartInfo)parts[name];

		if (info == null) {
			// Built once per part name and then reused by both character-code methods.
			info = part.wzc(false);

			parts[name] = info;
		}

		return info;
	}

	private string CreateResourcePath(byte[] data) {
		LanvoDex.General.Paper.Base.FileFormat format = PaperFormatLoader.DetectFormat(data);

		// The name combines the next resource index with a value mapped from the format detected
		// in the bytes.
		string name = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 14), NextResourceIndex(), FileFormatMapper.mok(format));

		return CombinePath(name);
	}

	private string GetPartName(PartUri part) {
		// Names are cached per wyi() value while the Guid uses both wyi() and wyl(), so a later
		// part with the same wyi() reuses the first name.
		string name = (string)partNames[part.wyi()];

		if (name == null) {
			Guid guid = GuidFactory2.anmt(new object[] { part.wyi(), part.wyl() });
			string guidText = guid.ToString(LanvoDex.Actions.PdfNamedAction.b("", 3));

			name = CombinePath(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), guidText, LanvoDex.Actions.PdfNamedAction.b("", 3)));

			partNames.Add(part.wyi(), name);
		}

		return name;
	}

	private string CombinePath(string relativePath) {
		return UriHelper.JoinPaths(basePath, relativePath);
	}

	private int NextResourceIndex() {
		// Pre-increment: successive calls return 1, 2, 3.
		return resourceCounter = resourceCounter + 1;
	}
}
