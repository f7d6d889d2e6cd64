/*
 * Represents one opcode-tagged record: a descriptor plus a payload byte array, read from and
 * written to a binary stream. Operand holds how many length-prefix bytes the payload itself
 * carries (0, 1 or 2). ReadFrom sets it while sizing the payload, and the Instruction setter
 * derives it from the descriptor's type and opcode. WriteTo uses that value to decide whether to
 * emit a prefix itself.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmRecord : RecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public short Operand()
	{
		return this.ajpg;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Operand(short A_0)
	{
		this.ajpg = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Payload()
	{
		return this.ajph;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Payload(byte[] A_0)
	{
		this.ajph = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SprmDescriptor Instruction()
	{
		return this.ajpj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Instruction(SprmDescriptor A_0)
	{
		SprmEnum var_1;

		// Resets Operand to 0, then for Variable descriptors sets it to 1, or to 2 for
		// sprmTDefTable. sprmPChgTabs returns early and keeps 1.
		this.ajpj = A_0;

		this.Operand((short) 0);

		if (this.ajpj.xds() == SprmDescriptor.SpraType.Variable)
		{
			this.Operand((short) 1);

			var_1 = (SprmEnum) this.ajpj.xdp();

			if (var_1 == SprmEnum.sprmPChgTabs)
			{
				return;
			}

			if (var_1 == SprmEnum.sprmTDefTable)
			{
				this.Operand((short) 2);
			}
		}
	}

	internal SprmRecord()
	{
		// Operand is set to 0 last, overriding whatever the Instruction call derived from the
		// fresh descriptor, and Payload starts null.
		this.ajpj = new SprmDescriptor();
		this.Instruction(new SprmDescriptor());
		this.ajph = null;
		this.ajpg = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetPayload()
	{
		return this.Payload();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPayload(byte[] A_0)
	{
		this.Payload(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short ComputeSize()
	{
		// Adds 2 to the payload length, so a 6-byte payload gives 8.
		return (short) (this.Payload().Length + 2);
	}

	protected override void ReadFrom(BinaryReader A_0)
	{
		SprmEnum var_1;

		// Fills the existing descriptor from the stream before its type and opcode size the
		// payload.
		this.Instruction().__n5feceb66ffc86f38d952786c(A_0);

		// Fixed-size types set ajpi to the operand width and leave Operand unchanged, so with
		// Operand 0 the payload is just those bytes.
		switch (this.Instruction().xds())
		{
			case SprmDescriptor.SpraType.ToggleOperand:
			case SprmDescriptor.SpraType.Byte1:
				this.ajpi = 1;
				break;

			case SprmDescriptor.SpraType.Byte2:
			case SprmDescriptor.SpraType.Byte24:
			case SprmDescriptor.SpraType.Byte25:
				this.ajpi = 2;
				break;

			case SprmDescriptor.SpraType.Byte3:
				this.ajpi = 3;
				break;

			case SprmDescriptor.SpraType.Byte4:
				this.ajpi = 4;
				break;

			case SprmDescriptor.SpraType.Variable:
				var_1 = (SprmEnum) this.Instruction().xdp();

				switch (var_1)
				{
					case SprmEnum.sprmTDefTable:
						// The rewind makes the payload start at the prefix. If hpa returns 10,
						// ajpi is 9 and 11 bytes are read.
						this.ajpi = BinaryHelper.hpa(A_0) - 1;
						A_0.BaseStream.Position -= 2L;
						this.Operand((short) 2);
						break;

					case SprmEnum.sprmPChgTabs:
					case SprmEnum.sprmPTIstdInfo:
					case SprmEnum.sprmTTableBorders:
					case SprmEnum.sprmTTableBorders80:
					case SprmEnum.sprmTDefTableShdRaw:
					case SprmEnum.sprmTCellPaddingDefault:
					case SprmEnum.sprmTBrcTopCv:
					case SprmEnum.sprmTBrcLeftCv:
					case SprmEnum.sprmTBrcBottomCv:
					case SprmEnum.sprmTBrcRightCv:
						this.ajpi = BinaryHelper.hoy(A_0);
						A_0.BaseStream.Position -= 1L;
						this.Operand((short) 1);
						break;

					default:
						// The length byte is re-read as part of the payload, so a length of 5
						// reads 6 bytes.
						this.ajpi = A_0.ReadByte();
						A_0.BaseStream.Position -= 1L;
						this.Operand((short) 1);
						break;
				}
				break;
		}

		this.Payload(A_0.ReadBytes(this.ajpi + this.Operand()));
	}

	protected override void WriteTo(BinaryWriter A_0)
	{
		SprmEnum var_1;

		var_1 = (SprmEnum) this.Instruction().xdp();

		// The opcode goes first. The listed Variable opcodes get no added prefix, since ReadFrom
		// keeps theirs inside Payload.
		BinaryHelper.hoy(A_0, (int) var_1);

		if (this.Instruction().xds() == SprmDescriptor.SpraType.Variable)
		{
			switch (var_1)
			{
				case SprmEnum.sprmTDefTable:
				case SprmEnum.sprmPTIstdInfo:
				case SprmEnum.sprmPChgTabs:
				case SprmEnum.sprmTTableBorders:
				case SprmEnum.sprmTTableBorders80:
				case SprmEnum.sprmTDefTableShdRaw:
				case SprmEnum.sprmTCellPaddingDefault:
				case SprmEnum.sprmTBrcTopCv:
				case SprmEnum.sprmTBrcLeftCv:
				case SprmEnum.sprmTBrcBottomCv:
				case SprmEnum.sprmTBrcRightCv:
					break;

				default:
					// Writes payload length as the prefix, only when Payload does not already hold
					// one (as ReadFrom leaves it in the default case).
					if (this.Operand() == 0)
						BinaryHelper.hoy(A_0, this.ComputeSize() - 2);
					break;
			}
		}

		if (this.Payload() != null)
		{
			A_0.Write(this.Payload());
		}
	}

	public override bool Equals(object A_0)
	{
		int var_1;
		SprmRecord var_2;

		var_2 = A_0 as SprmRecord;

		if (var_2 == null)
			return false;

		// Null and non-null payloads never compare equal, while two null payloads compare equal
		// when their opcodes match.
		if ((this.Payload() == null && var_2.Payload() != null) || this.Payload() != null && var_2.Payload() == null)
			return false;

		if (this.Payload() == null && var_2.Payload() == null)
			return this.Instruction().xdp() == var_2.Instruction().xdp();

		// With both payloads present, equality needs the same length, identical bytes and the same
		// opcode, and Operand is not compared.
		if (this.Payload().Length != var_2.Payload().Length)
			return false;

		for (var_1 = 0; var_1 < this.Payload().Length; var_1++)
		{
			if (this.Payload()[var_1] != var_2.Payload()[var_1])
				return false;
		}

		if (this.Instruction().xdp() != var_2.Instruction().xdp())
			return false;

		return true;
	}
}
