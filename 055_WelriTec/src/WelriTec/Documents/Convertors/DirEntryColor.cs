/*
 * Red or black colour flag for a directory entry; Red is zero.
 */
namespace WelriTec.Documents.Convertors;

internal enum DirEntryColor
{
	Red,
	Black
}
