/*
 * Expands the font shorthand into separate font declarations. ParseFontDeclarations checks only
 * the first token against the ReferToSystemFont keywords. On a match it copies the family name,
 * point size and italic or bold flags of the matching System.Drawing.SystemFonts font; otherwise
 * it hands the whole list to FontShorthandReader. That reader walks the tokens once as a state
 * machine and records accepted parts in tzr, so style, variant, weight and size are each taken at
 * most once. It gathers the remaining tokens into a comma-separated family list.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontParser : AnimationParserBase {
    internal FontParser(CssTerm token, IList<CssTerm> tokens) :
        base (PropertyType.Font, token, tokens) { }
    private FontParser() { }

    protected override DeclarationList ParseFontDeclarations(IList<CssTerm> tokens, DeclarationList declarations) {
        // An empty list has no token of its own to report, so the exception carries the token from
        // jlt().
        if (tokens.Count == 0) throw new UnexpectedTokenException(jlt());
        var Token = tokens[0];
        ReferToSystemFont SystemFont;
        // When the first token is a system font keyword, every later token is ignored.
        if (!new BorderWidthParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(Token, out SystemFont)) {
            foreach (var Item in new FontShorthandReader(jlt(), tokens).ReadDeclarations()) {
                declarations.Add(Item);
            }
            return declarations;
        }
        System.Drawing.Font Font = null;
        switch (SystemFont) {
            case ReferToSystemFont.Caption: Font = System.Drawing.SystemFonts.CaptionFont; break;
            case ReferToSystemFont.Icon: Font = System.Drawing.SystemFonts.IconTitleFont; break;
            case ReferToSystemFont.Menu: Font = System.Drawing.SystemFonts.MenuFont; break;
            case ReferToSystemFont.MessageBox: Font = System.Drawing.SystemFonts.MessageBoxFont; break;
            case ReferToSystemFont.SmallCaption: Font = System.Drawing.SystemFonts.SmallCaptionFont; break;
            case ReferToSystemFont.StatusBar: Font = System.Drawing.SystemFonts.StatusFont; break;
        }
        declarations.Add(new FontFamilyDeclaration(new FamilyNameList(new string[] { Font.FontFamily.Name })));
        // Font.Size is recorded with the point unit and tied to the keyword token.
        declarations.Add(new FontSizeDeclaration(new FontSizeValue(Token, new PaddingValue(Font.Size, CssUnitType.Pt))));
        // Style and weight are added only when the flag is set, so a regular system font yields
        // just family and size declarations.
        if ((Font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
            declarations.Add(new FontStyleDeclaration(FontStyle.Italic));
        }
        if ((Font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
            declarations.Add(new FontWeightProperty(new FontWeightValue(Token, FontWeight.Bold)));
        }
        // The declarations keep only the name string, the size value and the flag results, so the
        // Font is disposed before returning.
        Font.Dispose();
        return declarations;
    }

    protected override DeclarationList CreateDefaultDeclarations() {
        var Initial = new DeclarationList();
        Initial.Add(FontFamilyDeclaration.zkh());
        Initial.Add(FontSizeDeclaration.tzn());
        Initial.Add(FontStyleDeclaration.zkf());
        Initial.Add(FontWeightProperty.CreateFontWeight());
        return Initial;
    }

    protected override PropertyBase<CssRestValue> CreateFontParser() {
        return new FontParser();
    }

    private partial class FontShorthandReader {
        /// <summary>
        /// tzp is the source token given to every declaration the reader builds and to the error
        /// for a bad family list; tzq is the list to read.
        /// </summary>
        public FontShorthandReader(CssTerm token, IList<CssTerm> tokens) {
            tzp = token;
            tzq = tokens;
        }

        public List<CssValue> ReadDeclarations() {
            // tzr is reset on each call, so the at-most-once rule applies per read.
            tzr = new List<State>();
            var Declarations = new List<CssValue>();
            var CurrentState = State.None;
            var FontFamilyTokens = new List<CssTerm>();
            foreach (var Token in tzq) {
                // A divide operator switches to Line from any state. The next token alone becomes
                // a SingleFamilyDeclaration, and then the state moves to Family.
                if (Token.xna() == TokenType.OperatorDevide) {
                    CurrentState = State.Line;
                    continue;
                }
                switch (CurrentState) {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        FontStyleDeclaration Style;
                        FontVariantDeclaration Variant;
                        FontWeightProperty Weight;
                        FontSizeDeclaration Size;
                        // Each token is tried as style, then variant, then weight, then size,
                        // skipping kinds already taken. An accepted size moves the state to
                        // Family, so every later token except a divide operator becomes a family
                        // token.
                        if (!TokenIs(State.Style) && TokenIs(Token, out Style)) {
                            tzr.Add(State.Style);
                            Declarations.Add(Style);
                            CurrentState = State.Style;
                        } else if (!TokenIs(State.Variant) && TokenIs(Token, out Variant)) {
                            tzr.Add(State.Variant);
                            Declarations.Add(Variant);
                            CurrentState = State.Variant;
                        } else if (!TokenIs(State.Weight) && TokenIs(Token, out Weight)) {
                            tzr.Add(State.Weight);
                            Declarations.Add(Weight);
                            CurrentState = State.Weight;
                        } else if (!TokenIs(State.Size) && TokenIs(Token, out Size)) {
                            tzr.Add(State.Size);
                            Declarations.Add(Size);
                            CurrentState = State.Family;
                        } else if (CurrentState == State.None) {
                            throw new UnexpectedTokenException(Token);
                        }
                        break;
                    case State.Line:
                        Declarations.Add(new SingleFamilyDeclaration(tzp, new CssTerm[] { Token }));
                        CurrentState = State.Family;
                        break;
                    case State.Family:
                        FontFamilyTokens.Add(Token);
                        break;
                }
            }
            // With no family tokens the reader returns without a FontFamilyDeclaration.
            if (FontFamilyTokens.Count == 0) return Declarations;

            var FontFamily = new List<string>();
            var AddFontFamilyTokenToRecord = true;
            // Example: the tokens Times, New, Roman, comma, Arial give two names. The first is the
            // three words joined by the string from PdfNamedAction.b, and the second is Arial. A
            // comma at the start or right after another comma throws at that comma.
            foreach (var Token in FontFamilyTokens) {
                if (AddFontFamilyTokenToRecord) {
                    if (Token.xna() == TokenType.Comma) throw new UnexpectedTokenException(Token);
                    FontFamily.Add(Token.xmx());
                    AddFontFamilyTokenToRecord = false;
                } else if (Token.xna() == TokenType.Comma) {
                    AddFontFamilyTokenToRecord = true;
                } else {
                    FontFamily[FontFamily.Count - 1] += LanvoDex.Actions.PdfNamedAction.b("", 19) + Token.xmx();
                }
            }
            // A trailing comma leaves the flag set, so the list ended without a name and the error
            // reports tzp.
            if (AddFontFamilyTokenToRecord) throw new UnexpectedTokenException(tzp);
            Declarations.Add(new FontFamilyDeclaration(tzp, new FamilyNameList(FontFamily)));
            return Declarations;
        }

        private bool TokenIs(State state) {
            return tzr.Contains(state);
        }

        /// <summary>
        /// Each overload tests one kind by building its declaration from the single token. Only
        /// UnexpectedTokenException is caught, logged through Logger.sdo and turned into false; any
        /// other exception propagates.
        /// </summary>
        private bool TokenIs(CssTerm token, out FontStyleDeclaration declaration) {
            try {
                declaration = new FontStyleDeclaration(tzp, new CssTerm[] { token });
                return true;
            } catch (UnexpectedTokenException ex) {
                Logger.sdo(ex);
                declaration = null;
                return false;
            }
        }

        private bool TokenIs(CssTerm token, out FontVariantDeclaration declaration) {
            try {
                declaration = new FontVariantDeclaration(tzp, new CssTerm[] { token });
                return true;
            } catch (UnexpectedTokenException ex) {
                Logger.sdo(ex);
                declaration = null;
                return false;
            }
        }

        private bool TokenIs(CssTerm token, out FontWeightProperty declaration) {
            try {
                declaration = new FontWeightProperty(tzp, new CssTerm[] { token });
                return true;
            } catch (UnexpectedTokenException ex) {
                Logger.sdo(ex);
                declaration = null;
                return false;
            }
        }

        private bool TokenIs(CssTerm token, out FontSizeDeclaration declaration) {
            try {
                declaration = new FontSizeDeclaration(tzp, new CssTerm[] { token });
                return true;
            } catch (UnexpectedTokenException ex) {
                Logger.sdo(ex);
                declaration = null;
                return false;
            }
        }
    }
}
