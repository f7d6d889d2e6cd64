/*
 * Provides five shared key-and-label pairs that the static constructor builds once and the static
 * properties expose. The constructor is protected, so only this class or a subclass can make other
 * instances. Neither field has a setter, so a pair never changes after it is built.
 */
using LanvoDex.Actions;

internal class LabelPair
{
	private string key;

	private string label;

	private static readonly LabelPair defaultPair;

	private static readonly LabelPair compactPair;

	private static readonly LabelPair standardPair;

	private static readonly LabelPair extendedPair;

	private static readonly LabelPair emptyPair;

	protected LabelPair(string key, string label)
	{
		this.key = key;
		this.label = label;
	}

	internal static LabelPair Default
	{
		get
		{
			return defaultPair;
		}
	}

	internal static LabelPair Compact
	{
		get
		{
			return compactPair;
		}
	}

	internal static LabelPair Standard
	{
		get
		{
			return standardPair;
		}
	}

	internal static LabelPair Extended
	{
		get
		{
			return extendedPair;
		}
	}

	internal static LabelPair Empty
	{
		get
		{
			return emptyPair;
		}
	}

	internal string Key
	{
		get
		{
			return key;
		}
	}

	internal string Label
	{
		get
		{
			return label;
		}
	}

	static LabelPair()
	{
		// Every key and label comes from PdfNamedAction.b with the same second argument. Empty is
		// the only pair whose label is string.Empty instead.
		int num = 9;
		defaultPair = new LabelPair(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		compactPair = new LabelPair(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		standardPair = new LabelPair(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		extendedPair = new LabelPair(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
		emptyPair = new LabelPair(PdfNamedAction.b("", num), string.Empty);
	}
}
