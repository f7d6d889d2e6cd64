// The .doc chunk readers and writers name the style sheet they read styles by (made with no argument or with the
// synthesized flag, counted, asked for a style by index) IParentNode; the style sheet of the .doc import is StyleSheet2.
global using IParentNode = Spire.CompoundFile.Doc.StyleSheet2;
