using System.IO;

// Define a delegate type named StreamWriteHandler
internal delegate void StreamWriteHandler(string name, Stream stream);
