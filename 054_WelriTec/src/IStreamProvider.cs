/// <summary>
/// Returns a Stream for each SignatureBlock passed to GetStream.
/// </summary>
internal interface IStreamProvider {
    System.IO.Stream GetStream(SignatureBlock block);
}
