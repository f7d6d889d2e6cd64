/*
 * Backed by uint so codes with the top bit set, such as 0x80030005, fit without overflow. Ok (0)
 * and False (1) are the two codes below that bit; every other member shares the 0x8003 prefix and
 * differs only in the low word.
 */
using System;

[CLSCompliant(false)]
internal enum NativeStatusCode : uint
{
	Ok = 0,
	False = 1,
	AccessDenied = 0x80030005,
	FileAlreadyExists = 0x80030050,
	FileNotFound = 0x80030002,
	InsufficientMemory = 0x80030008,
	InvalidFlag = 0x800300ff,
	InvalidFunction = 0x80030001,
	InvalidHandle = 0x80030006,
	InvalidName = 0x800300fc,
	InvalidPointer = 0x80030009,
	LockViolation = 0x80030021,
	Error112 = 0x80030112,
	OldDll = 0x80030105,
	OldFormat = 0x80030104,
	PathNotFound = 0x80030003,
	ShareViolation = 0x80030020,
	TooManyOpenFiles = 0x80030004
}
