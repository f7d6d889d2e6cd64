/*
 * Reports warnings by type, source and message, with an overload that also carries an object.
 */
using LanvoDex.General.Paper.Base;

internal interface IWarningCallback
{
	void Warn(WarningTypeCore type, WarningSourceCore source, string message);

	void Warn(WarningTypeCore type, WarningSourceCore source, string message, object data);
}
