/// <summary>
/// Associates an arbitrary object with a LookupKey; neither field is checked for null here.
/// </summary>
internal class TaggedValue
    {
        internal LookupKey Descriptor;
        internal object Tag;
}
