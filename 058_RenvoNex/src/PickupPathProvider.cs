/*
 * Finds the mail pickup directory by reading a web-root path from the local machine registry. It
 * then resolves the path's sibling mailroot\Pickup folder. If the key or value is missing or
 * empty, it throws instead of guessing a default.
 */
using Microsoft.Win32;

internal sealed class PickupPathProvider {
    public static string GetPickupDirectory() {
        RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\InetStp");
        if (registryKey == null) {
            throw new ProtocolException("Unable to determine pickup directory. Please specify it manually.");
        }
        string stringValue;
        // The key is disposed as soon as the value is read, before any path work.
        using (registryKey) {
            // A value that is not a string becomes null through the as cast, and is then handled
            // like a missing one.
            stringValue = (registryKey.GetValue("PathWWWRoot") as string);
        }
        if (stringValue == null || stringValue.Length == 0) {
            throw new ProtocolException("Unable to determine pickup directory. Please specify it manually.");
        }
        // The relative segment climbs out of the web root, and GetFullPath normalizes it: a root
        // of C:\inetpub\wwwroot becomes C:\inetpub\mailroot\Pickup.
        stringValue = global::System.IO.Path.GetFullPath(global::System.IO.Path.Combine(stringValue, "..\\mailroot\\Pickup"));
        return stringValue;
    }
}
