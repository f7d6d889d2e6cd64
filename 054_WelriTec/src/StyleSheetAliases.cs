// The .doc chunk readers and writers name the style sheet they read styles by (made with no argument or with the
// synthesized flag, counted, asked for a style by index) IParentNode; the style sheet of the .doc import is StyleSheet2.
global using IParentNode = Spire.CompoundFile.Doc.StyleSheet2;
// The character properties over that style sheet (made from the sheet alone, read by CharacterSprmHelper, FontIndex) are named
// BookmarkRef by the chunk readers and writers; the class is CellFormat3.
global using BookmarkRef = CellFormat3;
