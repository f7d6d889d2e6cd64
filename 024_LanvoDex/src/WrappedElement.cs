/// <summary>
/// Holds one inner sprᡸ in mcb. ᜀ(sprᷰ) forwards to it when set, and ᜁ() builds a new
/// WrappedElement around a value taken from it.
/// </summary>
internal class WrappedElement : tr , sprῊ
{
    [System.Runtime.CompilerServices.SpecialName]
    public sprᡸ ᜀ()
    {
        return mcb;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ᜁ( sprᡸ A_0 )
    {
        mcb = A_0;
    }

    protected override adn ᜀ( sprᷰ A_0 )
    {
        if ( ᜀ() != null )
        {
            return ᜀ().ᜀ( A_0, null );
        }
        // Without an inner element the result falls back to adn.ទ.
        return adn.ទ;
    }

    public override sprᡸ ᜁ()
    {
        WrappedElement copy = new WrappedElement();
        if ( ᜀ() != null )
        {
            copy.ᜁ( ᜀ().__n9ba8e90e2376b82eff7294a5() );
        }
        // The base type is handed the new copy before it is returned.
        base.ᜀ( (tr)copy );
        return copy;
    }

    public override void ᜀ( sprᡸ A_0 )
    {
        // Same effect as calling the setter ᜁ directly.
        ᜁ( A_0 );
    }

    public WrappedElement()
    {
    }
}
