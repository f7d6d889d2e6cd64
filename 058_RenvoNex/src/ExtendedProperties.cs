/*
 * A list of AttachmentParser objects with no behaviour beyond Collection's.
 */
using System.Collections.ObjectModel;
internal sealed class ExtendedProperties : Collection<AttachmentParser> {
	public ExtendedProperties() {
	}
}
