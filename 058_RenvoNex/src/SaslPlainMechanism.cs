/*
 * Builds a SASL PLAIN initial response: an empty authorization identity, NUL, the user name
 * (prefixed by Domain and a backslash when a domain is set), NUL and the password, UTF-8 encoded
 * and then Base64.
 */
using System;
using System.Net;
using System.Collections;

internal class SaslPlainMechanism : AuthMechanism
{
    private Hashtable hashtable = new Hashtable();
    internal SaslPlainMechanism ()
    {
    }

    public EncodedCredential Authenticate(string serverResponse, NetworkCredential credential, Object context)
    {
        lock (hashtable) 
        {
            string userName = credential.UserName;
            string domain = credential.Domain;
            if ((domain != null) && (domain.Length > 0))
            {
                userName = domain + @"\" + userName;
            }
            // For example, user "a" and password "b" with no domain encode the bytes 00 61 00 62.
            string base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("\0" + userName + "\0" + credential.Password));
            return(new EncodedCredential(base64, true));
        }
    }
    
    public string AuthenticationType
    {
        get
        {
            return("PLAIN");
        }
    }
    
    public void Reset(Object context)
    {
    }
}
