/// <summary>
/// Apply returns the transform it receives, with nothing changed.
/// </summary>
internal class IdentityTransform : Transform2
{
    public virtual Transform2 Apply(Transform2 transform)
    {
        return transform;
    }
}
