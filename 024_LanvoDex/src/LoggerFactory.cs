/// <summary>
/// Creates loggers, returning a new Logger2 instance on every CreateLogger call.
/// </summary>
internal class LoggerFactory : LoggerFactoryBase {
public sprỌ CreateLogger() {
return new Logger2(); }
}
