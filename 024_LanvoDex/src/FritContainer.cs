/*
 * Describes a container record with version 0 and record type 61720 whose children are FritEntry
 * records. Reading checks the header against the template. Writing builds a header whose instance
 * field carries the number of children.
 */
using System;

internal class FritContainer : ContainerBase
{
    public static HeaderTemplate CreateFritHeader()
    {
        HeaderTemplate template = new HeaderTemplate();
        template.SetVersion(0);
        template.SetRecordType(61720);
        return template;
    }
    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        if (!HeaderTemplate.Matches(FritContainer.CreateFritHeader(), reader))
        {
            throw new Exception("'OfficeArtFritContainer' structure is not valid");
        }
    }
    protected override OfficeArtRecordHeader BuildHeader()
    {
        OfficeArtRecordHeader header = FritContainer.CreateFritHeader().ToRecordHeader();
        // The instance holds the child count; for example, three entries give instance 3.
        header.SetInstance((short)this.GetChildren().Count);
        return header;
    }
    protected override Record CreateChild()
    {
        return new FritEntry();
    }
}
