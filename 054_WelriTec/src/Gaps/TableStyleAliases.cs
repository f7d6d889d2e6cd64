// The built-in table style loaders (WelriTec/Documents/Style*.cs, BuiltinStyleLoader, ...) and a few writers name the
// table style and its conditional parts TableStyleDefinition, TableStyle, ConditionalTableStyle and
// TableConditionalStyle; TableStyle2 is the table style the readers create (the style itself and, made by its
// GetConditionalFormat, each conditional part).
global using TableStyleDefinition = TableStyle2;
global using TableStyle = TableStyle2;
global using ConditionalTableStyle = TableStyle2;
global using TableConditionalStyle = TableStyle2;
// The loaders in WelriTec/Documents/Style.5, .8, .9, .11-.13 and (Style.)BuiltinStyleLoader(.2) name the same two
// sprヸ (the style they cast to; its row format, paragraph format and conditional parts as Style.3 reads them) and
// sprロ (the conditional part that style hands back).
global using sprヸ = TableStyle2;
global using sprロ = TableStyle2;
