/*
 * Holds a WhintType and four strings, all of them freely settable, and reports them as named
 * properties with no children. GetProperties lists them in the fixed order kind, label, title,
 * subtitle, note, and takes each name from PdfNamedAction.b with the same argument.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Docx;

internal class WordWhint : ContentElement2
{
	private WhintType kind;

	private string label;

	private string title;

	private string subtitle;

	private string note;

	public WhintType Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Subtitle
	{
		get
		{
			return subtitle;
		}
		set
		{
			subtitle = value;
		}
	}

	public string Note
	{
		get
		{
			return note;
		}
		set
		{
			note = value;
		}
	}

	public ActionEntry2[] GetProperties()
	{
		int num = 14;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		arrayList.Add(new ActionEntry2(PdfNamedAction.b("", num), kind));
		arrayList.Add(new ActionEntry2(PdfNamedAction.b("", num), label));
		arrayList.Add(new ActionEntry2(PdfNamedAction.b("", num), title));
		arrayList.Add(new ActionEntry2(PdfNamedAction.b("", num), subtitle));
		arrayList.Add(new ActionEntry2(PdfNamedAction.b("", num), note));
		return (ActionEntry2[])arrayList.ToArray(typeof(ActionEntry2));
	}

	public ActionEntry[] GetChildren()
	{
		// An empty array, not null, says that this element has no children.
		return new ActionEntry[0];
	}
}
