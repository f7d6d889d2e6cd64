/*
 * Finds the CustomXml ancestors that begin or end exactly where a paragraph begins or ends, and
 * reports them to FormatOptions. ApplyFormatting uses the paragraph's start and calls
 * StartCustomXml, while ApplyFormattingToSelf uses its end and calls EndCustomXml. Collection
 * climbs from the paragraph's parent, keeping each CustomXml node it passes. It goes on while each
 * node is the first (or last) child of its owner and stops at the first node that is not.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;

internal class ParagraphTraversal
{
    internal static void ApplyFormatting(Paragraph paragraph, FormatOptions options)
    {
        ApplyToCustomXmlNodes(paragraph, true, options);
    }

    internal static void ApplyFormattingToSelf(Paragraph paragraph, FormatOptions options)
    {
        ApplyToCustomXmlNodes(paragraph, false, options);
    }

    private static ArrayList CollectCustomXmlNodes(Paragraph paragraph, bool atStart)
    {
        ArrayList nodes = null;
        DocumentObject parent = paragraph.ParentObject;

        bool isEdge;
        if (atStart)
        {
            // With no parent the paragraph counts as being at the edge, but the loop below does
            // nothing because current starts as null.
            isEdge = parent == null || parent.FirstChild == paragraph;
        }
        else
        {
            isEdge = parent == null || parent.LastChild == paragraph;
        }

        if (!isEdge)
        {
            // Returns null, not an empty list, when nothing applies; ApplyToCustomXmlNodes checks
            // for null.
            return nodes;
        }

        DocumentObject current = parent;
        while (current != null)
        {
            if (current.DocumentObjectType == DocumentObjectType.CustomXml)
            {
                if (nodes == null)
                {
                    nodes = new ArrayList();
                }

                if (atStart)
                {
                    // Inserting at the front puts the outermost node first, so starts are reported
                    // from outer to inner, while ends, appended, are reported from inner to outer,
                    // which matches how the nodes nest.
                    nodes.Insert(0, current);
                }
                else
                {
                    nodes.Add(current);
                }
            }

            DocumentObject owner = current.ParentObject;
            bool isInner;
            if (atStart)
            {
                isInner = owner != null && owner.FirstChild != current;
            }
            else
            {
                isInner = owner != null && owner.LastChild != current;
            }

            // The current node has already been added, but its owner begins (or ends) elsewhere,
            // so no higher ancestor shares this paragraph's edge.
            if (isInner)
            {
                return nodes;
            }

            current = owner;
        }

        return nodes;
    }

    private static void ApplyToCustomXmlNodes(Paragraph paragraph, bool atStart, FormatOptions options)
    {
        ArrayList nodes = CollectCustomXmlNodes(paragraph, atStart);

        if (nodes == null)
            return;

        // The list holds only nodes whose DocumentObjectType is CustomXml, which is what makes the
        // casts to CustomXmlNode hold.
        foreach (ChildItem item in nodes)
        {
            if (atStart)
            {
                options.StartCustomXml((CustomXmlNode)item);
                continue;
            }

            options.EndCustomXml((CustomXmlNode)item);
        }
    }
}
