/*
 * Builds a TextOperand from a type string converted once at construction; Push then hands the
 * converted value to OperandConverter, which writes it onto the stack.
 */
using System;
using System.Collections.Generic;

internal partial class TextOperand : OperandBase, IOperand
{
    #region Constuctor
    public TextOperand(string type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("⎎⎄⎂❤ⅱⅰ㌶㐹ぴ㘲㐷❬⏮℔❄⏨ⅴ㌹㔻ご的㘦㐴㞪ⅳ㌱〿❨☚⍜⑆⌄ⅼⅬ㜽㘶㐲㏠《↲㕮㝠あ㘲㐷㞨ⅺⅸ", 9));
        }
        // Empty input is rejected like null, with ArgumentNullException and the same message
        // argument.
        if (type == string.Empty)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("⎎⎄⎂❤ⅱⅰ㌶㐹ぴ㘲㐷❬⏮℔❄⏨ⅴ㌹㔻ご的㘦㐴㞪ⅳ㌱〿❨☚⍜⑆⌄ⅼⅬ㜽㘶㐲㏠《↲㕮㝠あ㘲㐷㞨ⅺⅸ", 9));
        }
        m_type = OperandConverter.Convert(type);
    }
    #endregion

    #region IOperand Members
    public override void Push(Stack<object> writeStack)
    {
        OperandConverter.Push(m_type, writeStack);
    }

    #endregion
}
