/*
 * Provides two static helpers. GuidHelper builds a Guid from a byte range through a fresh
 * GuidEncoder, and folds a string into a 32-bit hash two characters at a time. DebugWrapper passes
 * indent, listener and flush settings straight to System.Diagnostics.Debug and offers Debug-style
 * methods whose calls are dropped unless the calling code defines DEBUG or TEST. Two static flags,
 * set by SetAssertHandled and SetFailHandled, decide what the three-argument Assert does when its
 * condition is false, so they must be set before that Assert runs.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

internal class GuidHelper {
    public static Guid GuidFromBytes(byte[] bytes) {
        // Uses the whole array as the range, so a null array throws here on bytes.Length before
        // any encoding starts.
        return GuidFromBytesRange(bytes, 0, bytes.Length);
    }
    public static Guid GuidFromBytesRange(byte[] bytes, int offset, int count) {
        // Each call gets its own encoder, so calls share no encoder state. Whatever hwi makes from
        // the range goes straight to the Guid constructor and must be a form that constructor
        // accepts.
        GuidEncoder encoder = new GuidEncoder();
        return new Guid(encoder.hwi(bytes, offset, count));
    }
    /// <summary>
    /// Reads four characters per loop: the first pair feeds hash1 and the second pair feeds hash2,
    /// each pair packed as (high &lt;&lt; 16) + low. An empty string skips the loop and returns the
    /// seeds combined. A null string throws on text.Length. In the default unchecked context all
    /// the arithmetic wraps.
    /// </summary>
    public static int HashString(string text) {
        int hash1 = 352654597;
        int hash2 = hash1;
        int i = 0;
        int remaining = text.Length;
        while (remaining > 0) {
            int char0 = text[i];
            // Missing characters past the end count as zero. For "ab", char0 = 97 and char1 = 98,
            // so hash1 is XORed with (98 << 16) + 97 = 6422625.
            int char1 = remaining > 1 ? text[i + 1] : 0;
            int char2 = remaining > 2 ? text[i + 2] : 0;
            int char3 = remaining > 3 ? text[i + 3] : 0;
            hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ ((char1 << 16) + char0);
            // With two or fewer characters left, the second pair is empty, so hash2 keeps its
            // current value. For a 5-character string, the second pass reads only text[4] and
            // stops here.
            if (remaining <= 2) {
                break;
            }
            hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ ((char3 << 16) + char2);
            i += 4;
            remaining -= 4;
        }
        // Mixes the two lanes by multiplying hash2 before adding, so swapping the pairs' contents
        // changes the result.
        return hash1 + hash2 * 1566083941;
    }
}

internal class DebugWrapper {
    /// <summary>
    /// Read only by the three-argument Assert; when true, a failed assert breaks into the debugger
    /// and returns before failHandled is checked.
    /// </summary>
    private static bool assertHandled;

    /// <summary>
    /// Read only by the three-argument Assert; when true, and assertHandled is false, a failed
    /// assert throws.
    /// </summary>
    private static bool failHandled;

    /// <summary>
    /// Private and empty, so the class is used only through its static members.
    /// </summary>
    private DebugWrapper() {
    }

    /// <summary>
    /// Properties cannot carry Conditional, so these forwarders run in every build, unlike the
    /// methods below.
    /// </summary>
    public static int IndentLevel {
        [DebuggerStepThrough]
        get {
            return Debug.IndentLevel;
        }
        [DebuggerStepThrough]
        set {
            Debug.IndentLevel = value;
        }
    }

    public static int IndentSize {
        [DebuggerStepThrough]
        get {
            return Debug.IndentSize;
        }
        [DebuggerStepThrough]
        set {
            Debug.IndentSize = value;
        }
    }

    public static TraceListenerCollection Listeners {
        [DebuggerStepThrough]
        get {
            return Debug.Listeners;
        }
    }

    public static bool AutoFlush {
        [DebuggerStepThrough]
        get {
            return Debug.AutoFlush;
        }
        [DebuggerStepThrough]
        set {
            Debug.AutoFlush = value;
        }
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void SetAssertUiEnabled(bool enabled) {
        // Looks up the listener whose name is the invariant-culture text of the UTF-8 code page
        // number. If there is no such entry, or it is not a DefaultTraceListener, the pattern
        // fails and nothing changes.
        if (Listeners[Encoding.UTF8.CodePage.ToString(CultureInfo.InvariantCulture)] is DefaultTraceListener defaultTraceListener) {
            defaultTraceListener.AssertUiEnabled = enabled;
        }
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void SetAssertHandled(bool handled) {
        assertHandled = handled;
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void SetFailHandled(bool handled) {
        failHandled = handled;
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Flush() {
    }

    [DebuggerStepThrough]
    [Conditional("TEST")]
    [Conditional("DEBUG")]
    public static void Write(bool value) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(bool condition, string message) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(bool condition, string message, string detailMessage) {
        // A true condition does nothing. A false one breaks if assertHandled is set, otherwise
        // throws if failHandled is set, otherwise returns quietly.
        if (!condition) {
            if (assertHandled) {
                Debugger.Break();
                return;
            }
            if (failHandled) {
                // The StackTrace starts at frame 0 with file information, so the exception message
                // lists this Assert frame and its callers.
                throw new InvalidOperationException(new StackTrace(0, true).ToString());
            }
        }
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(string message) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert(string message, string detailMessage) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(string message) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(object value) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(string message, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine(object value, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLineIf(bool condition, string message) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLineIf(bool condition, object value) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLineIf(bool condition, string message, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLineIf(bool condition, object value, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(string message) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(object value) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(string message, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(object value, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteIf(bool condition, string message) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteIf(bool condition, object value) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteIf(bool condition, string message, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteIf(bool condition, object value, string category) {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Indent() {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Unindent() {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Assert() {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void WriteLine() {
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Break() {
        // Breaks unconditionally whenever the call is compiled in, whatever the two flags say.
        Debugger.Break();
    }

    [DebuggerStepThrough]
    [Conditional("DEBUG")]
    [Conditional("TEST")]
    public static void Write(Type type) {
    }
}
