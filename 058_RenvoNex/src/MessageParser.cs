/*
 * Turns a multi-status folder response into a message entry whose id, read flag and attachment
 * flag can then be read through the getters. TryParse takes the id from the response, then walks
 * each inner response and skips those whose status does not end in "200 OK". For each remaining
 * property it lowercases the name and looks it up in a shared name-to-code table, which is built
 * on first use and kept in KeywordTables. The matched code picks which field of the new entry
 * receives the decoded value. Unknown names are ignored, and most failed conversions are swallowed
 * so that parsing can go on.
 */
using System;
using System.Collections.Generic;
using RenvoNex;

internal class MessageParser : FolderEntry
{
    //
    // Public methods
    //

    public override string GetMessageId()
    {
        return this.messageId;
    }

    public override bool GetIsRead()
    {
        return this.isRead;
    }

    public override bool GetHasAttachments()
    {
        return this.hasAttachments;
    }


    //
    // Protected fields
    //

    protected bool hasAttachments;


    //
    // Private fields
    //

    private string messageId;
    /// <summary>
    /// True only when the decoded "read" value equals "1", so values such as "true" or "yes" leave
    /// it false.
    /// </summary>
    private bool isRead;


    /// <summary>
    /// Private, so instances come only from TryParse.
    /// </summary>
    private MessageParser()
    {
    }

    //
    // Internal methods
    //

    internal static bool TryParse(DavResource response, out MessageParser message)
    {
        // Assigned first so the out parameter is null on the early returns for a null response or
        // an empty response list.
        message = null;
        // Becomes the return value: true once an id or any recognised property name is seen, even
        // if converting that property's value later fails.
        bool parsed = false;

        if (response == null)
        {
            return false;
        }

        if (response.cdm() == null || response.cdm().Length == 0)
        {
            return false;
        }

        // From here the out value is non-null even when TryParse returns false, for example when
        // there is no id and no property name is recognised.
        message = new MessageParser();
        if (response.cdn() != null)
        {
            message.messageId = response.cdn();
            parsed = true;
        }

        foreach (DavResponse current in response.cdm())
        {
            // An exception not caught inside a case skips the rest of this response's properties,
            // and the loop then moves on to the next response.
            try
            {
                // A status such as "HTTP/1.1 200 OK" passes this check, while a status ending in
                // "404 Not Found" causes the whole response to be skipped.
                if (current.gwt() == null || !current.gwt().EndsWith("200 OK"))
                {
                    continue;
                }
                if (current.gws() == null || current.gws().ogt() == null || current.gws().ogt().Length <= 0)
                {
                    continue;
                }

                foreach (DavProperty current2 in current.gws().ogt())
                {
                    if (current2.pyy() == null)
                    {
                        continue;
                    }
                    // Lowercasing makes "Subject", "SUBJECT" and "subject" all match the same
                    // table key.
                    string key = current2.pyy().ToLower();
                    // The table is created on the first call and stored in a static, and every
                    // later call reuses it.
                    if (KeywordTables.KeyTableFn == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                        dictionary.Add("subject", 0);
                        dictionary.Add("from", 1);
                        dictionary.Add("to", 2);
                        dictionary.Add("cc", 3);
                        dictionary.Add("messageimpl-id", 4);
                        dictionary.Add("date", 5);
                        dictionary.Add("read", 6);
                        dictionary.Add("hasattachment", 7);
                        KeywordTables.KeyTableFn = dictionary;
                    }
                    int num;
                    if (!KeywordTables.KeyTableFn.TryGetValue(key, out num))
                    {
                        continue;
                    }
                    switch (num)
                    {
                        case 0:
                            {
                                parsed = true;
                                string subject = UriHelper.jvw(current2.pza());
                                // If the EncodingFactory conversion throws, the undecoded subject
                                // text is stored instead.
                                try
                                {
                                    message.fpq.txj(EncodingFactory.ohx(subject));
                                }
                                catch
                                {
                                    message.fpq.txj(subject);
                                }
                                continue;
                            }
                        case 1:
                            parsed = true;
                            try
                            {
                                MailAddressCollection mailAddressCollection = new MailAddressCollection();
                                mailAddressCollection.Add(UriHelper.jvw(current2.pza()));
                                // Only the first parsed address is kept as the sender.
                                if (mailAddressCollection.Count > 0)
                                {
                                    message.fpq.txm(mailAddressCollection[0]);
                                }
                            }
                            catch { }
                            continue;
                        case 2:
                            parsed = true;
                            try
                            {
                                message.fpq.txs().Add(UriHelper.jvw(current2.pza()));
                            }
                            catch (Exception) { }
                            continue;
                        case 3:
                            parsed = true;
                            try
                            {
                                message.fpq.txj().Add(UriHelper.jvw(current2.pza()));
                            }
                            catch { }
                            continue;
                        case 4:
                            parsed = true;
                            try
                            {
                                message.fpq.txo(UriHelper.jvw(current2.pza()));
                            }
                            catch { }
                            continue;
                        case 5:
                            parsed = true;
                            try
                            {
                                // If DateTime.Parse rejects the text, the exception is swallowed
                                // and the date is left unset.
                                message.fpq.txj(DateTime.Parse(UriHelper.jvw(current2.pza())));
                            }
                            catch { }
                            continue;
                        case 6:
                            parsed = true;
                            try
                            {
                                message.isRead = (UriHelper.jvw(current2.pza()) == "1");
                            }
                            catch (Exception) { }
                            continue;
                        case 7:
                            parsed = true;
                            // Unlike the other cases, this one has no try block, so a failure here
                            // is caught by the outer handler and ends this response.
                            message.hasAttachments = (UriHelper.jvw(current2.pza()) == "1");
                            continue;
                        default:
                            continue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        return parsed;
    }


}
