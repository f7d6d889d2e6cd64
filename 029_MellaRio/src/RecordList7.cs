/*
 * Builds formula nodes in order as text and operators arrive, folding operators onto their
 * operands as soon as those are known. An operator that AddText leaves as a UnaryOperator with
 * Index 3 acts as a pending prefix. FlushText and Insert pop pending prefixes off the end, wrap
 * the new operand in them innermost first, and reset their Index to 0. Operators that lack a left
 * operand are rejected with a CriteriaException carrying StatusCode.InvalidFormula.
 */
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Collects the nodes of a formula while it is being read.
/// </summary>
internal class RecordList7 : CollectionBase
{
    public RecordList7()
    {
    }

    public DocumentNode this[int index]
    {
        get { return (DocumentNode)InnerList[index]; }
    }

    internal bool TryAddText(StringBuilder text)
    {
        // Pending text becomes an operand first, so that the checks below see it as the last node.
        if (text.Length != 0)
        {
            FlushText(text);
        }
        else if (Count == 0)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", 19));
        }
        DocumentNode last = (DocumentNode)InnerList[Count - 1];
        if (last.Kind() == OperandKind2.BinaryOperator)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", 19));
        }
        // The last operand is replaced by a UnaryOperator node that holds it as its child. Its
        // Index is not set to 3, so it is never folded as a pending prefix.
        InnerList.RemoveAt(Count - 1);
        DocumentNode node = new DocumentNode();
        node.Kind(OperandKind2.UnaryOperator);
        node.Name(RecordTableEnumerator.b("", 19));
        node.Payload(ByteConstants.Tag20);
        node.AddChild(last);
        InnerList.Add(node);
        return true;
    }

    internal void AddText(StringBuilder text, string name, bool flag)
    {
        DocumentNode node = new DocumentNode();
        node.Kind(OperandKind2.BinaryOperator);
        node.Name(name);
        node.Index = 3;
        // After text, the operator has a left operand and stays binary.
        if (text.Length != 0)
        {
            FlushText(text);
        }
        else
        {
            // The operator becomes a prefix when nothing precedes it, or when it follows a binary
            // operator or a pending prefix. Otherwise it is binary.
            bool unary = Count == 0;
            if (!unary)
            {
                DocumentNode previous = (DocumentNode)InnerList[Count - 1];
                OperandKind2 previousKind = previous.Kind();
                unary = previousKind == OperandKind2.BinaryOperator
                    || (previousKind == OperandKind2.UnaryOperator && previous.Index == 3);
            }
            if (unary)
            {
                node.Kind(OperandKind2.UnaryOperator);
                node.Payload(flag ? ByteConstants.Tag18 : ByteConstants.Tag19);
            }
            else
            {
                node.Payload(flag ? ByteConstants.Tag3 : ByteConstants.Tag4);
            }
        }
        InnerList.Add(node);
    }

    internal bool AddRecord(StringBuilder text, string name, int index, byte[] payload)
    {
        if (text.Length != 0)
        {
            FlushText(text);
        }
        else if (Count == 0)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", 10));
        }
        DocumentNode last = (DocumentNode)InnerList[Count - 1];
        OperandKind2 lastKind = last.Kind();
        if (lastKind == OperandKind2.BinaryOperator)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", 10));
        }
        // A pending prefix is no left operand either, so a binary operator directly after one is
        // rejected.
        if (lastKind == OperandKind2.UnaryOperator && last.Index == 3)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", 10));
        }
        DocumentNode node = new DocumentNode();
        node.Name(name);
        node.Payload(payload);
        node.Kind(OperandKind2.BinaryOperator);
        node.Index = index;
        InnerList.Add(node);
        return true;
    }

    internal void Insert(DocumentNode node)
    {
        // Example: pending prefixes p1 and p2 followed by operand n leave the single node
        // p1(p2(n)). The walk stops at the first node that is not a pending prefix.
        for (int i = Count - 1; i >= 0; i--)
        {
            DocumentNode previous = (DocumentNode)InnerList[i];
            if (previous.Kind() != OperandKind2.UnaryOperator || previous.Index != 3)
            {
                break;
            }
            previous.AddChild(node);
            node = previous;
            previous.Index = 0;
            RemoveAt(i);
        }
        InnerList.Add(node);
    }

    internal void AddBlank()
    {
        DocumentNode node = new DocumentNode();
        node.Kind(OperandKind2.Operand);
        InnerList.Add(node);
    }

    internal void FlushText(StringBuilder text)
    {
        DocumentNode node = new DocumentNode();
        node.Name(text.ToString());
        // Empties the caller's builder, so the same text is not flushed a second time.
        text.Remove(0, text.Length);
        node.Kind(OperandKind2.Operand);
        bool first = true;
        for (int i = Count - 1; i >= 0; i--)
        {
            DocumentNode previous = (DocumentNode)InnerList[i];
            if (previous.Kind() != OperandKind2.UnaryOperator || previous.Index != 3)
            {
                break;
            }
            // Only the prefix nearest the operand may merge with it. When that prefix's name
            // equals RecordTableEnumerator.b("", 8) and the text is valid numeric text, the prefix
            // becomes one operand whose name joins the two and whose payload is cleared. Outer
            // prefixes then wrap it as usual.
            if (first)
            {
                if (previous.Name() == RecordTableEnumerator.b("", 8) && SpreadsheetUtilities.IsValidNumericText(node.Name()))
                {
                    previous.Kind(OperandKind2.Operand);
                    previous.Name(RecordTableEnumerator.b("", 8) + node.Name());
                    previous.Payload(null);
                }
                else
                {
                    previous.AddChild(node);
                }
                first = false;
            }
            else
            {
                previous.AddChild(node);
            }
            previous.Index = 0;
            node = previous;
            RemoveAt(i);
        }
        InnerList.Add(node);
    }
}
