/*
 * Restricts a Block to NamedAction children and forwards a FontDataReader2 to each enumerated
 * child in order.
 */
using System;
using System.Collections;

namespace LanvoDex.Actions
{
    internal class ActionVisitor : Block
    {
        internal override void Visit(Block block)
        {
            // Any other block type throws ArgumentException before base.Visit runs.
            if (!(block is NamedAction))
            {
                throw new ArgumentException(PdfNamedAction.b("\0\0\0ܥԧԩԫԭ\u052fԱԳص・㹷", 2));
            }
            base.Visit(block);
        }

        internal override void Visit(FontDataReader2 reader)
        {
            IEnumerator enumerator = GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // A non-NamedAction item here would throw InvalidCastException.
                    NamedAction action = (NamedAction)enumerator.Current;
                    ((Block)action).Visit(reader);
                }
            }
            finally
            {
                // The enumerator is disposed only if it implements IDisposable, as foreach does.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
