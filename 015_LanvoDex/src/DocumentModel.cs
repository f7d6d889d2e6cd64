/*
 * Holds the parts of one document: rule lists, config, options, style items, font descriptors and
 * a title. Each container is created empty in the constructor except DefaultFonts, which takes
 * NodeList.Current. ToString joins Elements, then appends Metadata and Style when they are not
 * empty.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using LanvoDex.Actions;

internal class DocumentModel
{
	private RuleCollection oText;
	private List<CssRule> fm;
	private ConfigData oPlacer;
	private StringMap adjustWords;
	private NamedItemCollection adjust;
	private NodeList adjustInfo;
	private IList<IFontDescriptor> lines;
	private string adjustWordsLength;
	public DocumentModel()
	{
		this.oText=new RuleCollection();
		fm=new List<CssRule>();
		oPlacer=new ConfigData();
		this.adjustWords=new StringMap();
		adjust=new NamedItemCollection();
		// Takes the existing NodeList.Current instead of creating a new list like the other
		// fields.
		adjustInfo=NodeList.Current;
		lines=new List<IFontDescriptor>();
	}
	internal IItemCollection Metadata
	{
		get {return oText; }
	}
	internal List<CssRule> Elements
	{
		get { return fm; }
	}
	public ConfigData Config
	{
		get { return oPlacer; }
	}
	internal StringMap Options
	{
		get { return adjustWords; }
	}
	internal NamedItemCollection Style
	{
		get { return adjust; }
	}
	public IList<IFontDescriptor> Annotations
	{
		get { return lines; }
	}
	public NodeList DefaultFonts
	{
		get { return adjustInfo; }
	}
	internal string Title
	{
		get { return adjustWordsLength; }
	}
	/// <summary>
	/// Title is null until this is called.
	/// </summary>
	internal void SetTitle(string value)
	{ adjustWordsLength = value; }
	public override string ToString()
	{
		StringBuilder builder=new StringBuilder();
		if(Elements.Count>0)
		{
			for(int i=0;i < Elements.Count;i++)
			{
				CssRule item=Elements[i];
				builder.Append(item);
				// Puts the separator only between items, so three elements give item, separator,
				// item, separator, item, with nothing after the last one.
				if(i != Elements.Count-1)
				{ builder.Append(PdfNamedAction.b("", 0)); }
			}
		}
		if(Metadata.Count != 0)
		{ builder.Append(Metadata.ToString()); }
		if(Style.Count != 0)
		{ builder.Append(Style); }
		return builder.ToString();
	}
}
