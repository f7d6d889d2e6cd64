/*
 * Two methods write fixed XML element trees through the shared xmlWriter field. Every tag,
 * attribute and value comes from a MyStr built from an index and a computed number. WriteFirstTree
 * writes a root with three attributes and four children. WriteSecondTree reuses the same indices
 * for the root attributes and first two children, but changes the root's second argument and adds
 * a deeper subtree. Each method closes exactly the elements it opens, so the writer ends at the
 * depth where the call began.
 */
using System;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Writes one root element that stays open until the final WriteEndElement, so everything in
    /// between nests inside it.
    /// </summary>
    void WriteFirstTree()
    {
        // The second MyStr argument is a difference from this method's base of 3335, so these
        // three evaluate to (0, 6), (3, 10) and (1, 11).
        xmlWriter.WriteStartElement(new MyStr(0, 3341 - 3335), new MyStr(3,
            3345 - 3335), new MyStr(1, 3346 - 3335));
        xmlWriter.WriteAttributeString(new MyStr(4, 3351 - 3335), new MyStr(
            5, 3357 - 3335), new MyStr(6, 3358 - 3335));
        xmlWriter.WriteAttributeString(new MyStr(7, 3360 - 3335), new MyStr(8,
            3371 - 3335), new MyStr(9, 3372 - 3335));
        xmlWriter.WriteAttributeString(new MyStr(10, 3374 - 3335), new MyStr(
            11, 3387 - 3335), new MyStr(12, 3388 - 3335));
        // The first two children each carry one attribute and are closed right away, so they are
        // siblings rather than nested.
        xmlWriter.WriteStartElement(new MyStr(13, 3394 - 3335), new MyStr(14,
            3399 - 3335));
        xmlWriter.WriteAttributeString(new MyStr(15, 3406 - 3335), new MyStr(
            16, 3411 - 3335), new MyStr(17, 3438 - 3335));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(new MyStr(18, 3440 - 3335), new MyStr(19,
            3452 - 3335));
        xmlWriter.WriteAttributeString(new MyStr(20, 3461 - 3335), new MyStr(
            21, 3465 - 3335), new MyStr(22, 3494 - 3335));
        xmlWriter.WriteEndElement();
        // These last two children get no attributes and no content, so each is written as an empty
        // element.
        xmlWriter.WriteStartElement(new MyStr(23, 3502 - 3335), new MyStr(24,
            3520 - 3335));
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(new MyStr(25, 3530 - 3335), new MyStr(26,
            3545 - 3335));
        xmlWriter.WriteEndElement();
        // Closes the root; removing or moving any earlier WriteEndElement would shift later
        // children to a different parent.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Its offsets are measured from a base of 3553 rather than 3335, so the same MyStr index can
    /// pair with a different number here.
    /// </summary>
    void WriteSecondTree()
    {
        // Uses index 27 in the middle slot where WriteFirstTree uses 3, while keeping indices 0
        // and 1 around it.
        xmlWriter.WriteStartElement(new MyStr(0, 3553 - 3553), new MyStr(27,
            3557 - 3553), new MyStr(1, 3558 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(4, 3563 - 3553), new MyStr(
            5, 3569 - 3553), new MyStr(6, 3570 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(7, 3572 - 3553), new MyStr(8,
            3583 - 3553), new MyStr(9, 3584 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(10, 3586 - 3553), new MyStr(
            11, 3599 - 3553), new MyStr(12, 3600 - 3553));
        xmlWriter.WriteStartElement(new MyStr(13, 3606 - 3553), new MyStr(14,
            3611 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(15, 3618 - 3553), new MyStr(
            16, 3623 - 3553), new MyStr(17, 3642 - 3553));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(new MyStr(18, 3644 - 3553), new MyStr(19,
            3654 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(20, 3654 - 3553), new MyStr(
            21, 3658 - 3553), new MyStr(22, 3661 - 3553));
        xmlWriter.WriteEndElement();
        // Three empty siblings follow the two attributed children, one more than in the first
        // tree.
        xmlWriter.WriteStartElement(new MyStr(28, 3662 - 3553), new MyStr(29,
            3677 - 3553));
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(new MyStr(30, 3692 - 3553), new MyStr(31,
            3713 - 3553));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(new MyStr(48, 4097 - 3553), new MyStr(49,
            4104 - 3553));
        xmlWriter.WriteEndElement();
        // Stays open until the second-to-last call and holds two nested children.
        xmlWriter.WriteStartElement(new MyStr(57, 4262 - 3553), new MyStr(58,
            4271 - 3553));
        // Closed after its two attributes, so it is the first complete child of the element opened
        // above.
        xmlWriter.WriteStartElement(new MyStr(34, 3768 - 3553), new MyStr(35,
            3779 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(20, 3789 - 3553), new MyStr(
            21, 3793 - 3553), new MyStr(36, 3822 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(37, 3824 - 3553), new MyStr(
            38, 3828 - 3553), new MyStr(39, 3866 - 3553));
        xmlWriter.WriteEndElement();
        // Opens an inner container that holds three leaf elements.
        xmlWriter.WriteStartElement(new MyStr(44, 4014 - 3553), new MyStr(45,
            4027 - 3553));
        // Index 13 matches the tag index of the first tree's first child, but these leaves pair it
        // with different indices and add a second attribute.
        xmlWriter.WriteStartElement(new MyStr(13, 4281 - 3553), new MyStr(59,
            4286 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(15, 4293 - 3553), new MyStr(
            16, 4298 - 3553), new MyStr(60, 4331 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(37, 4333 - 3553), new MyStr(
            38, 4337 - 3553), new MyStr(61, 4341 - 3553));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(new MyStr(13, 4356 - 3553), new MyStr(62,
            4359 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(15, 4366 - 3553), new MyStr(
            16, 4371 - 3553), new MyStr(63, 4414 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(37, 4416 - 3553), new MyStr(
            38, 4420 - 3553), new MyStr(64, 4429 - 3553));
        xmlWriter.WriteEndElement();
        // Uses index 65 for its tag instead of 13, yet follows the same two-attribute pattern as
        // its siblings.
        xmlWriter.WriteStartElement(new MyStr(65, 4439 - 3553), new MyStr(66,
            4454 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(15, 4464 - 3553), new MyStr(
            16, 4469 - 3553), new MyStr(67, 4531 - 3553));
        xmlWriter.WriteAttributeString(new MyStr(37, 4533 - 3553), new MyStr(
            38, 4537 - 3553), new MyStr(68, 4550 - 3553));
        xmlWriter.WriteEndElement();
        // The three closing calls unwind the inner container, its parent and then the root, in
        // that order.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
