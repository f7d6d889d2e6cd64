/*
 * Defines a TransformNode subtype whose Create override returns a new BasicNode instance.
 */
namespace LanvoDex.General
{
    internal class BasicNode : TransformNode
    {
        public override Transform Create()
        {
            return new BasicNode();
        }
    }
}
