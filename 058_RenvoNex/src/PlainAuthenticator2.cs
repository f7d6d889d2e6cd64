using System;
using System.Collections;
using System.Text;

internal partial class PlainAuthenticator2 : IImapExtension
{
    private Hashtable syncRoot = new Hashtable();
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="PlainAuthenticator2"/> class.
    /// </summary>
    internal PlainAuthenticator2()
    {
    }
    #endregion
    #region Public
    /// <summary>
    /// Perform login to the server.
    /// </summary>
    /// <param name="host">Server.</param>
    /// <param name="credentials">Network account.</param>
    /// <param name="parameters">Parameters of the authentication invoke parameter.</param>
    public SettingEntry Logon(string host, System.Net.NetworkCredential credentials, object parameters)
    {
        // The lock guards nothing shared, because every value here comes from the arguments.
        lock ((syncRoot))
        {
            string userName = credentials.UserName;
            if (credentials.Domain != null)
            {
                if (credentials.Domain.Length > 0)
                {
                    userName = credentials.Domain + "\\" + userName;
                }
            }

            // The credential string is an empty authorization identity, a NUL, the user name, a
            // NUL and the password, all UTF-8 encoded and then base64 encoded as the PLAIN
            // mechanism expects.
            string str = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("\0" + userName + "\0" + credentials.Password));

            return new SettingEntry(str, false);
        }
    }
    /// <summary>
    /// Gets the authentication mechanism name.
    /// </summary>
    public string Name
    {
        get { return "PLAIN"; }
    }

    /// <summary>
    /// Clears the authentication context.
    /// </summary>
    public void Clear(object o)
    {
    }
    #endregion
}
