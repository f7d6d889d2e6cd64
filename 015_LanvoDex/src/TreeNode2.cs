/// <summary>
/// Base tree node with a parent that stays null until set; subclasses supply Accept and GetContext.
/// </summary>
internal abstract class TreeNode2
{
    private TreeNode2 parent;

    public abstract PathElement2  Accept(RenderContext3  context);
    
    public abstract Element2  GetContext();
    
    public TreeNode2  GetParent()
    {
        return parent;
    }
    
    public void  SetParent(TreeNode2  value)
    {
        parent = value;
    }
}
