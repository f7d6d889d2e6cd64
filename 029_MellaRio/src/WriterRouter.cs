/*
 * Routes writing, encoding and formatting calls to one of two writers built for the same workbook,
 * choosing on each call by the evaluation context's ahhv flag: true selects ModernWriter, false
 * LegacyWriter. The context is fetched once in the constructor, so each call follows whatever that
 * context object reports at that moment. Both writers are created up front, though any one call
 * uses only one of them.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal class WriterRouter
{
    private LegacyWriter legacyWriter;
    private ModernWriter modernWriter;
    private EvaluationContext context;

    internal void Close()
    {
        if (this.context.ahhv())
        {
            this.modernWriter.ayib();
        }
        else
        {
            this.legacyWriter.aiel();
        }
    }

    internal void Flush()
    {
        if (this.context.ahhv())
        {
            this.modernWriter.ayhz();
        }
        else
        {
            this.legacyWriter.aiem();
        }
    }

    internal WriterRouter(Workbook2 workbook)
    {
        this.context = workbook.fev();
        this.legacyWriter = new LegacyWriter(workbook);
        this.modernWriter = new ModernWriter(workbook);
    }

    internal string Serialize(EvaluationContext2 value)
    {
        if (this.context.ahhv())
        {
            return this.modernWriter.ayia(value);
        }
        return this.legacyWriter.aien(value);
    }

    internal string Encode(int code, byte[] data, int offset, int length, bool flag)
    {
        // Supplies -1 for the extra argument, which EncodeBuffer forwards unchanged.
        return this.EncodeBuffer(code, -1, data, offset, length, flag);
    }

    internal string EncodeBuffer(
      int code,
      int extra,
      byte[] data,
      int offset,
      int length,
      bool flag)
    {
        if (this.context.ahhv())
        {
            return this.modernWriter.ayia(code, extra, data, offset, length, flag);
        }
        return this.legacyWriter.aien(code, extra, data, offset, length, flag);
    }

    internal void Write(
      StringBuilder builder,
      SpreadsheetNode node,
      int start,
      int count,
      bool flag)
    {
        if (this.context.ahhv())
        {
            this.modernWriter.ayia(builder, node, start, count, flag);
        }
        else
        {
            this.legacyWriter.aien(builder, node, start, count, flag);
        }
    }

    internal string Format(FormulaRecord record)
    {
        if (this.context.ahhv())
        {
            // Neither writer is used here; a new Encoder2 formats the record, with its flag set to
            // the inverse of the context flag.
            return new Encoder2().wuf(record, false);
        }
        return new Encoder2().wuf(record, true);
    }
}
