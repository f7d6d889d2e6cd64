/// <summary>
/// Resolves an animation shorthand declaration by wrapping its text in an
/// AnimationShorthandDeclarationExpression and passing that, as a TextNode, to Resolve.
/// </summary>
internal class AnimationShorthandDeclarationResolver : PropertyValueResolver
{
    public AnimationShorthandDeclarationResolver(string expression)
        : base(expression)
    {
    }

    protected override void Resolve(string expression)
    {
        Resolve((TextNode)new AnimationShorthandDeclarationExpression(expression));
    }
}
