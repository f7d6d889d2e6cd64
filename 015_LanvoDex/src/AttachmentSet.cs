/*
 * Holds a PDF dictionary that IFlagProvider.Flag exposes, and writes the Attachments collection
 * into it as an indirect holder whenever a different collection is assigned. ResolveAttachment
 * walks from a given root through successive dictionaries until a result is taken, and
 * CopyAttachmentsFrom passes another set's list into this one.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Attachments;

internal partial class AttachmentSet : IFlagProvider
{
    private class Span
    {
        public PdfDictionary Document;
        public int Start;
        public int End;
        public PdfArray Owner;

        public Span(int start, int end)
        {
            Start = start;
            End = end;
        }
    }

    private PdfAttachmentCollection attachments;
    /// <summary>
    /// Starts as an empty dictionary so the parameterless constructor still gives a usable Flag;
    /// the other constructor replaces it.
    /// </summary>
    private PdfDictionary dictionary = new PdfDictionary();

    public AttachmentSet()
    {
    }

    public AttachmentSet(PdfDictionary dictionary)
    {
        if (dictionary == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        this.dictionary = dictionary;
    }

    public PdfAttachmentCollection Attachments
    {
        get { return attachments; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 4));
            }
            // Assigning the same collection again skips the write, so the dictionary entry changes
            // only when the reference does.
            if (attachments != value)
            {
                attachments = value;
                dictionary.izz(PdfNamedAction.b("", 4), (IFlagHolder)new IndirectObjectHolder((IFlagProvider)attachments));
            }
        }
    }

    internal IFlagHolder ResolveAttachment(PdfDictionary root, PdfString name)
    {
        bool found = false;
        PdfDictionary node = root;
        IFlagHolder result = null;
        // Each pass either moves node on through rbn or takes the result from rbm and stops; if
        // node turns null first, null is returned.
        while (!found && node != null)
        {
            if (node.jac(PdfNamedAction.b("", 11)))
            {
                node = rbn(node, name);
            }
            else if (node.jac(PdfNamedAction.b("", 11)))
            {
                result = rbm(node, name);
                found = true;
            }
        }
        return result;
    }

    IFlagHolder IFlagProvider.Flag
    {
        get { return dictionary; }
    }

    internal void CopyAttachmentsFrom(AttachmentSet other)
    {
        List<IFlagHolder> list = other.rbl();
        rbl(list);
    }
}
