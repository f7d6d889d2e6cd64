// The picture format enum stands in namespace WelriTec (WelriTec/Codec.cs); Interfaces.2 names it from the global namespace
// without importing WelriTec.
global using Codec = WelriTec.Codec;
