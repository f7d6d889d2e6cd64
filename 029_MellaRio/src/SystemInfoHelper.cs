internal class SystemInfoHelper
{
    internal static string GetUserName()
    {
        string userName;
        
        try
        {
            // Gets the user name of the person who started the current thread.
            userName = System.Environment.UserName;
        }
        catch
        {
            userName = "";
        }

        return userName;
    }

    internal static string GetCurrentDirectory()
    {
        return System.Environment.CurrentDirectory;
    }
}
