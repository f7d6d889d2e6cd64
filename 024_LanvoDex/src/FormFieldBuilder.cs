/*
 * Builds a ContentTree from two registered child elements, a ButtonElement and an sprᤷ, and fills
 * two byte-array tables from encoded ASCII strings. InitializeTree creates a new tree before base
 * initialization. ProcessElement adds each child's value to the tree, then defers to the base.
 * Call InitializeTree or SetContentTree before ProcessElement, since contentTree is otherwise
 * null.
 */
using System.Text;
using LanvoDex.Actions;

internal class FormFieldBuilder : FontBase2
{
    private ContentTree contentTree;

	public FormFieldBuilder(sprὅ A_0, FontBase2 A_1)
		: base(A_0, A_1)
	{
		this.ᜂ(true);
		this.gtr = new byte[][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("\u0090", 2))
		};
		this.gtq = new byte[][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("入化必忶忥忧忤忠愦念怪怫怭怮怢怽怪恙", 2)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("\u0091\u0091", 2)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("\u0092\u0092", 2)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("施化必忶忥忧抾怪恄怩怦怫恄怭", 2)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("\u0091\u0093", 2)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("\u0092\u0090", 2))
		};
		// The ButtonElement must stay first here, because ProcessElement casts entry 0 of ᜈ() to
		// ButtonElement.
		this.ᜀ(new sprḆ[]
		{
			new ButtonElement(A_0, this),
			new sprᤷ(A_0, this)
		});
	}

	public ContentTree GetContentTree()
	{
		return this.contentTree;
	}

	public void SetContentTree(ContentTree A_0)
	{
		this.contentTree = A_0;
	}

	public override void InitializeTree()
	{
		// Replaces any tree set earlier through SetContentTree.
		this.contentTree = new ContentTree();
		base.InitializeTree();
	}

	protected override void ApplyDepth(int A_0)
	{
		base.ApplyDepth(A_0);
	}

	public override void ProcessElement(object A_0)
	{
		sprᤷ childElement;
		ButtonElement button;
		if ((childElement = (A_0 as sprᤷ)) != null)
		{
			((ButtonElement)this.ᜈ()[0]).ᜀ(false);
			this.contentTree.ᜀ().ᜀ(childElement.ᜀ());
		}
		else if ((button = (A_0 as ButtonElement)) != null)
		{
			this.contentTree.ᜀ().ᜀ(button.ᜀ());
		}
		base.ProcessElement(A_0);
	}
}
