// The namespaces under WelriTec.Core that the binary document and drawing readers name in their using directives;
// the types the callers take from them (Escher record kinds, blip types, sprm and style kinds) stand in no built
// folder yet. Declared so the directives resolve; they hold no code.
namespace WelriTec.Core.Escher { }
namespace WelriTec.Core.Escher.Records { }
namespace WelriTec.Core.DataStreamParser { }
namespace WelriTec.Core.DataStreamParser.Escher { }
namespace WelriTec.Core.Biff_Records { }
namespace WelriTec.Core.Biff_Records.Structures { }
