using System.IO;

class AixRecordFactory : ObjectList
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AixRecordFactory"/> class.
    /// </summary>
    internal AixRecordFactory()
        : base(4)
    {
    }

    /// <summary>
    /// Reads a record from the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override object ReadRecord(BinaryReader reader)
    {
        return new AixRecord(reader);
    }
}
