/*
 * Links a SourceRef to a TargetRef as a single pair of values.
 */
using System.Diagnostics.CodeAnalysis;

struct Mapping
{
	public SourceRef Source;
	public TargetRef Target;
}
