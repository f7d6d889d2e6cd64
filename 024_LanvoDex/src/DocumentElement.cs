/*
 * DocumentElement adds nothing to DocumentNodeBase and only gives it a distinct internal type.
 */
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 0414

internal class DocumentElement : DocumentNodeBase
{
}
