/*
 * An action node with configured start and end tokens that runs one ObjectVisitor child and
 * gathers each visitor's Writer into a ShapeHolder. Reset installs a fresh holder before the base
 * reset runs. AddItem therefore needs Reset, or the Resources setter, to have supplied a holder
 * first.
 */
using LanvoDex.Actions;
class DictionaryHandler : ActionNode, IObjectParser
{
    private ShapeHolder resources;
    public DictionaryHandler(ActionHost host, ActionNode parent) : this(host, parent, false)
    {
    }
    
    /// <summary>
    /// The flag is passed only to the ObjectVisitor child, and the two-argument constructor passes
    /// false.
    /// </summary>
    public DictionaryHandler(ActionHost host, ActionNode parent, bool flag) : base(host, parent)
    {
        int key = 15;
        this.IsActive = true;
        base.StartTokens = new byte[][]
		{
			System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.DecodeText("", key)),
			System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.DecodeText("", key))
		};
        base.EndTokens = new byte[][]
		{
			System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.DecodeText("", key))
		};
        base.SetActions(new ActionBase[]
		{
			new ObjectVisitor(host, this, flag, false)
		});
    }
    
    public ShapeHolder Resources
    {
        get
        {
            return this.resources;
        }
        set
        {
            this.resources = value;
        }
    }
    
    public override void Reset()
    {
        this.resources = new ShapeHolder();
        base.Reset();
    }
    
    protected override void SetObjectIndex(int index)
    {
        base.SetObjectIndex(index);
    }
    
    /// <summary>
    /// A visitor is absorbed into the holder's outline and is not forwarded. Every other item goes
    /// to the base handling.
    /// </summary>
    public override void AddItem(object item)
    {
        ObjectVisitor visitor;
        if ((visitor = (item as ObjectVisitor)) != null)
        {
            this.resources.Outline().Add(visitor.Writer);
            return;
        }
        base.AddItem(item);
    }
}
