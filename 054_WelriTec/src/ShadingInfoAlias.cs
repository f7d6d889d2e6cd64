// Written from its callers (FieldValueWriter and its WordML subclass Utf8RtfWriter): the shading
// property FieldValueWriter.VisitNode writes is ShadingInfo (back colour, texture, fore colour), the type its twin
// WelriTec.ContentWriter names in the same virtual (WriteNode(ShadingInfo)).
global using AttributeValue = ShadingInfo;
