// Written from its caller (QuotedPrintableEncoder, the quoted-printable decoder): where the decoder stands in an "=XY" escape.
internal enum ConversationAction
{
	Text,
	EqualSign,
	PendingEqualSign,
	FirstDigit,
	SkipByte,
}
