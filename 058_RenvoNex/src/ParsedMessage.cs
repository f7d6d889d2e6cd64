/*
 * Builds a message summary from a FolderEntry: subject, read and attachment flags in its own
 * fields, and header values stored through the inherited fow member. TryParse is the only way to
 * create one, because the constructor is private. It walks each DelegateUser of the entry, keeps
 * only those that pass a chain of null and suffix checks, and maps each property's lower-cased
 * local name through a lazily built static table to a switch case. Each case decodes the
 * property's inner XML and stores it.
 */
using System;
using System.Collections.Generic;
using RenvoNex;

internal class ParsedMessage : ContentItem
{
    /// <summary>
    /// Set only by TryParse from the hasattachment property; it stays false when that property is
    /// absent.
    /// </summary>
    protected bool HasAttachment;
    private string subject;
    /// <summary>
    /// True only when the read property's decoded value is exactly "1"; any other value, or no such
    /// property, leaves it false.
    /// </summary>
    private bool isRead;

    private ParsedMessage()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetSubject()
    {
        return subject;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool GetIsRead()
    {
        return isRead;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool GetHasAttachment()
    {
        return HasAttachment;
    }

    /// <summary>
    /// Returns false with message null when entry is null or its ccs() array is null or empty.
    /// Otherwise message is always allocated, and the result is true if cct() is non-null or any
    /// name from the table is seen, even when its value fails to parse. Example: with cct() null
    /// and only unknown property names, the method returns false but still hands back a non-null
    /// message.
    /// </summary>
    internal static bool TryParse(FolderEntry entry, out ParsedMessage message)
    {
        message = null;
        bool result = false;
        if (entry == null)
        {
            return false;
        }
        if (entry.ccs() == null)
        {
            return false;
        }
        if (entry.ccs().Length == 0)
        {
            return false;
        }
        message = new ParsedMessage();
        if (entry.cct() != null)
        {
            message.subject = entry.cct();
            result = true;
        }
        // Each DelegateUser is handled inside its own try, so an exception skips only that user's
        // remaining properties and the loop goes on to the next user.
        DelegateUser[] array = entry.ccs();
        for (int num4 = 0; num4 < array.Length; num4++)
        {
            DelegateUser delegateUser = array[num4];
            try
            {
                if (delegateUser.EmailAddress() == null)
                {
                    continue;
                }
                // Only delegate users whose EmailAddress() ends with the literal "200 OK"
                // contribute properties.
                if (!delegateUser.EmailAddress().EndsWith("200 OK"))
                {
                    continue;
                }
                if (delegateUser.Delegate() == null)
                {
                    continue;
                }
                if (delegateUser.Delegate().ofz() == null)
                {
                    continue;
                }
                if (delegateUser.Delegate().ofz().Length <= 0)
                {
                    continue;
                }
                PropertyDefinition[] array2 = delegateUser.Delegate().ofz();
                for (int i = 0; i < array2.Length; i++)
                {
                    PropertyDefinition property = array2[i];
                    if (property.GetLocalName() == null)
                    {
                        continue;
                    }
                    // Lower-casing matches the table's lowercase keys, so "Subject" and "SUBJECT"
                    // both map to 0.
                    string text2 = property.GetLocalName().ToLower();
                    // The table is built once, on first use, and kept in the static
                    // NameIdMaps.acet for later calls; its numbers are only labels for the switch
                    // cases.
                    if (NameIdMaps.acet == null)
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
                        NameIdMaps.acet = dictionary;
                    }
                    int num6;
                    if (!NameIdMaps.acet.TryGetValue(text2, out num6))
                    {
                        continue;
                    }
                    switch (num6)
                    {
                        case 0:
                            {
                                result = true;
                                // If DecodeAsciiText throws, the jvc output is stored undecoded
                                // instead, so a decoding failure still leaves a subject set.
                                string text = HtmlEncoder.jvc(property.GetInnerXml());
                                try
                                {
                                    message.fow.twp(TextDecoding.DecodeAsciiText(text));
                                }
                                catch
                                {
                                    message.fow.twp(text);
                                }
                                break;
                            }
                        case 1:
                            result = true;
                            try
                            {
                                // The value may hold several addresses; only the first parsed one
                                // is kept, and a parse failure leaves the sender unset.
                                MailAddressCollection mailAddressCollection = new MailAddressCollection();
                                mailAddressCollection.Add(HtmlEncoder.jvc(property.GetInnerXml()));
                                if (mailAddressCollection.Count > 0)
                                {
                                    message.fow.tws(mailAddressCollection[0]);
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case 2:
                            result = true;
                            try
                            {
                                // The to and cc values are added to collections, so repeated
                                // properties accumulate instead of replacing each other.
                                message.fow.twy().Add(HtmlEncoder.jvc(property.GetInnerXml()));
                            }
                            catch (Exception)
                            {
                            }
                            break;
                        case 3:
                            result = true;
                            try
                            {
                                message.fow.twp().Add(HtmlEncoder.jvc(property.GetInnerXml()));
                            }
                            catch
                            {
                            }
                            break;
                        case 4:
                            result = true;
                            try
                            {
                                message.fow.twu(HtmlEncoder.jvc(property.GetInnerXml()));
                            }
                            catch
                            {
                            }
                            break;
                        case 5:
                            result = true;
                            try
                            {
                                // DateTime.Parse uses the current culture; an unparseable value
                                // leaves the date unset while result is still true.
                                message.fow.twp(DateTime.Parse(HtmlEncoder.jvc(property.GetInnerXml())));
                            }
                            catch
                            {
                            }
                            break;
                        case 6:
                            result = true;
                            try
                            {
                                message.isRead = (HtmlEncoder.jvc(property.GetInnerXml()) == "1");
                            }
                            catch (Exception)
                            {
                            }
                            break;
                        case 7:
                            result = true;
                            // This case has no inner try, so an exception here reaches the
                            // per-user catch and ends processing of that user's remaining
                            // properties.
                            message.HasAttachment = (HtmlEncoder.jvc(property.GetInnerXml()) == "1");
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        return result;
    }
}
