/// <summary>
/// Associates an arbitrary object with a PropertyKey; neither field is checked for null here.
/// </summary>
internal class TaggedValue
    {
        internal PropertyKey Descriptor;
        internal object Tag;
}
