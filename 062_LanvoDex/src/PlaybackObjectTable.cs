/*
 * Stores playback objects by integer index in a Hashtable. Setting an index replaces its entry,
 * reading an unset index gives null, and the context's record parser is also exposed.
 */
using System.Collections;
using System.Runtime.CompilerServices;

internal class PlaybackObjectTable {
	public PlaybackObjectTable(PlaybackContext A_0) {
		this.context = A_0;
	}

	[SpecialName]
	public sprḓ RecordParser() {
		return this.context.RecordParser();
	}

	public object GetValue(int A_0) {
		return this.objects[A_0];
	}

	public void SetValue(int A_0, object A_1) {
		this.objects[A_0] = A_1;
	}

	private readonly PlaybackContext context;
	private readonly Hashtable objects = new Hashtable();
}
