/// <summary>
/// Exception thrown when compound file data cannot be parsed; the parameterless form supplies a
/// fixed default message.
/// </summary>
[System.Serializable]
internal class CompoundFileFormatException : System.Exception {
    private const string DefaultMessage = "Unable to parse compound file. Wrong file format.";
    public CompoundFileFormatException() : base(DefaultMessage) {
    }
    public CompoundFileFormatException(string message) : base(message) {
    }
}
