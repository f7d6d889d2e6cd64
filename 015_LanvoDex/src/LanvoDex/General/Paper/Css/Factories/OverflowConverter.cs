/*
 * Converts the overflow enumeration between its four members, Visible, Hidden, Scroll and Auto,
 * and their CSS keywords, deriving from Factory<Overflow> like the other keyword factories. Format
 * maps a member to its PropertyNames string. The string TryParse lowercases and compares against
 * those strings. The node TryParse maps a syntax-tree node's token symbol onto the matching
 * member.
 */
using System;
using System.Windows;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Seal;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.Factories
{
    /// <summary>
    /// The factory to create the overflow instances.
    /// </summary>
    class OverflowConverter : Factory<Overflow>
    {
        #region Methods

        public override String Format(Overflow value)
        {
            // Only the four named members produce a string; any other value, such as an integer
            // cast to Overflow, reaches the throw after the switch.
            switch (value)
            {
                case Overflow.Visible:
                    return PropertyNames.OverflowVisible;

                case Overflow.Hidden:
                    return PropertyNames.OverflowHidden;

                case Overflow.Scroll:
                    return PropertyNames.OverflowScroll;

                case Overflow.Auto:
                    return PropertyNames.OverflowAuto;
            }

            throw new ArgumentException("Invalid value for overflow specified.");
        }

        public override Boolean TryParse(String value, out Overflow instance)
        {
            // The input is lowercased before the exact comparisons that follow.
            value = value.ToLower();

            // The checks start with Hidden rather than following Format's order. Each branch
            // returns immediately, so the first matching constant decides the result.
            if (value == PropertyNames.OverflowHidden)
            {
                instance = Overflow.Hidden;
                return true;
            }
            else if (value == PropertyNames.OverflowVisible)
            {
                instance = Overflow.Visible;
                return true;
            }
            else if (value == PropertyNames.OverflowAuto)
            {
                instance = Overflow.Auto;
                return true;
            }
            else if (value == PropertyNames.OverflowScroll)
            {
                instance = Overflow.Scroll;
                return true;
            }

            throw new ArgumentException("Invalid value for overflow specified.");
        }

        public override Boolean TryParse(SyntaxTreeNode node, out Overflow instance)
        {
            var token = node.GetSymbol();

            switch (token)
            {
                case TokenType.KeywordVisible:
                    instance = Overflow.Visible;
                    return true;

                case TokenType.KeywordHidden:
                    instance = Overflow.Hidden;
                    return true;

                case TokenType.KeywordScroll:
                    instance = Overflow.Scroll;
                    return true;

                case TokenType.KeywordAuto:
                    instance = Overflow.Auto;
                    return true;
            }

            // On an unrecognised token the out value is Visible, which is also the result for the
            // visible keyword. Only the false return distinguishes a rejected node.
            instance = Overflow.Visible;
            return false;
        }

        #endregion
    }
}
