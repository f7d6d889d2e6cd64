/*
 * Defines a TransformNode subtype whose Create override returns a new PlaceholderNode instance.
 */
namespace LanvoDex.General
{
    internal class PlaceholderNode : TransformNode
    {
        public override Transform Create()
        {
            return new PlaceholderNode();
        }
    }
}
