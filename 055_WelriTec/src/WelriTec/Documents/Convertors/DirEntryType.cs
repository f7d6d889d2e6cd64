/*
 * Kinds of directory entry; Invalid is zero, so an unset value reads as invalid.
 */
namespace WelriTec.Documents.Convertors;

internal enum DirEntryType
{
	Invalid,
	Storage,
	Stream,
	LockBytes,
	Property,
	Root
}
