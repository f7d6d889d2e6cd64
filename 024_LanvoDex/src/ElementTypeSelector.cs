/*
 * Matches a node when its element type key equals the key of the element type parsed from the
 * second token reader when the selector is constructed.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
using LanvoDex;

internal partial class ElementTypeSelector : AspectRatioBase, INodeSelector
	{
        public ElementTypeSelector(TokenReader A_0, TokenReader A_1)

            : base(A_0, A_1)
        {
            elementType = new LengthParser().Parse(A_1);
        }

        public override bool MatchesNodeType(DomNodeBase A_0)
        {
            return A_0.ElementType().Key() == elementType.Key();
        }
    }
