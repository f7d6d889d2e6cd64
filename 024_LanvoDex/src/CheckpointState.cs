/*
 * Holds an optional StateData whose presence flag decides whether the binary read and write
 * overrides touch the stream at all.
 */
using System.IO;

internal class CheckpointState : RecordBase {
    private bool hasData;
    private StateData data;

    public CheckpointState() {
    }

    internal bool HasData {
        get {
            return this.hasData;
        }
        set {
            this.hasData = value;
        }
    }

    internal StateData Data {
        get {
            return this.data;
        }
        set {
            // Assigning null clears the flag, so a later write emits nothing.
            this.hasData = !(value == null);
            this.data = value;
        }
    }

    protected override void abhk(BinaryReader A_0) {
        // The flag must already be set before reading, because nothing read here decides it.
        if (!this.hasData) {
            return;
        }
        // Assigning through the Data setter keeps the flag true.
        this.Data = new StateData();
        this.Data.__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void abhk(BinaryWriter A_0) {
        if (!this.hasData) {
            return;
        }
        this.Data.__n353767b239099863e13ca954(A_0);
    }
}
