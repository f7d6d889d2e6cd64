/*
 * Builds a fixed profile record and checks state codes 1760 and 1761: ComputeCode picks the code,
 * IsFinalState and GetStatusCode compare nmj().xxr() against it, and ReadProfile throws when the
 * freshly built record does not accept the reader's input.
 */
using System;
using System.IO;

internal class DefaultCipherProfile : ProfileBase
{
	#region Methods

	public static ProfileRecord CreateProfile()
	{
		ProfileRecord record = new ProfileRecord();
		record.vpx(0);
		record.vpu((short)1760);
		record.vpu((short)1761);
		record.vpv(61470);
		return record;
	}

	public override ProfileRecord GetProfile()
	{
		return DefaultCipherProfile.CreateProfile();
	}

	protected override bool IsFinalState()
	{
		return this.nmj().xxr() == 1761;
	}

	protected override int GetStatusCode()
	{
		// Any code other than 1760, including 1761, yields 33.
		if (this.nmj().xxr() != 1760)
		{
			return 33;
		}
		return 17;
	}

	protected override short ComputeCode()
	{
		if (this.nmf() != null && this.nmh() != null)
		{
			return 1761;
		}
		return 1760;
	}

	protected override void ReadProfile(BinaryReader reader)
	{
		// Each check uses a newly built record from CreateProfile.
		if (!ProfileRecord.vpu(DefaultCipherProfile.CreateProfile(), reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
	}

	#endregion

	public DefaultCipherProfile()
	{
	}
}
