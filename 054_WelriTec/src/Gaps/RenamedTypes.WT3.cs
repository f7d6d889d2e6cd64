// Aliases joining names the callers use to the classes that hold them.
global using CompressionLevel = Spire.Compression.CompressionLevel;
// The simple (non-complex) shape property entry, MS-ODRAW FOPTE with an op value: (id, blip-id flag, value).
global using EscherSimpleProperty = FlaggedRecord;
// The shape flip (attribute 4096): FlipKind.cs was a copy with placeholder member names (Kind0..Kind3 = 0..3) that no caller uses.
global using FlipKind = WelriTec.Core.DataStreamParser.Escher.FlipOrientation;
