/// <summary>
/// Parameterless delegate type that returns a System.Text.Encoding when invoked.
/// </summary>
internal delegate System.Text.Encoding EncodingProvider();
