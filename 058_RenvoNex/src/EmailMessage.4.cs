internal partial class EmailMessage
{
    /// <summary>
    /// 把来自 <paramref name="part" /> 的数据部传送到这个消息。
    /// </summary>
    /// <param name="part">MIME 部</param>
    /// <param name="copyStream">无法识别的第一个部是否从内容流复制。</param>
    private void CollectBodyParts(MailPart part, bool copyStream)
    {
        System.Collections.ObjectModel.Collection<MailPart> parts = null;
        if (part == null)
        {
            return;
        }

        // Only a MimeMultipart is routed. A null part, a part that is not a MimeMultipart, or a
        // multipart whose ebf() list is null or empty returns without changing the message.
        if (!(part is MimeMultipart))
        {
            return;
        }

        parts = ((MimeMultipart)part).ebf();
        if (parts == null || parts.Count < 1)
        {
            return;
        }

        // The first child is handled apart from the rest. A child with no content type is given
        // application/octet-stream, and that type is written back onto the part so later code
        // reads the same value.
        RenvoNex.ContentType firstType = parts[0].ContentType();
        if (firstType == null)
        {
            firstType = new RenvoNex.ContentType("application/octet-stream");
            parts[0].ContentType(firstType);
        }

        string mediaType = firstType.MediaType.ToLower();
        // The map is built on first use and kept in a static field of AddressTypeLookup. Its keys
        // are lower case, which is why mediaType is lowered first; an unknown type gets kind -1
        // and falls to the default branch.
        if (AddressTypeLookup.wms == null)
        {
            AddressTypeLookup.wms = new System.Collections.Generic.Dictionary<string, int>(6){{ "multipart/report", 0 }, { "multipart/related", 1 }, { "multipart/alternative", 2 }, { "multipart/mixed", 3 }, { "text/plain", 4 }, { "text/html", 5 } };
        }

        int kind;
        if (!AddressTypeLookup.wms.TryGetValue(mediaType, out kind))
        {
            kind = -1;
        }

        // Cases follow the wms values: report, related, alternative and mixed go to their
        // multipart handlers, text/plain goes to ReadHtmlBody and text/html goes to ReadTextPart,
        // and both text calls pass a null view.
        switch (kind)
        {
            case 0:
                CollectAttachments(parts[0]);
                break;
            case 1:
                this.ExtractAttachments(parts[0]);
                break;
            case 2:
                this.ClassifyParts(parts[0]);
                break;
            case 3:
                // A nested multipart/mixed is walked by this same method with copyStream false, so
                // only the outermost first part can be rebuilt from its content stream.
                this.CollectBodyParts(parts[0], false);
                break;
            case 4:
                this.ReadHtmlBody(parts[0] as MimeBodyPart, false, null);
                break;
            case 5:
                ReadTextPart(parts[0] as MimeBodyPart, false, null);
                break;
            default:
                // Any other text subtype, for example text/enriched, goes to ReadHtmlBody like
                // text/plain. A non-text first part, such as application/pdf, is attached and
                // honours copyStream.
                if (mediaType.StartsWith("text/"))
                {
                    this.ReadHtmlBody(parts[0] as MimeBodyPart, false, null);
                }
                else
                {
                    this.EncodeMimePart(parts[0] as MimeBodyPart, copyStream);
                }

                break;
        }

        // Children after the first use a second map, wmt. Its multipart keys include parallel and
        // appledouble, and text/html is not among them.
        for (int index = 1; index < parts.Count; index++)
        {
            RenvoNex.ContentType partType = parts[index].ContentType();
            if (partType == null)
            {
                partType = new RenvoNex.ContentType("application/octet-stream");
                parts[index].ContentType(partType);
            }

            string partMediaType = partType.MediaType.ToLower();
            if (AddressTypeLookup.wmt == null)
            {
                AddressTypeLookup.wmt = new System.Collections.Generic.Dictionary<string, int>(6){{ "multipart/parallel", 0 }, { "multipart/related", 1 }, { "multipart/mixed", 2 }, { "multipart/alternative", 3 }, { "multipart/appledouble", 4 }, { "text/plain", 5 } };
            }

            int partKind;
            if (!AddressTypeLookup.wmt.TryGetValue(partMediaType, out partKind))
            {
                partKind = -1;
            }

            switch (partKind)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    // These five multipart kinds are not recursed into. Each direct child is cast
                    // to MimeBodyPart and attached through EncodeMimePart, so a
                    // multipart/alternative in second place yields its text and HTML versions as
                    // two attachments.
                    System.Collections.ObjectModel.Collection<MailPart> subParts = ((MimeMultipart)parts[index]).ebf();
                    if (subParts != null && subParts.Count >= 1)
                    {
                        foreach (MailPart subPart in subParts)
                        {
                            this.EncodeMimePart((MimeBodyPart)subPart, false);
                        }
                    }

                    break;
                case 5:
                    MimeBodyPart textPart = parts[index] as MimeBodyPart;
                    // The disposition type must be "Attachment", compared without regard to case.
                    // A text/plain part that has a Name in its content type also
                    // becomes an attachment rather than body text.
                    CategoryItem textDisposition = parts[index].HeaderCollection().wxg("Content-Disposition") as CategoryItem;
                    bool isAttachment = textDisposition != null && string.Equals(textDisposition.eoh(), "Attachment", System.StringComparison.OrdinalIgnoreCase);
                    if (isAttachment || !string.IsNullOrEmpty(parts[index].ContentType().Name))
                    {
                        // This attaches directly through CreateAttachment, so it skips the
                        // generated file name and the TNEF check that EncodeMimePart applies.
                        GetAttachments().Add(new MimePart(textPart).CreateAttachment());
                    }
                    else
                    {
                        // A text/plain part that is neither marked Attachment nor named is read as
                        // more body text, for example a second text/plain after an HTML first
                        // part.
                        this.ReadHtmlBody(textPart, false, null);
                    }

                    break;
                default:
                    // Every other later child, including text/html, is attached without copying
                    // its stream.
                    this.EncodeMimePart(parts[index] as MimeBodyPart, false);
                    break;
            }
        }
    }

    /// <summary>
    /// 遍历数据部，把文本和 HTML 部读入给定的视图，其余的部作为附件添加到该视图。
    /// </summary>
    /// <param name="part">数据部</param>
    /// <param name="view">接收内容的视图</param>
    private void CollectAttachments(MailPart part, MimePart3 view)
    {
        System.Collections.ObjectModel.Collection<MailPart> parts = null;
        if (part == null)
        {
            return;
        }

        if (part is MimeMultipart)
        {
            parts = ((MimeMultipart)part).ebf();
            if (parts != null && parts.Count >= 1)
            {
                // Every child is cast to MimeBodyPart, so a flat list of body parts is expected.
                // Text goes to the given view instead of the message, and any other child becomes
                // an AttachmentItem in view.Headers().
                foreach (MailPart item in parts)
                {
                    MimeBodyPart bodyPart = (MimeBodyPart)item;
                    RenvoNex.ContentType contentType;
                    if (bodyPart.ContentType() != null)
                    {
                        contentType = bodyPart.ContentType();
                    }
                    else
                    {
                        contentType = new RenvoNex.ContentType("application/octet-stream");
                        bodyPart.ContentType(contentType);
                    }

                    string mediaType = contentType.MediaType.ToLower();
                    if (mediaType == "text/plain")
                    {
                        this.ReadHtmlBody(bodyPart, false, view);
                    }
                    else if (mediaType == "text/html")
                    {
                        ReadTextPart(bodyPart, false, view);
                    }
                    else
                    {
                        // 仅仅是一个附件
                        view.Headers().Add(new AttachmentItem(bodyPart));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the first view, in enumeration order, whose media type equals text/rtf without regard
    /// to case, and removes it. Null views are skipped, and any later text/rtf views stay.
    /// </summary>
    private void RemoveRtfBodies()
    {
        MimePart3 rtfView = null;
        foreach (MimePart3 view in this.__n4e07408562bedb8b60ce05c1())
        {
            if (view == null)
            {
                continue;
            }

            if (string.Compare(view.ContentType().MediaType, "text/rtf", System.StringComparison.OrdinalIgnoreCase) != 0)
            {
                continue;
            }

            rtfView = view;
            break;
        }

        // The removal runs after the loop has ended, so the collection is not changed while it is
        // being enumerated.
        if (rtfView != null)
        {
            this.__n4e07408562bedb8b60ce05c1().Remove(rtfView);
        }
    }

    /// <summary>
    /// 把数据部看作是文本或 HTML 内容，其余的部作为附件或嵌入资源处理。
    /// </summary>
    /// <param name="part">数据部</param>
    private void ExtractAttachments(MailPart part)
    {
        System.Collections.ObjectModel.Collection<MailPart> parts = null;
        if (part == null)
        {
            return;
        }

        if (part is MimeMultipart)
        {
            parts = ((MimeMultipart)part).ebf();
            if (parts != null && parts.Count >= 1)
            {
                foreach (MailPart item in parts)
                {
                    MimeBodyPart bodyPart = (MimeBodyPart)item;
                    RenvoNex.ContentType contentType = bodyPart.ContentType();
                    if (contentType == null)
                    {
                        contentType = new RenvoNex.ContentType("application/octet-stream");
                        bodyPart.ContentType(contentType);
                    }

                    string mediaType = contentType.MediaType.ToLower();
                    // A nested multipart/alternative goes to ClassifyParts and plain or HTML
                    // children are read as body text. Every other child is sorted by its
                    // Content-Disposition below.
                    if (mediaType == "multipart/alternative")
                    {
                        this.ClassifyParts((MailPart)bodyPart);
                    }
                    else if (mediaType == "text/plain")
                    {
                        this.ReadHtmlBody(bodyPart, false, null);
                    }
                    else if (mediaType == "text/html")
                    {
                        ReadTextPart(bodyPart, false, null);
                    }
                    else
                    {
                        CategoryItem disposition = bodyPart.HeaderCollection().wxg("Content-Disposition") as CategoryItem;
                        if (disposition != null)
                        {
                            // An explicit Attachment disposition makes a real attachment. Any
                            // other disposition value, such as inline, makes the part an embedded
                            // resource.
                            if (disposition.eoh().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))
                            {
                                // 真正的，清楚附件部
                                this.EncodeMimePart(bodyPart, false);
                            }
                            else
                            {
                                this.GetEmbeddedResources().Add(new AttachmentItem(bodyPart));
                            }
                        }
                        else if (mediaType.StartsWith("application/"))
                        {
                            this.EncodeMimePart(bodyPart, false);
                        }
                        else
                        {
                            this.GetEmbeddedResources().Add(new AttachmentItem(bodyPart));
                        }
                    }
                }
            }
        }
    }

    /// <summary>返回部分的推荐文件名</summary>
    /// <param name="part">部分</param>
    /// <value>
    /// <para>推荐的文件名。</para>
    /// </value>
    /// <exception cref="T:System.ArgumentNullException">part 为 null。</exception>
    private string BuildAttachmentFileName(MimeBodyPart part)
    {
        RenvoNex.ContentType contentType = null;
        string fileName = null;
        EncodedText subject = null;
        int slashIndex = default(int);
        string mediaType = null;
        int kind = default(int);
        if (part == null)
        {
            throw new System.ArgumentNullException("part");
        }

        contentType = part.ContentType();
        // The default name numbers the next attachment in five digits: with two attachments
        // already present it is ATT00003.
        fileName = string.Format("ATT{0:D5}", Attachments.Count + 1);
        if (contentType.MediaType == null)
        {
            return fileName + ".dat";
        }

        mediaType = contentType.MediaType.ToLower();
        if (AddressTypeLookup.wmu == null)
        {
            AddressTypeLookup.wmu = new System.Collections.Generic.Dictionary<string, int>(6){{ "application/octet-stream", 0 }, { "message/rfc822", 1 }, { "text/plain", 2 }, { "image/gif", 3 }, { "image/png", 4 }, { "image/jpeg", 5 } };
        }

        // Mapped types get a fixed extension, so image/jpeg gives ATT00003.jpg. The lookup uses
        // the lowered type, so IMAGE/PNG still gives .png.
        if (AddressTypeLookup.wmu.TryGetValue(mediaType, out kind))
        {
            switch (kind)
            {
                case 0:
                    return fileName + ".bin";
                case 1:
                    if (part.GetContentStream() != null && part.GetContentStream().Length > 0)
                    {
                        // For an attached message, its header block is parsed so its Subject can
                        // serve as the name. The rewind before reading makes the parser start at
                        // the headers.
                        part.RewindContent();
                        try
                        {
                            MimeReader reader = new MimeReader(part.GetContentStream());
                            RenvoNex.Outlook.OutlookHeaderCollection headers = reader.ReadHeaders();
                            // Rewinding here and again in finally leaves the content at its start
                            // for the next reader, even if parsing throws. A parse failure is
                            // swallowed and the numbered name is kept.
                            part.RewindContent();
                            subject = headers.wxg(HeaderNames.gks(RenvoNex.Implementation.Messages.MailHeaderID.Subject)) as EncodedText;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            part.RewindContent();
                        }

                        // A non-empty subject replaces the whole numbered name, so a message whose
                        // subject is Hello becomes Hello.eml.
                        if (subject != null && !string.IsNullOrEmpty(subject.GetText()))
                        {
                            fileName = subject.GetText();
                        }
                    }

                    return fileName + ".eml";
                case 2:
                    return fileName + ".txt";
                case 3:
                    return fileName + ".gif";
                case 4:
                    return fileName + ".png";
                case 5:
                    return fileName + ".jpg";
            }
        }

        // Unmapped types use the text after the slash as the extension, taken from the unlowered
        // MediaType. For example, application/pdf gives ATT00003.pdf, and a value with no slash
        // gives ATT00003.dat.
        slashIndex = contentType.MediaType.IndexOf('/');
        if (slashIndex <= -1)
        {
            return fileName + ".dat";
        }

        return string.Concat(fileName, ".", contentType.MediaType.Substring(slashIndex + 1));
    }

    /// <summary>
    /// 附与给定的数据部给这个消息作为附件。
    /// </summary>
    /// <param name="part">用来被附加的数据部。</param>
    /// <param name="copyStream">是否从内容流重新创建这个部</param>
    private void EncodeMimePart(MimeBodyPart part, bool copyStream)
    {
        MimePart mimePart = null;
        string transferEncoding = null;
        CategoryItem disposition = null;
        if (part == null)
        {
            return;
        }

        // With copyStream, the part is rebuilt from its content stream and the value wuc() returns
        // for its content type. The next block then copies the Content-Transfer-Encoding header
        // and, when __n5feceb66ffc86f38d952786c() is empty, fills it from the disposition's eok().
        if (copyStream)
        {
            mimePart = new MimePart(part.GetContentStream(), part.ContentType().wuc());
        }
        else
        {
            mimePart = new MimePart(part);
        }

        if (copyStream)
        {
            transferEncoding = part.HeaderCollection()[HeaderNames.gks(RenvoNex.Implementation.Messages.MailHeaderID.ContentTransferEncoding)];
            if (string.IsNullOrEmpty(mimePart.__n5feceb66ffc86f38d952786c()))
            {
                disposition = part.GetContentDisposition();
                if (disposition != null && !string.IsNullOrEmpty(disposition.eok()))
                {
                    mimePart.__n5feceb66ffc86f38d952786c(disposition.eok());
                }
            }

            if (!string.IsNullOrEmpty(transferEncoding))
            {
                mimePart.Part().HeaderCollection()[HeaderNames.gks(RenvoNex.Implementation.Messages.MailHeaderID.ContentTransferEncoding)] = transferEncoding;
            }
        }

        // Whichever way mimePart was built, an empty __n5feceb66ffc86f38d952786c() value is filled
        // from BuildAttachmentFileName. That name counts the attachments present at this moment.
        if (string.IsNullOrEmpty(mimePart.__n5feceb66ffc86f38d952786c()))
        {
            mimePart.__n5feceb66ffc86f38d952786c(this.BuildAttachmentFileName(part));
        }

        // A TNEF part is wrapped in a TnefMessage, its content goes to ExtractTnefBody, and the
        // wrapper is kept in mapiProvider instead of being attached. Once isDisposed is set, this
        // branch is skipped and the part is attached normally.
        if (TnefMessage.IsTnefPart(part) && !isDisposed)
        {
            TnefMessage tnefMessage = new TnefMessage(mimePart);
            this.ExtractTnefBody(tnefMessage);
            mapiProvider = tnefMessage;
            return;
        }

        // Reached for every non-TNEF part, and for TNEF parts when isDisposed is set.
        GetAttachments().Add(mimePart.CreateAttachment());
    }
}
