/*
 * Translates caller-side names into pieces of a SQL-style search query: property names become
 * quoted URNs, and operator symbols become query keywords. Both tables are filled once in the
 * static constructor and only read afterwards. An unknown name yields an empty string rather than
 * an exception.
 */
using System.Collections.Generic;
internal class ExchangeQueryNames
{
    private static readonly IDictionary<string, string> propertyUrns;
    private static readonly IDictionary<string, string> operatorKeywords;
    static ExchangeQueryNames()
    {
        propertyUrns = new Dictionary<string, string>();
        // Each URN keeps its surrounding double quotes, so it can be placed into a query as a
        // quoted identifier as is.
        propertyUrns.Add("To", "\"urn:schemas:httpmail:to\"");
        propertyUrns.Add("Body", "\"urn:schemas:httpmail:textdescription\"");
        propertyUrns.Add("Bcc", "\"urn:schemas:httpmail:bcc\"");
        propertyUrns.Add("Cc", "\"urn:schemas:httpmail:cc\"");
        propertyUrns.Add("From", "\"urn:schemas:httpmail:from\"");
        propertyUrns.Add("Subject", "\"urn:schemas:httpmail:subject\"");
        propertyUrns.Add("InternalDate", "\"urn:schemas:httpmail:datereceived\"");
        propertyUrns.Add("SentDate", "\"urn:schemas:httpmail:date\"");
        propertyUrns.Add("IsRead", "\"urn:schemas:httpmail:read\"");
        propertyUrns.Add("HasAttachment", "\"urn:schemas:httpmail:hasattachment\"");
        propertyUrns.Add("IsSubmitted", "\"urn:schemas:httpmail:submitted\"");
        propertyUrns.Add("Priority", "\"urn:schemas:httpmail:priority\"");
        propertyUrns.Add("ImportanceType", "\"urn:schemas:httpmail:ImportanceType\"");
        propertyUrns.Add("ContentClass", "\"DAV:contentclass\"");
        operatorKeywords = new Dictionary<string, string>();
        // Contains maps to LIKE, so any wildcards must come with the value being compared.
        operatorKeywords.Add("Contains", "LIKE");
        operatorKeywords.Add("Not", "NOT");
        operatorKeywords.Add("|", "OR");
        operatorKeywords.Add("&", "AND");
        operatorKeywords.Add("=", "=");
        operatorKeywords.Add("<", "<");
        operatorKeywords.Add(">", ">");
        operatorKeywords.Add("<=", "<=");
        operatorKeywords.Add(">=", ">=");
        // != becomes <>, while the other comparison symbols pass through unchanged.
        operatorKeywords.Add("!=", "<>");
        operatorKeywords.Add("IsEmpty", "IS NULL");
    }
    public static string GetPropertyUrn(string name)
    {
        // The default comparer is case-sensitive, so "to" returns empty; a null name makes
        // ContainsKey throw.
        if (!propertyUrns.ContainsKey(name))
        return string.Empty; 

        return propertyUrns[name];
    }
    public static string GetOperatorKeyword(string name)
    {
        if (!operatorKeywords.ContainsKey(name))
        return string.Empty; 

        return operatorKeywords[name];
    }
}
