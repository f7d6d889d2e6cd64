/*
 * Writes an ActorStatus into a 17-byte record tagged 2064. The record holds two fixed header
 * bytes, the status flags at offset 8 and a code mapped from StateValue at offset 12.
 */
using System;

internal class SettingsRecord : PacketBase
{
	internal SettingsRecord(ActorStatus status)
	{
		Tag(2064);
		Size(17);
		data = new byte[Size()];
		// Bytes 2 to 7 and byte 16 are never written and stay zero.
		data[0] = 16;
		data[1] = 8;
		int num = status.Flags;
		if (status.IsMoving())
		{
			// The value-4 bit is forced on for a moving status; the other bits pass through from
			// Flags.
			num |= 4;
		}
		int num2 = num;
		Array.Copy(BitConverter.GetBytes(num2), 0, data, 8, 4);
		Array.Copy(BitConverter.GetBytes(ToRecordCode(status.StateValue)), 0, data, 12, 4);
	}

	private static int ToRecordCode(NumberFormatId value)
	{
		switch (value)
		{
		case NumberFormatId.akpn:
			return 4096;
		case NumberFormatId.akpo:
			return 1;
		case NumberFormatId.akpp:
			return 4099;
		case NumberFormatId.akpq:
			return 4097;
		case NumberFormatId.akpr:
			return 4098;
		case NumberFormatId.akps:
			return 4100;
		case NumberFormatId.akpt:
			return 4108;
		case NumberFormatId.akpu:
			return 4104;
		case NumberFormatId.akpv:
			return 4103;
		case NumberFormatId.akpw:
			return 4106;
		case NumberFormatId.akpx:
			return 4102;
		case NumberFormatId.akpz:
			return 4115;
		case NumberFormatId.akqa:
			return 4117;
		case NumberFormatId.akqb:
			return 4107;
		case NumberFormatId.akqc:
			return 4101;
		case NumberFormatId.akqd:
			return 4109;
		case NumberFormatId.akqe:
			return 4114;
		case NumberFormatId.akqf:
			return 4113;
		case NumberFormatId.akqg:
			return 4110;
		case NumberFormatId.akqh:
			return 4105;
		case NumberFormatId.akqi:
			return 4112;
		// Both akpo and any unlisted value map to 1. Placing default here does not stop akpm from
		// matching below.
		default:
			return 1;
		case NumberFormatId.akpm:
			return 4111;
		}
	}
}
