using System;

internal class ProviderFactory : IResolver
{
    public ProviderFactory() : base()
    {
    }

    public FontParserBase __n5feceb66ffc86f38d952786c(NamedItem kind)
    {    
        if ((object)kind == (object)SharedServices.Type1Kind())
        {
            return new Type1FontLoader();
        }
        if ((object)kind == (object)SharedServices.TrueTypeKind())
        {
            return new TrueTypeParser();
        }
        if ((object)kind == (object)SharedServices.RenderedKind())
        {
            return new TextRenderer();
        }
        throw new NotSupportedException();
    }
}
