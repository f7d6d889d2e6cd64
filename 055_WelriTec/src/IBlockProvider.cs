/*
 * Exposes a primary and an alternate block collection of the same type.
 */
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

#pragma warning disable 0109
internal interface IBlockProvider
{
	sprᨘ Blocks { get; }

	sprᨘ AlternateBlocks { get; }
}
