/*
 * Accepts candidate nodes only if they are not ignorable nodes or markers, and requires every
 * accepted node to share the parent of the first one accepted. Before a character reaches the base
 * appender, any whitespace character is turned into a plain space.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Text;

namespace WelriTec
{
    internal class SingleParentTracker : ParentTrackerBase
    {
        /// <summary>
        /// Set from the first accepted node's parent, and kept for later checks on this instance.
        /// </summary>
        private DocumentObject sharedParent;

        internal SingleParentTracker(ParentTrackerContext context) : base(context, true)
        {
        }

        protected override bool ValidateParent(DocumentObject node, DocumentObject candidate)
        {
            if (!DocumentNodes.IsIgnorableNode(candidate) && !DocumentNodes.IsIgnorableMarker(candidate))
            {
                // Any later accepted node whose parent differs from the stored one raises the
                // mixed-parents exception.
                if (sharedParent == null)
                {
                    sharedParent = node.ParentObject;
                }
                else if (sharedParent != node.ParentObject)
                {
                    throw ExceptionFactory.CreateMixedParentsException();
                }
                return true;
            }
            return false;
        }

        protected override StringBuilder AppendChar(StringBuilder builder, char character, int position)
        {
            // A tab or newline, for example, is appended as ' '.
            char normalized = ((!char.IsWhiteSpace(character)) ? character : ' ');
            return base.AppendChar(builder, normalized, position);
        }
    }
}
