/*
 * Holds the parts of one parsed document: tree root, declarations, settings, layout, options,
 * format, style items and title. The constructor creates every part except the title, which stays
 * null until SetTitle. The getters hand out the live objects, so callers change this state in
 * place. ToString joins the declarations with XfaSpec.NewLine, with none after the last, then
 * appends the root and options only when non-empty, with no separator between the sections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

class DocumentState
{
	private DocumentTree root;
	private List<Declaration> declarations;
	private DocumentSettings settings;
	private LayoutModel layout;
	private DeclarationCollection options;
	private FormatInfo format;
	private IList<StyleItem> items;
	private string title;

	public DocumentState()
	{
		this.root = new DocumentTree();
		this.declarations = new List<Declaration>();
		this.settings = new DocumentSettings();
		this.layout = new LayoutModel();
		this.options = new DeclarationCollection();
		// Format comes from FormatInfo.CreateDefault rather than a bare constructor.
		this.format = FormatInfo.CreateDefault();
		this.items = new List<StyleItem>();
	}

	internal DocumentRoot Root
	{
		get
		{
			return this.root;
		}
	}

	internal List<Declaration> Declarations
	{
		get
		{
			return this.declarations;
		}
	}

	public DocumentSettings Settings
	{
		get 
		{
			return this.settings;
		}
	}

	internal LayoutModel Layout
	{
		get
		{
			return this.layout;
		}
	}

	internal DeclarationCollection Options
	{
		get 
		{
			return this.options;
		}
	}

	public IList<StyleItem> Items
	{
		get 
		{
			return this.items;
		}
	}

	public FormatInfo Format
	{
		get
		{
			return this.format;
		}
	}

	internal string Title
	{
		get 
		{
			return this.title;
		}
	}

	internal void SetTitle(string value)
	{
		this.title = value;
	}

	public override string ToString()
	{
		int i;
		StringBuilder sb = new StringBuilder();
		for (i = 0; i < this.Declarations.Count; i++)
		{
			sb.Append(this.Declarations[i]);
			// For three declarations, separators are added after the first and second only.
			if (i != this.Declarations.Count - 1)
			{ 
				sb.Append(XfaSpec.NewLine);
			}
		}

		if (this.Root.Count != 0)
		{
			sb.Append(this.Root.ToString());
		}

		if (this.Options.Count != 0)
		{
			sb.Append(this.Options);
		}

		return sb.ToString();
	}
}
