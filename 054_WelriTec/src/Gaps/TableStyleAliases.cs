// The built-in table style loaders (WelriTec/Documents/Style*.cs, BuiltinStyleLoader, ...) and a few writers name the
// table style and its conditional parts TableStyleDefinition, TableStyle, ConditionalTableStyle and
// TableConditionalStyle; TableStyle2 is the table style the readers create (the style itself and, made by its
// GetConditionalFormat, each conditional part).
global using TableStyleDefinition = TableStyle2;
global using TableStyle = TableStyle2;
global using ConditionalTableStyle = TableStyle2;
global using TableConditionalStyle = TableStyle2;
