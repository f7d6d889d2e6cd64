/*
 * Parses the tokens of a font shorthand into separate declarations with a small state machine.
 * Leading tokens are tried as style, variant, weight and then size, each accepted at most once. A
 * slash sends the next token to a FontFamilyTermDeclaration. Once size or that token is consumed,
 * the remaining tokens are gathered and joined into comma-separated family names. The usedStates
 * list is reset on each BuildFontDeclarations call and shared with HasState.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanvoDex.General.Paper.Css.Parser;

partial class FontProperty
{
    private class FontValueParser
    {
        public FontValueParser(CssTerm token, IList<CssTerm> parameterTokens)
        {
            this.token = token;
            this.parameterTokens = parameterTokens;
        }

        public List<Declaration2> BuildFontDeclarations()
        {
            List<Declaration2> declarations;
            State state;
            List<CssTerm> familyTokens;
            FontStyleDeclaration style;
            FontVariantDeclaration variant;
            FontWeightDeclaration weight;
            FontSizeDeclaration size;

            // Reset here so each call starts with no style, variant, weight or size claimed.
            usedStates = new List<State>();
            declarations = new List<Declaration2>();
            state = State.None;
            familyTokens = new List<CssTerm>();

            foreach (CssTerm currentToken in parameterTokens)
            {
                // A slash anywhere switches to Line, so only the single token after it goes into a
                // FontFamilyTermDeclaration.
                if (currentToken.GetTokenType() == TokenType.OperatorDevide)
                {
                    state = State.Line;
                    continue;
                }

                switch (state)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        // The attempts run in a fixed order, so a token accepted by more than one
                        // declaration goes to the first one that has not been used yet.
                        if (!HasState(State.Style) && TryParse(currentToken, out style))
                        {
                            usedStates.Add(State.Style);
                            declarations.Add(style);
                            state = State.Style;
                        }
                        else if (!HasState(State.Variant) && TryParse(currentToken, out variant))
                        {
                            usedStates.Add(State.Variant);
                            declarations.Add(variant);
                            state = State.Variant;
                        }
                        else if (!HasState(State.Weight) && TryParse(currentToken, out weight))
                        {
                            usedStates.Add(State.Weight);
                            declarations.Add(weight);
                            state = State.Weight;
                        }
                        else if (!HasState(State.Size) && TryParse(currentToken, out size))
                        {
                            usedStates.Add(State.Size);
                            declarations.Add(size);
                            // Size is the last of the leading parts, so every token after it is
                            // collected as family text.
                            state = State.Family;
                        }
                        else if (state == State.None)
                        {
                            throw new CssParseException(currentToken);
                        }
                        break;
                    case State.Line:
                        declarations.Add(new FontFamilyTermDeclaration(token, new CssTerm[] { currentToken }));
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTokens.Add(currentToken);
                        break;
                }
            }

            // Without family tokens, no FontFamilyDeclaration is added and only the parts found so
            // far are returned.
            if (familyTokens.Count == 0)
                return declarations;

            List<string> names = new List<string>();
            bool first = true;

            foreach (CssTerm currentToken in familyTokens)
            {
                if (first)
                {
                    // A comma at the start of a name, whether leading or doubled, is an error.
                    if (currentToken.GetTokenType() == TokenType.Comma)
                        throw new CssParseException(currentToken);

                    names.Add(currentToken.GetAssociate());
                    first = false;
                }
                else if (currentToken.GetTokenType() == TokenType.Comma)
                {
                    first = true;
                }
                else
                {
                    // Tokens after the first of a name are appended to that same name until the
                    // next comma.
                    names[names.Count - 1] += "" + currentToken.GetAssociate();
                }
            }

            // Ending on a comma leaves a name unfinished and throws. Example: "Arial , serif"
            // gives two names, Arial and serif, while "Arial ," throws here.
            if (first)
                throw new CssParseException(token);

            declarations.Add(new FontFamilyDeclaration(token, new FontFamilyNames(names)));
            return declarations;
        }

        private bool HasState(State state)
        {
            return usedStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload builds the declaration from one token and treats a
        /// CssParseException from its constructor as no match, logging it and returning false.
        /// </summary>
        private bool TryParse(CssTerm term, out FontStyleDeclaration result)
        {
            try
            {
                result = new FontStyleDeclaration(token, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException exception)
            {
                ExceptionLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssTerm term, out FontVariantDeclaration result)
        {
            try
            {
                result = new FontVariantDeclaration(token, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException exception)
            {
                ExceptionLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssTerm term, out FontWeightDeclaration result)
        {
            try
            {
                result = new FontWeightDeclaration(token, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException exception)
            {
                ExceptionLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssTerm term, out FontSizeDeclaration result)
        {
            try
            {
                result = new FontSizeDeclaration(token, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException exception)
            {
                ExceptionLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private CssTerm token;
        private IList<CssTerm> parameterTokens;
        private List<State> usedStates;
    }
}
