using System;
using System.IO;

internal partial class ActionRecord : RecordBase
{
    /// <summary>
    /// Gets or sets the time stamp.
    /// </summary>
    internal Int64 TimeStamp()
    {
        return timeStamp;
    }
    internal void SetTimeStamp(Int64 value)
    {
        timeStamp = value;
    }

    /// <summary>
    /// Gets or sets the target information.
    /// </summary>
    internal NamedActionTarget Info()
    {
        return info;
    }
    internal void SetInfo(NamedActionTarget value)
    {
        info = value;
    }

    /// <summary>
    /// Инициализация объекта.
    /// </summary>
    public ActionRecord()
    {
        info = new NamedActionTarget();
    }

    /// <summary>
    /// Чтение параметров из потока.
    /// </summary>
    /// <param name="reader">Поток для чтения</param>
    protected override void Read(System.IO.BinaryReader reader)
    {
        // the header byte must be 2
        if (0x02 != reader.ReadByte())
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b(PdfDependentReferenceManager.aplc, 15));
        SetTimeStamp(StreamIO.fir(reader));
        SetInfo(new NamedActionTarget(TimeStamp()));
        Info().__n19581e27de7ced00ff1ce50b(reader);
    }

    /// <summary>
    /// Запись параметров в поток.
    /// </summary>
    /// <param name="writer">Поток для записи</param>
    protected override void Write(System.IO.BinaryWriter writer)
    {
        if (Info() == null)
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b(PdfDependentReferenceManager.aplc, 2));
        // header byte
        writer.Write((byte)0x02);
        StreamIO.fiq(writer, TimeStamp());
        Info().__n19581e27de7ced00ff1ce50b(writer);
    }
}
