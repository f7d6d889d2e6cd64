/// <summary>
/// Drawing record type codes grouped by range: containers 0xF000 to 0xF005, records 0xF006 to
/// 0xF017, image kinds 0xF018 to 0xF02A, and a separate 0xF118 to 0xF122 block. The gaps, such as
/// 0xF00C, 0xF00E and 0xF016, have no names. DeletedPspl (0xF11D) is listed after SplitMenuColors
/// (0xF11E), but enum order has no effect on the values.
/// </summary>
internal enum ControlCode2
{
	DggContainer = 0xF000,
	BStoreContainer = 0xF001,
	DgContainer = 0xF002,
	SpgrContainer = 0xF003,
	SpContainer = 0xF004,
	SolverContainer = 0xF005,
	Dgg = 0xF006,
	Bse = 0xF007,
	Dg = 0xF008,
	Spgr = 0xF009,
	Sp = 0xF00A,
	Opt = 0xF00B,
	ClientTextbox = 0xF00D,
	ChildAnchor = 0xF00F,
	ClientAnchor = 0xF010,
	ClientData = 0xF011,
	ConnectorRule = 0xF012,
	AlignRule = 0xF013,
	ArcRule = 0xF014,
	ClientRule = 0xF015,
	CalloutRule = 0xF017,
	BlipFirst = 0xF018,
	BlipEmf = 0xF01A,
	BlipWmf = 0xF01B,
	BlipPict = 0xF01C,
	BlipJpeg = 0xF01D,
	BlipPng = 0xF01E,
	BlipDib = 0xF01F,
	BlipJpegCmyk = 0xF02A,

	RegroupItems = 0xF118,
	ColorMru = 0xF11A,
	SplitMenuColors = 0xF11E,
	DeletedPspl = 0xF11D,
	TertiaryOpt = 0xF122
}
