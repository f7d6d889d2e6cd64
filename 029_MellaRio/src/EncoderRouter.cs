using System;

internal class EncoderRouter
{
    /// <summary>
    /// The workbook from the context is kept for its pending-state check, which every member except
    /// EncodeLegacyMessage runs on each call, so routing can change between calls.
    /// </summary>
    private Workbook2 workbook;

    private CellFormulaEncoder formulaEncoder;

    private RecordEncoder recordEncoder;

    /// <summary>
    /// One encoder of each kind is built here and reused by every later call, so each encode call
    /// overwrites the state the previous call left on that encoder.
    /// </summary>
    internal EncoderRouter(WorkbookContext context)
    {
        workbook = context.rgl();
        formulaEncoder = new CellFormulaEncoder(context);
        recordEncoder = new RecordEncoder(context);
    }

    /// <summary>
    /// Reports the record encoder's IsExtended flag in the pending state and the formula encoder's
    /// IsArray flag otherwise, read fresh on each access.
    /// </summary>
    internal bool IsReady
    {
        get
        {
            if (workbook.IsPendingState())
            {
                return recordEncoder.IsExtended;
            }
            return formulaEncoder.IsArray;
        }
    }

    /// <summary>
    /// Always uses the formula encoder, whatever the workbook state; the context argument is not
    /// read.
    /// </summary>
    internal byte[] EncodeLegacyMessage(DocumentNode node, WorkbookContext context, Cell cell, int row, int column, int sheetIndex, OperandKind operandKind, GridlineMode gridlineMode, bool flag)
    {
        CellFormulaEncoder encoder = formulaEncoder;
        encoder.Token2 = cell;
        encoder.Initialize(cell, row, column, sheetIndex);
        return encoder.Serialize(node, operandKind, gridlineMode, flag);
    }

    /// <summary>
    /// Both branches set the cell on the chosen encoder, then Initialize it with the position, then
    /// Serialize, keeping the same step order as EncodeLegacyMessage.
    /// </summary>
    internal byte[] EncodeMessage(DocumentNode node, WorkbookContext context, Cell cell, int row, int column, int sheetIndex, OperandKind operandKind, GridlineMode gridlineMode, bool flag)
    {
        if (workbook.IsPendingState())
        {
            RecordEncoder encoder = recordEncoder;
            encoder.Cell = cell;
            encoder.Initialize(cell, row, column, sheetIndex);
            return encoder.Serialize(node, operandKind, gridlineMode, flag);
        }
        CellFormulaEncoder encoder2 = formulaEncoder;
        encoder2.Token2 = cell;
        encoder2.Initialize(cell, row, column, sheetIndex);
        return encoder2.Serialize(node, operandKind, gridlineMode, flag);
    }

    /// <summary>
    /// Unset bytes stay zero, and BitConverter writes in the machine's byte order, so the field
    /// layout depends on the branch chosen.
    /// </summary>
    internal byte[] BuildHeader(byte kind, int first, int second)
    {
        byte[] array;
        if (workbook.IsPendingState())
        {
            // Pending layout: byte 0 is 7, byte 4 is kind, bytes 5 to 8 hold all of first, and
            // bytes 9 to 10 hold only the low two bytes of second.
            array = new byte[15];
            array[0] = 7;
            array[4] = kind;
            Array.Copy(BitConverter.GetBytes(first), 0, array, 5, 4);
            Array.Copy(BitConverter.GetBytes(second), 0, array, 9, 2);
            return array;
        }
        // Other layout: byte 0 is 5, byte 2 is kind, bytes 3 to 4 keep only the low two bytes of
        // first, so 70000 (0x11170) is written as 0x1170, and byte 5 keeps the low byte of second,
        // so 300 becomes 44.
        array = new byte[7];
        array[0] = 5;
        array[2] = kind;
        Array.Copy(BitConverter.GetBytes(first), 0, array, 3, 2);
        array[5] = (byte)second;
        return array;
    }

    /// <summary>
    /// Only prepares the encoder for the current state and does not serialize, so a later call
    /// works from the cell and position set here.
    /// </summary>
    internal void WriteFrame(Cell cell, int row, int column, int sheetIndex)
    {
        if (workbook.IsPendingState())
        {
            recordEncoder.Initialize(cell, row, column, sheetIndex);
        }
        else
        {
            formulaEncoder.Initialize(cell, row, column, sheetIndex);
        }
    }

    /// <summary>
    /// Both parsers are static and touch no encoder instance; the four ref flags are passed
    /// straight through to whichever parser runs.
    /// </summary>
    internal bool TryReadFrame(string text, out int row, out int column, bool option, ref bool firstFlag, ref bool secondFlag, ref bool thirdFlag, ref bool fourthFlag)
    {
        if (workbook.IsPendingState())
        {
            return RecordEncoder.TryParseCellAddress(text, out row, out column, option, ref firstFlag, ref secondFlag, ref thirdFlag, ref fourthFlag);
        }
        return CellFormulaEncoder.TryParseCellReference(text, out row, out column, option, ref firstFlag, ref secondFlag, ref thirdFlag, ref fourthFlag);
    }
}

/// <summary>
/// Each method sends the work to FormulaTokenEncoder when the workbook is in the pending state, and
/// to ObveRoc.pfc otherwise.
/// </summary>
internal class CodecSelector
{
    /// <summary>
    /// The pending check is made on each call, so the same data can be checked by either routine if
    /// the state changes between calls.
    /// </summary>
    internal static bool VerifyData(WorkbookContext context, byte[] data, int offset)
    {
        if (context.rgl().IsPendingState())
        {
            return FormulaTokenEncoder.IsValidRecord(data, offset);
        }
        return ObveRoc.pfc(data, offset);
    }

    internal static byte[] ReadPayload(WorkbookContext context, int sheetIndex, string formula, bool firstOption, bool secondOption, out bool result)
    {
        if (context.rgl().IsPendingState())
        {
            return FormulaTokenEncoder.BuildRangeTokens(context, sheetIndex, formula, firstOption, secondOption, out result);
        }
        return ObveRoc.pfc(context, sheetIndex, formula, firstOption, secondOption, out result);
    }

    internal static byte[] ReadSecurePayload(WorkbookContext context, int sheetIndex, string formula, bool firstOption, bool secondOption, bool thirdOption, out bool result)
    {
        if (context.rgl().IsPendingState())
        {
            return FormulaTokenEncoder.BuildFormulaTokens(context, sheetIndex, formula, firstOption, secondOption, thirdOption, out result);
        }
        return ObveRoc.pfc(context, sheetIndex, formula, firstOption, secondOption, thirdOption, out result);
    }
}
