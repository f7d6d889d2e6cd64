using System;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Drawing Group container.
/// </summary>
[MsoRecord(typeof(msofbtDggContainer))]
[CLSCompliant(false)]
internal class DggContainerRecord : ContainerRecordBase
{
    /// <summary>
    /// Initializes a new instance
    /// of the <c>DggContainerRecord</c> class.
    /// </summary>
    public DggContainerRecord(MsoRecordBase parent)
      : base(parent)
    {
      ery(15);
    }

    /// <summary>
    /// Initializes a new instance
    /// of the <c>DggContainerRecord</c> class.
    /// </summary>
    public DggContainerRecord(MsoRecordBase parent, byte[] data, int pos)
      : base(parent, data, pos)
    { }

    public DggContainerRecord(MsoRecordBase parent, byte[] data, int pos, BlipOptions options)
      : base(parent, data, pos, options)
    { }
}
