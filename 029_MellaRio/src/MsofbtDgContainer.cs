using System;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msofbtDgContainer)]
[System.CLSCompliant(false)]
internal class MsofbtDgContainer : MsoContainerRecord
{			

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="MsofbtDgContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
	public MsofbtDgContainer(MsoRecordBase parent) : base(parent) { SetVersion(15); }
	
	/// <summary>
	/// Initializes a new instance of the <see cref="MsofbtDgContainer"/> class.
	/// </summary>
	/// <param name="parent">The parent record.</param>
	/// <param name="data">The data.</param>
	/// <param name="offset">The offset.</param>
	public MsofbtDgContainer(MsoRecordBase parent, byte[] data, int offset)
		: base(parent, data, offset) { }

	public MsofbtDgContainer(MsoRecordBase parent, byte[] data, int offset, IMsoOptions infoDgg)
		: base(parent, data, offset, infoDgg) { }

	#endregion
}
