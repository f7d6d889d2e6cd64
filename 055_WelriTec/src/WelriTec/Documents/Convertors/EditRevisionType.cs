/*
 * Marks a revision as an insertion or a deletion; Insertion is zero.
 */
namespace WelriTec.Documents.Convertors;

internal enum EditRevisionType
{
	Insertion,
	Deletion
}
