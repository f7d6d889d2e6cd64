// The readers and writers name the shading value of the character (370), paragraph (1460) and cell (3170) keys
// CellShading, ShadingArgs or TabInfo; it is ShadingInfo (texture, fore and pattern colour over an owner format and key).
global using CellShading = ShadingInfo;
global using ShadingArgs = ShadingInfo;
global using TabInfo = ShadingInfo;
