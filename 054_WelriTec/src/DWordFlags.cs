/*
 * Unsigned 32-bit flags with exactly one member per bit, where OptionN has the value 1 shifted
 * left by N. The uint base lets Option31, the top bit 0x80000000, be declared without a signed
 * overflow.
 */
using System;

[Flags]
internal enum DWordFlags : uint
{
	Option0 = 1u,
	Option1 = 2u,
	Option2 = 4u,
	Option3 = 8u,
	Option4 = 0x10,
	Option5 = 0x20,
	Option6 = 0x40,
	Option7 = 0x80,
	Option8 = 0x100,
	Option9 = 0x200,
	Option10 = 0x400,
	Option11 = 0x800,
	Option12 = 0x1000,
	Option13 = 0x2000,
	Option14 = 0x4000,
	Option15 = 0x8000,
	Option16 = 0x10000u,
	Option17 = 0x20000u,
	Option18 = 0x40000u,
	Option19 = 0x80000u,
	Option20 = 0x100000u,
	Option21 = 0x200000u,
	Option22 = 0x400000u,
	Option23 = 0x800000u,
	Option24 = 0x1000000u,
	Option25 = 0x2000000u,
	Option26 = 0x4000000u,
	Option27 = 0x8000000u,
	Option28 = 0x10000000u,
	Option29 = 0x20000000u,
	Option30 = 0x40000000u,
	Option31 = 0x80000000u
}
