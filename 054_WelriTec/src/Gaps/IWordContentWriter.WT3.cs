// Written from its implementer (WordWriterBase, the .doc writer): the 18 members it implements explicitly, as written there.
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal interface IWordContentWriter
{
    StyleCollection3 ᜀ();
    int ᜁ();
    void ᜀ(int value);
    PropertyValue ᜂ();
    void ᜀ(PropertyValue value);
    sprᰪ ᜃ();
    PropertyValue ᜅ();
    void ᜁ(PropertyValue value);
    sprẜ ᜇ();
    DrawingContainer ᜆ();
    void ᜂ(string text);
    void ᜁ(int nestingLevel);
    void ᜀ(string code, bool hasSeparator);
    void ᜉ();
    bool ᜈ();
    void ᜃ(string code);
    int ᜀ(TextBoxFormat format);
    void ᜁ(string name);
}
