/*
 * Groups eleven int fields and nine byte fields in one mutable struct with no behavior.
 */
using System.Diagnostics.CodeAnalysis;

struct FontHeader
{
	public int Slot01, Slot02, Slot03, Slot04, Slot05, Slot06, Slot07, Slot08, Slot09, Slot10, Slot11;
	public byte Byte01, Byte02, Byte03, Byte04, Byte05, Byte06, Byte07, Byte08, Byte09;
}
