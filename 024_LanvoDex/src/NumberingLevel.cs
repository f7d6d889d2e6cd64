/*
 * Holds a paragraph property, a level id and a list of child settings for one numbering level.
 * GetAttributes emits the two fields under one shared name, and GetChildEntries wraps each child
 * as a named item.
 */
using System.Collections;
using LanvoDex.Actions;

class NumberingLevel : PropertyBase
{
	private ArrayList children = new ArrayList();

	private ToggleProperty paragraphProperties;

	private IntegerItem levelId;

	public ArrayList Children
	{
		get
		{
			return children;
		}
	}

	public ToggleProperty ParagraphProperties
	{
		get
		{
			return paragraphProperties;
		}
		set
		{
			paragraphProperties = value;
		}
	}

	public IntegerItem LevelId
	{
		get
		{
			return levelId;
		}
		set
		{
			levelId = value;
		}
	}

	public ChildNode[] GetAttributes()
	{
		ArrayList arrayList = new ArrayList();
		// The fields are added even when unset, so the array always has two entries.
		arrayList.Add(new ChildNode(PdfNamedAction.b("慟\t켋砍\u0002", 19), paragraphProperties));
		arrayList.Add(new ChildNode(PdfNamedAction.b("慟\t켋砍\u0002", 19), levelId));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public NamedActionItem[] GetChildEntries()
	{
		ArrayList arrayList = new ArrayList();
		// Every child must be a NamedSetting, or the foreach cast throws InvalidCastException.
		foreach (NamedSetting item in Children)
		{
			arrayList.Add(new NamedActionItem(PdfNamedAction.b("䐣ᜥ㌧腩᰹", 7), item));
		}
		return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
	}
}
