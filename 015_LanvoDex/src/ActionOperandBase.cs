/*
 * Abstract base for operands that restore themselves by pushing their values onto a shared object
 * stack, plus helpers subclasses use to validate argument arrays and widen boxed numbers to
 * double.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class ActionOperandBase : IStackConsumer
{
    public static readonly object EmptyValue;
    public abstract void PushAll(Stack<object> stack);

    // The stack interface compiled here (024 V.cs IStackConsumer) names its one member Restore.
    void IStackConsumer.Restore(Stack<object> stack)
    {
        PushAll(stack);
    }

    protected void CheckArgumentTypes(object[] args, int count, params Type[] types)
    {
        // The count is checked first; types are checked only when supplied, and each argument must
        // have exactly that runtime type, so a subclass fails.
        if (null == args || args.Length != count)
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("㹇穉㭋뭍꬏ꪑϓ蹕纗ꪙ쮛⹝ᱟ㡡㵣१頥䭧뵩㑫Ͽα㹳⭵쥷改озٻ施媿쑁⩃ԅे뭉送㥍钏筑獓徕筗耙", 11));
        if (types != null && types.Length > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (args[i].GetType() != types[i])
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("㹇穉㭋뭍꬏ꪑϓ蹕纗ꪙ쮛⹝ᱟ㡡㵣१頥䭧뵩㑫Ͽα㹳⭵쥷改озٻ施媿쑁⩃ԅे뭉送㥍钏筑獓徕筗耙", 11));
            }
        }
    }

    protected double ToDouble(object value)
    {
        // Only boxed int, float, long and double pass; a boxed short or decimal falls through to
        // the exception.
        if (value is int)
            return (int)value;
        else if (value is float)
            return (float)value;
        else if (value is long)
            return (long)value;
        else if (value is double)
            return (double)value;
        else
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("㹇穉㭋뭍꬏ꪑϓ蹕纗ꪙ쮛⹝ᱟ㡡㵣१頥䭧뵩㑫Ͽα㹳⭵쥷改озٻ施媿쑁⩃ԅे뭉送㥍钏筑獓徕筗耙", 10));
    }

}
