/*
 * Uses uint as the underlying type and names each of its 32 bits once. OR-ing all members
 * therefore gives 0xFFFFFFFF, and no member is zero.
 */
#region Using directives

using System;
#endregion

namespace WelriTec;

[Flags]
internal enum OptionFlags432 : uint
{
	Flag1 = 1u,
	Flag2 = 2u,
	Flag4 = 4u,
	Flag8 = 8u,
	Flag16 = 0x10u,
	Flag32 = 0x20u,
	Flag64 = 0x40u,
	Flag128 = 0x80u,
	Flag256 = 0x100u,
	Flag512 = 0x200u,
	Flag1024 = 0x400u,
	Flag2048 = 0x800u,
	Flag4096 = 0x1000u,
	Flag8192 = 0x2000u,
	Flag16384 = 0x4000u,
	Flag32768 = 0x8000u,
	Flag65536 = 0x10000u,
	Flag131072 = 0x20000u,
	Flag262144 = 0x40000u,
	Flag524288 = 0x80000u,
	Flag1048576 = 0x100000u,
	Flag2097152 = 0x200000u,
	Flag4194304 = 0x400000u,
	Flag8388608 = 0x800000u,
	Flag16777216 = 0x1000000u,
	Flag33554432 = 0x2000000u,
	Flag67108864 = 0x4000000u,
	Flag134217728 = 0x8000000u,
	Flag268435456 = 0x10000000u,
	Flag536870912 = 0x20000000u,
	Flag1073741824 = 0x40000000u,
	/// <summary>
	/// The top bit fits here as an unsigned value; with the default int backing, 0x80000000 would
	/// not convert to a valid constant.
	/// </summary>
	Flag2147483648 = 0x80000000u
}
