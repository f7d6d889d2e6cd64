/*
 * Tests whether a target is a directory (noc 'D') or a file (noc 'F'), either as a path on disk or
 * as an archive entry. Any operand kind other than EqualTo inverts the result. The Character
 * setter accepts only those two letters.
 */
using System;
using System.IO;
using System.Text;

internal partial class FileOrDirectoryCriterion : OperandBase
{
	#region Properties
	internal string Character
	{
		get
		{
			return this.noc.ToString();
		}
		set
		{
			if(value.Length != 1)
				throw new ArgumentException("m_sImmediatelyRecalcFlag");

			if(value[0] != 'D' && value[0] != 'F')
				throw new ArgumentException("m_sImmediatelyRecalcFlag");
			
			this.noc = value[0];
		}
	}
	#endregion
	#region Inialization
	public FileOrDirectoryCriterion()
	{
	}
	#endregion
	#region Methods
	public override string Describe()
	{
		StringBuilder builder = new StringBuilder();

		builder.Append("\t").Append(EnumNameFormatter.npg(this.nod)).Append("\t").Append(Character);

		return builder.ToString();
	}

	internal override bool CheckPathExists(string sPath)
	{
		bool isValide;

		if(this.noc == 'D')
			isValide = Directory.Exists(sPath);
		else
			isValide = File.Exists(sPath);

		// For example, 'F' with any operand kind other than EqualTo returns false for a path that
		// is an existing file.
		if(this.nod != OperandKind.EqualTo)
			isValide = !isValide;

		return isValide;
	}

	internal override bool MatchesCondition(ArchiveEntry entry)
	{
		bool isValide;

		if(this.noc == 'D')
			isValide = entry.gym();
		else
			isValide = !entry.gym();

		if(this.nod != OperandKind.EqualTo)
			isValide = !isValide;

		return isValide;
	}
	#endregion
}
