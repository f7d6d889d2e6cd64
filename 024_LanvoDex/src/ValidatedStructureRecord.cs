/*
 * Same record as StructureRecord, but the header check expects eqp to be 61463 instead of 61460.
 */
using System;
using LanvoDex.Annotations;

internal class ValidatedStructureRecord : StructureRecord
{
	protected override void Validate()
	{
		int messageId = 7;
		if (Header.eqq() != 0 || Header.eqp() != 61463 || Header.eqn() != 0 || Header.eqo() != 8L)
		{
			throw new Exception(Pdf3DActivation.b("", messageId));
		}
	}

	public ValidatedStructureRecord()
	{
	}
}
