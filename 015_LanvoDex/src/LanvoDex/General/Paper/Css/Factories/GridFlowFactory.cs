/*
 * Converts the grid-flow enumeration to and from its CSS keywords. Format turns a member into its
 * PropertyNames string, one TryParse compares a raw string against those same strings, and the
 * other maps the token symbol of a parsed syntax-tree node. All three cover the same members:
 * Rows, Columns and None.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Seal;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.Factories
{

    /// <summary>
    /// The factory to create the grid-flow instances.
    /// </summary>
    class GridFlowFactory : Factory<GridFlow>
    {
        #region Methods

        public override String Format(GridFlow value)
        {
            // A value that is not one of the three named members, such as an integer cast to
            // GridFlow, falls out of the switch and reaches the throw below.
            switch (value)
            {
                case GridFlow.Rows:
                    return PropertyNames.GridFlowRows;

                case GridFlow.Columns:
                    return PropertyNames.GridFlowColumns;

                case GridFlow.None:
                    return PropertyNames.GridFlowNone;
            }

            throw new ArgumentException("Invalid value for grid-flow specified.");
        }

        public override Boolean TryParse(String value, out GridFlow instance)
        {
            // The input is lowercased before the exact comparisons below, so mixed-case input is
            // compared in its lower-case form.
            value = value.ToLower();

            if (value == PropertyNames.GridFlowRows)
            {
                instance = GridFlow.Rows;
                return true;
            }
            else if (value == PropertyNames.GridFlowColumns)
            {
                instance = GridFlow.Columns;
                return true;
            }
            else if (value == PropertyNames.GridFlowNone)
            {
                instance = GridFlow.None;
                return true;
            }

            throw new ArgumentException("Invalid value for grid-flow specified.");
        }

        public override Boolean TryParse(SyntaxTreeNode node, out GridFlow instance)
        {
            // The node's symbol is a TokenType, and only the three keyword tokens below are
            // accepted.
            var token = node.GetSymbol();

            switch (token)
            {
                case TokenType.KeywordRows:
                    instance = GridFlow.Rows;
                    return true;

                case TokenType.KeywordColumns:
                    instance = GridFlow.Columns;
                    return true;

                case TokenType.KeywordNone:
                    instance = GridFlow.None;
                    return true;
            }

            // C# requires the out parameter to be assigned on every path. None is also a genuine
            // result for the none keyword, so only the false return tells a rejected token apart
            // from it.
            instance = GridFlow.None;
            return false;
        }

        #endregion
    }
}
