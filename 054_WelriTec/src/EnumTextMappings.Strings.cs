// Hidden-string holders EnumTextMappings reads (ColumnCollection.b(spr1139.u870, n) and the like), held by no folder.
// Following the rule for hidden-string helpers (the helper gives back the text it is passed), these are passed no text,
// so each holds the empty string; no text is decoded or filled in. Partial: DocumentContext5.2 also constructs a spr1889
// (the routing slip, held by no folder), which can be written beside this.
internal partial class spr1139
{
	internal const string u870 = "";
}

internal partial class spr933
{
	internal const string u9 = "";
}

internal partial class spr1889
{
	internal const string u253 = "";
}

internal partial class spr1366
{
	internal const string u17 = "";
}

internal partial class spr2073
{
	internal const string u737 = "";
}

internal partial class spr347
{
	internal const string v888 = "";
}

internal partial class spr3423
{
	internal const string v662 = "";
}

internal partial class spr4609
{
	internal const string v273 = "";
}

internal partial class spr4916
{
	internal const string v162 = "";
}

internal partial class spr5398
{
	internal const string GMx = "";
}
