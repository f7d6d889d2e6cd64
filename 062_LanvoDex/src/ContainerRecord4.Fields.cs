// The field half of the drawing container record 015 ContainerRecord4.cs: its header and the builder of the header it
// writes (the subclasses build it from their signature: StreamHeader/MetaRecord name it CreateHeader; TableWriter and
// ResourceRecord2 override it under the same name CreateHeader).
internal abstract partial class ContainerRecord4
{
    private DrawingRecordHeader mne;

    protected abstract DrawingRecordHeader CreateHeader();
}
