// Written from its callers: the output options the view layer's page canvas (062 RenderLayer: Save/WriteStream pass
// new DefaultEncodingOptions() to WriteTextEncoded/WriteStreamEncoded; PageRenderer4 overrides WriteStreamEncoded) hands to
// its writer. No caller reads a member of them, so they carry none.
internal interface IEncodingOptions
{
}

/// <summary>The options used when the caller gives none.</summary>
internal class DefaultEncodingOptions : IEncodingOptions
{
}
