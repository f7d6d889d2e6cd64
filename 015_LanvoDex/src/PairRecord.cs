/*
 * Serializes an ActionChain followed by a FlaggedRecord2, in that order both ways. It can also
 * search the second record's resources for a tagged object list by key.
 */
using System.IO;
internal partial class PairRecord : SerializableBase {
    internal ActionChain First {
        get { return first; }
    }
    internal FlaggedRecord2 Second {
        get { return second; }
    }
    protected override void SerializeBody(System.IO.BinaryReader reader) {
        first.Read(reader);
        second.Read(reader);
    }
    protected override void SerializeBody(System.IO.BinaryWriter writer) {
        first.Write(writer);
        second.Write(writer);
    }
    /// <summary>
    /// When the list sits directly in a child, the matching TaggedObjectList is returned. When the
    /// list is the first child of a nested resource, the enclosing ResourceRecord2 is returned
    /// instead. The result is null when there are no resources or nothing matches.
    /// </summary>
    public object FindByKey(int key) {
        ResourceRecord2 container = second.Payload.resources;
        if (container == null) {
            return null;
        }
        // Starts at index 1, so child 0 is never examined.
        for (int index = 1; index < container.Children.Count; index++) {
            ObjectFactory factory = container.Children[index] as ObjectFactory;
            if (factory == null || factory.GetContent() == null) {
                continue;
            }
            TaggedObjectList list = factory.GetContent() as TaggedObjectList;
            if (list != null) {
                if (list.Links().GetKey() == key) {
                    return list;
                }
                continue;
            }
            ResourceRecord2 resource = factory.GetContent() as ResourceRecord2;
            if (resource == null) {
                continue;
            }
            list = resource.Children[0] as TaggedObjectList;
            if (list != null && list.Links().GetKey() == key) {
                return resource;
            }
        }
        return null;
    }
    public PairRecord() {
        first = new ActionChain();
        second = new FlaggedRecord2();
    }
}
