/*
 * Contract that takes a sprm code, its type, an operand and a BinaryReader, and returns a bool.
 */
#nullable disable
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc;

internal interface ISprmHandler
{
    bool Handle(SprmCode code, SprmType type, int operand, BinaryReader reader);
}
