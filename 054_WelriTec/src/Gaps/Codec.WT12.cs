// The picture format enum stands in namespace WelriTec (WelriTec/Codec.cs); GuidKeyedRecord and Interfaces.2 name it from the
// global namespace without importing WelriTec.
global using Codec = WelriTec.Codec;
