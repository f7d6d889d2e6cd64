using System;
using System.Resources;
internal class Logger2 : sprỌ {
private ILogSink Sink { get { return LogManager.ᜀ().ᜁ().ᜀ(); } }

#region Logging methods

/// <summary>
/// Log debugging
/// </summary>
/// <param name="message">Message to log</param>
public void Debug(string A_0) {
if (Sink.ᜁ()) Sink.ᜁ(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4),
A_0 ));
}

/// <summary>
/// Log debugging
/// </summary>
/// <param name="message">Message to log</param>
void sprỌ.ᜀ(string A_0) {
this.Debug(A_0);
}

/// <summary>
/// Log provided exception with provided message
/// </summary>
/// <param name="message">Message to log</param>
/// <param name="exception">Exception to log</param>
public void Error(string A_0, Exception A_1) {
if (Sink.ᜁ()) Sink.ᜀ(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 6),
A_0 , A_1 .ToString()));
}

/// <summary>
/// Log provided exception
/// </summary>
/// <param name="exception">Exception to log</param>
public void Fatal(Exception A_0) {
if (Sink.ᜁ()) Sink.ᜀ(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17),
A_0 .ToString()));
}

/// <summary>
/// Log information
/// </summary>
/// <param name="message">Message to log</param>
public void Info(string A_0) {
if (Sink.ᜀ()) Sink.ᜀ(A_0 );
}
#endregion Logging methods
}
