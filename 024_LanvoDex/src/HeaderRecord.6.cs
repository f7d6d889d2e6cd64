/*
 * Checks a fixed header by reading it against a default template, then picks record type 534 or
 * 535 and a matching size of 50 or 66.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class HeaderRecord : ValidatedRecordBase
{
	public static ActionBuilder CreateDefaultHeader()
	{
		ActionBuilder obj = new ActionBuilder();
		obj.vru(0);
		obj.vrr((short)534);
		obj.vrr((short)535);
		obj.vrs(61467);
		return obj;
	}

	protected override bool IsValidHeader()
	{
		return noi().xzo() == 535;
	}

	protected override short ComputeRecordType()
	{
		if (noe() != null && nog() != null)
		{
			return 534;
		}
		return 535;
	}

	protected override int GetRecordSize()
	{
		if (noi().xzo() != 534)
		{
			return 66;
		}
		return 50;
	}

	protected override void ReadHeader(BinaryReader brInput)
	{
		if (!ActionBuilder.vrr(CreateDefaultHeader(), brInput))
		{
			// Any mismatch with the template built by CreateDefaultHeader stops reading with an
			// exception.
			throw new Exception(PdfNamedAction.b("䖜돞컠ధ갢설뎦딨킪襬熮鞰露髴䖶돸컺ࢼ갾", 0));
		}
	}
}
