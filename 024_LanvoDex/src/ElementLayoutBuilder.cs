/*
 * Turns a LayoutContext's text into a list of layout elements, one element per scanned token, in
 * scan order. Each call to the static BuildElements makes a new builder, so the element list and
 * scanner state last for that call only. buildElementsImp passes the context text to the scanner
 * and loops while tokens remain. For each token it asks GetToken for an element and appends it.
 */
using System;
using System.Collections;
using TextTokenType = LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType;

internal class ElementLayoutBuilder
{
    /// <summary>
    /// Untyped list of ILayoutElement items in scan order; BuildElements returns this list itself.
    /// </summary>
    private readonly ArrayList m_elements = new ArrayList();
    private readonly WordScanner m_scanner = new WordScanner();

    /// <summary>
    /// Private, so builders are only made inside BuildElements and each one is used once.
    /// </summary>
    private ElementLayoutBuilder()
    { }

    private ArrayList Elements
    {
        get
        {
            return m_elements;
        }
    }

    #region  Instance
    public static ArrayList BuildElements(LayoutContext context)
    {

        ElementLayoutBuilder builder = new ElementLayoutBuilder();
        builder.buildElementsImp(context);
        return builder.Elements;
    }
    #endregion

    /// <summary>
    /// State machine: 0 loads the text, 1 checks for more tokens, 3 builds and appends one element,
    /// and 2 goes back to the check. Returning to 0 when the scanner has no more tokens ends the
    /// loop, so empty text gives an empty list.
    /// </summary>
    private void buildElementsImp(LayoutContext context)
    {
        int pos = 0;
        do
        {
            switch (pos)
            {
                case 0:
                    m_scanner.SetText(context.GetText());
                    pos = 1;
                    break;
                case 1:
                    if (m_scanner.HasMore())
                    {
                        pos = 3;
                    }
                    else
                    {
                        pos = 0;
                    }
                    break;
                case 3:
                    ILayoutElement token = GetToken(context);
                    m_elements.Add(token);
                    pos = 2;
                    break;
                case 2:
                    pos = 1;
                    break;

            }
        } while (pos != 0);
    }

    #region

    /// <summary>
    /// Word and Space tokens become TextToken2 and SpecialSymbols becomes SpaceToken. Any other
    /// token type throws ArgumentOutOfRangeException, which escapes BuildElements. State 4 means an
    /// element was made.
    /// </summary>
    ILayoutElement GetToken(LayoutContext context)
    {
        ILayoutElement rt = null;
        TextTokenType currentTokenType = m_scanner.GetTokenType();
        int pos = 0;
        do
        {
            switch (pos)
            {
                case 0:
                    {
                        switch (currentTokenType)
                        {
                            case TextTokenType.Word:
                            case TextTokenType.Space:
                                pos = 2;
                                break;
                            case TextTokenType.SpecialSymbols:
                                pos = 1;
                                break;
                            default:
                                pos = 3;
                                break;
                        }
                    }
                    break;
                case 3:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                case 2:
                    {
                        rt = new TextToken2(context, m_scanner.GetToken(), m_scanner.GetTokenType());
                        pos = 4;
                    }
                    break;
                case 1:
                    {
                        rt = new SpaceToken(context, m_scanner.GetToken(), m_scanner.GetTokenType());
                        pos = 4;
                    }
                    break;
                case 4:
                    {

                    }
                    break;
            }//switch
        } while (pos != 4);

        return rt;
    }
    #endregion
}
