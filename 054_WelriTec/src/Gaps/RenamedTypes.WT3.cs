// Aliases joining names the callers use to the classes that hold them.
global using CompressionLevel = Spire.Compression.CompressionLevel;
