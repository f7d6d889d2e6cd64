using System.IO;

/// <summary>
/// Defines a method that reads a property of a paragraph/character/style/table from a binary stream.
/// </summary>
internal interface IBinaryRecordReader
{
    // Methods

    /// <summary>
    /// Reads a property of a paragraph/character/style/table.
    /// </summary>
    /// <param name="input">The byte stream of document</param>
    /// <param name="sprm">The SPRM value for getting the property handler.</param>
    /// <param name="size">The Size of the property.</param>
    void Read(BinaryReader input, int sprm, int size);
}
