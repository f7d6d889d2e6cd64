using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

// CellFormulaEncoder.GetArgumentKinds, the per-node token pass WriteNode calls, held nowhere in this class; written as
// its twin RecordEncoder.EncodeRecord (RecordEncoder.EncodeRecord.cs) over this class's own halves: EncodeTextValue = EncodeValue,
// EncodeFormulaValue = WriteCellValue, WriteCellRecord = BuildOperandTypes (functions through RecordDefinition.FindRecordByName),
// Chunks/PendingSize = parts/count, DefaultText = ErrorMessage.
internal partial class CellFormulaEncoder
{
    private OperandKind[] GetArgumentKinds(DocumentNode node, OperandKind operandKind, GridlineMode mode)
    {
        int textKey = 17;
        string name = node.Name();
        if (name == null)
        {
            node.Payload(ByteConstants.Tag22);
            return RecordDefinition.UnsetKinds;
        }

        switch (node.Kind())
        {
            case OperandKind2.Array:
            {
                if (node.Children() == null || node.Children().Count == 0)
                    throw new CriteriaException(StatusCode.FunctionNotSupported, DefaultText);
                object first = node.Children()[0];
                if (first == null)
                {
                    node.Payload(new byte[15]);
                    node.Payload()[0] = 96;
                    this.PendingSize += 8;
                    this.Chunks.Add(new byte[8]);
                    return RecordDefinition.ListKinds;
                }
                DocumentNode[][] rows = first as DocumentNode[][];
                if (rows == null)
                    return RecordDefinition.ListKinds;
                node.Payload(new byte[15]);
                if (operandKind == OperandKind.Value)
                    node.Payload()[0] = 64;
                else
                    node.Payload()[0] = 96;
                ArrayList encodedValues = new ArrayList();
                int totalSize = 8;
                for (int row = 0; row < rows.Length; row++)
                {
                    for (int column = 0; column < rows[row].Length; column++)
                    {
                        DocumentNode item = rows[row][column];
                        this.EncodeTextValue(item);
                        encodedValues.Add(item.Payload());
                        totalSize += item.Payload().Length;
                    }
                }
                byte[] buffer = new byte[totalSize];
                this.Chunks.Add(buffer);
                this.PendingSize += totalSize;
                Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, buffer, 0, 4);
                Array.Copy(BitConverter.GetBytes(rows.Length), 0, buffer, 4, 4);
                int offset = 8;
                for (int index = 0; index < encodedValues.Count; index++)
                {
                    byte[] bytes = (byte[])encodedValues[index];
                    Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                    offset += bytes.Length;
                }
                return RecordDefinition.ListKinds;
            }

            case OperandKind2.Identifier:
            {
                string upperName = name.ToUpper();
                if (LookupTables.LookupTable030 == null)
                {
                    Dictionary<string, int> constantIndices = new Dictionary<string, int>(12);
                    constantIndices.Add("", 0);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 1);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 2);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 3);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 4);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 5);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 6);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 7);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 8);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 9);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 10);
                    constantIndices.Add(RecordTableEnumerator.b("", textKey), 11);
                    LookupTables.LookupTable030 = constantIndices;
                }
                int constantIndex;
                if (LookupTables.LookupTable030.TryGetValue(upperName, out constantIndex))
                {
                    switch (constantIndex)
                    {
                        case 0:
                        case 1:
                            node.Payload(new byte[3]);
                            node.Payload()[0] = 23;
                            return RecordDefinition.ScalarKinds;
                        case 2:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 0;
                            return RecordDefinition.ScalarKinds;
                        case 3:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 7;
                            return RecordDefinition.ScalarKinds;
                        case 4:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 15;
                            return RecordDefinition.ScalarKinds;
                        case 5:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 23;
                            return RecordDefinition.ScalarKinds;
                        case 6:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 29;
                            return RecordDefinition.ScalarKinds;
                        case 7:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 36;
                            return RecordDefinition.ScalarKinds;
                        case 8:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 28;
                            node.Payload()[1] = 42;
                            return RecordDefinition.ScalarKinds;
                        case 9:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 29;
                            return RecordDefinition.UnsetKinds;
                        case 10:
                            node.Payload(new byte[2]);
                            node.Payload()[0] = 29;
                            node.Payload()[1] = 1;
                            return RecordDefinition.UnsetKinds;
                        case 11:
                            node.Payload(new byte[1]);
                            node.Payload()[0] = 21;
                            OperandKind[] kinds = new OperandKind[1];
                            kinds[0] = operandKind;
                            return kinds;
                    }
                }
                this.EncodeFormulaValue(node, operandKind);
                return RecordDefinition.UnsetKinds;
            }

            case OperandKind2.UserFunction:
            {
                int argumentTotal = node.Children() == null ? 0 : node.Children().Count;
                if (argumentTotal > 254)
                    throw new CriteriaException(StatusCode.FunctionNotSupported, DefaultText);
                node.Payload(new byte[4]);
                switch (operandKind)
                {
                    case OperandKind.Reference:
                        node.Payload()[0] = 34;
                        break;
                    case OperandKind.Value:
                        node.Payload()[0] = 66;
                        break;
                    case OperandKind.Array:
                        node.Payload()[0] = 98;
                        break;
                }
                node.Payload()[1] = (byte)(argumentTotal + 1);
                node.Payload()[2] = 255;
                return RecordDefinition.UnsetKinds;
            }

            default:
            {
                if (node.Kind() == OperandKind2.Operator)
                    return this.WriteCellRecord(node, operandKind, mode);
                this.EncodeFormulaValue(node, operandKind);
                return RecordDefinition.ScalarKinds;
            }
        }
    }
}
