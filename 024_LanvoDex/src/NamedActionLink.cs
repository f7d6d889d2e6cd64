/*
 * A text token whose link target the owner creates from a named-action string, which
 * PdfNamedAction.GetString builds from fixed arguments.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class NamedActionLink : TextToken
{
    #region Methods (3)

    // Public Methods (1) 

    public NamedActionLink(TokenOwner owner, string text, TextTokenType type) : base (owner, text, type)
    {
    }

    // Protected Methods (2) 

    protected override string BuildActionName()
    {
        return PdfNamedAction.GetString("", 5);
    }    

    protected override void InitializeTarget()
    {
        // The target comes from the owner, keyed by the name that BuildActionName returns.
        this.target = this.owner.CreateTarget(this.BuildActionName());
    }    
    #endregion Methods 
}
