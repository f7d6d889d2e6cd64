/*
 * A static-only helper whose CreateGuid ignores its arguments and returns a new Guid.
 */
using System;

internal class ValueHelper {
    private ValueHelper() {
    }

    public static Guid CreateGuid(params object[] A_0) {
        return Guid.NewGuid();
    }
}
