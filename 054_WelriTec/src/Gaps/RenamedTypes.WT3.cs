// Aliases joining names the callers use to the classes that hold them.
global using CompressionLevel = Spire.Compression.CompressionLevel;
// The simple (non-complex) shape property entry, MS-ODRAW FOPTE with an op value: (id, blip-id flag, value).
global using EscherSimpleProperty = FlaggedRecord;
