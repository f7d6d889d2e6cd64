/*
 * Turns image relationship ids into images attached to picture paragraphs. ResolveImage reuses an
 * image already registered under the same name and raises its reference count, or reads its bytes
 * and adds a new image, recording its index in the FieldIndexes map. ReadAttributeList rescans a
 * whole XML stream and collects relationship ids from selected elements. ApplyMatchingName then
 * picks one of those ids for the paragraph. ImportPicture applies and clears the pending character
 * format before reading anchor attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;

internal partial class WordXmlReader : IDisposable
{
    #region methods

    /// <summary>
    /// Returns false and leaves the paragraph's Parts unchanged when there is neither a registered
    /// image nor non-empty bytes.
    /// </summary>
    private bool ResolveImage(PictureParagraph current, string rId)
    {
        ImageData image = null;
        byte[] data = null;
        // isExternal is passed to GetImageName, so the same rId can give different names depending
        // on the element prefix.
        bool isExternal = (elementPrefix.StartsWith(BookmarkStart.DecodeString("Å[YÆ݆Ҷ׸\uf7fe˂\uf0ae؄\udd1cؔθ", 17)));
        string imgName = GetImageName(rId, isExternal, false);
        // FieldIndexes maps an image name to its index in document.Images, so repeated references
        // share one image and raise its count instead of adding a duplicate.
        if (FieldIndexes().ContainsKey(imgName))
        {
            image = document.Images.GetImage(FieldIndexes()[imgName]);
            image.SetReferenceCount(image.GetReferenceCount() + 1);
        }
        else
        {
            data = ReadImageBytes(imgName);
            // Null or zero-length data adds nothing to the map, so a later call with the same name
            // reads the bytes again.
            if (data != null && data.Length > 0)
            {
                image = document.Images.AddImage(data);
                FieldIndexes().Add(imgName, image.GetIndex());
            }
        }

        if (image == null)
            return false;

        // Only the first image stored under a given rId is kept.
        if (!current.Parts().ContainsKey(rId))
        {
            current.Parts().Add(rId, image);
        }

        return true;
    }

    private List<string> ReadAttributeList(Stream stream)
    {
        // Rewinds before reading, so the stream must be seekable and is scanned from the start on
        // every call.
        stream.Position = 0;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        List<string> result = new List<string>();
        bool isWordArtShap = false;
        // Reads one node per pass until EOF; nodes without these attributes give null or empty
        // ids, which are skipped below.
        do
        {
            isWordArtShap = false;
            xmlReader.Read();
            string rId = string.Empty;
            string embedrId = string.Empty;
            string localName = xmlReader.LocalName;
            if (localName == BookmarkStart.DecodeString("Å[Y¾\u07bd׽", 15)
                || localName == BookmarkStart.DecodeString("Ã[Y¾\u07bd׽", 15)
                || localName == BookmarkStart.DecodeString("Ý[Y¾\u07bd׽", 15)
                || localName == BookmarkStart.DecodeString("×[Y³ֳԻ؈\u06f6܈ފ\uf06d", 15)
                || localName == BookmarkStart.DecodeString("ܑ[Y¾\u07bd׽", 15))
            {
                rId = xmlReader.GetAttribute(BookmarkStart.DecodeString("Ý[Y¾\u07bd", 15), attributeNames[BookmarkStart.DecodeString("Ý[Y¾\u07bd", 15)]);
                embedrId = xmlReader.GetAttribute(BookmarkStart.DecodeString("܏ߗޕۜٲՁܴՅۀո", 15), attributeNames[BookmarkStart.DecodeString("܏ߗޕۜٲՁܴՅۀո", 15)]);
            }
            else if (localName == BookmarkStart.DecodeString("ܐ\u0700×[Y߽ؖȪت܁ܐ\u07f0Ё\u0611ֹڑ؈Ҋؗ\u0875܋\u07f1\u088d׹", 15))
            {
                rId = xmlReader.GetAttribute(BookmarkStart.DecodeString("א\u07fc", 15), attributeNames[BookmarkStart.DecodeString("א\u07fc", 15)]);
            }
            else if (localName == BookmarkStart.DecodeString("×[Y¾\u07bd׽", 15))
            {
                // In this branch each of up to four non-empty attributes is added at once, and
                // embedrId stays empty.
                rId = xmlReader.GetAttribute(BookmarkStart.DecodeString("Å[Y¾\u07bd", 15), attributeNames[BookmarkStart.DecodeString("Å[Y¾\u07bd", 15)]);
                if (!string.IsNullOrEmpty(rId))
                {
                    result.Add(rId);
                }

                rId = xmlReader.GetAttribute(BookmarkStart.DecodeString("א\u07fcԿخ", 15), attributeNames[BookmarkStart.DecodeString("א\u07fcԿخ", 15)]);
                if (!string.IsNullOrEmpty(rId))
                {
                    result.Add(rId);
                }

                rId = xmlReader.GetAttribute(BookmarkStart.DecodeString("Ý[Y¾\u07bd", 15), attributeNames[BookmarkStart.DecodeString("Ý[Y¾\u07bd", 15)]);
                if (!string.IsNullOrEmpty(rId))
                {
                    result.Add(rId);
                }

                rId = xmlReader.GetAttribute(BookmarkStart.DecodeString("܏ߗޕۜٲՁܴՅۀո", 15), attributeNames[BookmarkStart.DecodeString("܏ߗޕۜٲՁܴՅۀո", 15)]);
                if (!string.IsNullOrEmpty(rId))
                {
                    result.Add(rId);
                }

                // The flag stops the shared add below from adding the last rId a second time.
                isWordArtShap = true;
            }

            if (!string.IsNullOrEmpty(rId) && !isWordArtShap)
            {
                result.Add(rId);
            }

            // For matched elements the embedded id follows its rId, giving the order rId, then
            // embedrId.
            if (!string.IsNullOrEmpty(embedrId))
            {
                result.Add(embedrId);
            }
        }
        while (!xmlReader.EOF);

        return result;
    }

    private void ApplyMatchingName(PictureParagraph current, List<string> rIdList)
    {
        string rId;
        // The loop does not stop on a match, so the last match wins: for [a, b, c] with a and c in
        // BoolFlags, RelationId becomes c. With no match it is left unchanged.
        for (int i = 0; i < rIdList.Count; i++)
        {
            rId = rIdList[i];
            if (BoolFlags().ContainsKey(rId))
            {
                current.RelationId = rId;
            }
        }
    }

    private ParagraphBase ImportPicture(XmlReader reader, DocPicture picture)
    {
        if (characterFormat != null)
        {
            picture.CharacterFormat.ImportContainer(characterFormat);
        }

        // Cleared so a pending format is applied to one picture only and does not carry over to
        // the next.
        characterFormat = null;
        // Returns the same picture instance it was given.
        ReadAnchorAttributes(reader, picture);
        return picture;
    }
    #endregion
}
