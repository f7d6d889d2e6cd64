/*
 * Builds comments from the annotation subdocument and hands them back in order to the main body
 * writer. WriteBody creates one comment per pass, reads its format and then its body, and stops
 * when the subdocument reports DocumentEnd. It then resets commentIndex to 0, so NextComment and
 * CurrentComment walk the same list from the first comment. IsSectionBoundary ends each comment's
 * body once the subdocument's header index no longer equals commentIndex.
 */
using System.Collections.Generic;
using WelriTec.Fields;

internal partial class DocumentWriter2
{
    internal class CommentWriter : DocumentWriter2.PartWriter
    {
        /// <summary>
        /// 批注
        /// </summary>
        private WelriTec.Fields.Comment comment;
        /// <summary>
        /// 当前批注项
        /// </summary>
        private int commentIndex;
        /// <summary>
        /// 批注集合
        /// </summary>
        private List<WelriTec.Fields.Comment> commentList = new List<WelriTec.Fields.Comment>();

        public CommentWriter()
        {
        }

        /// <summary>
        /// 当前批注
        /// </summary>
        internal WelriTec.Fields.Comment CurrentComment
        {
            get
            {
                if (commentIndex < commentList.Count)
                {
                    return commentList[commentIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// 所有批注
        /// </summary>
        internal List<WelriTec.Fields.Comment> Comments
        {
            get
            {
                return commentList;
            }
        }

        internal override void WriteBody(DocReader A_0)
        {
            CommentSubdocument a = (object)A_0.ᜀ(WelriTec.Core.WordSubdocument.Annotation) as CommentSubdocument;
            a.AdvanceState(A_0.__n01485efd6a05ab365aec7ee8());
            // Because this is a do-while, at least one comment is created before the first
            // DocumentEnd check.
            do
            {
                CreateComment(a);
                ᜀ((ChunkWriter2)a, comment.Body);
                commentIndex++;
            }
            while (a.__ne73de782351f36465f8d7c26() != WelriTec.Core.WordChunkType.DocumentEnd);

            // Reset so that the main body pass starts reading from the first comment.
            commentIndex = 0;
        }

        /// <summary>
        /// 下一个批注
        /// </summary>
        internal WelriTec.Fields.Comment NextComment()
        {
            if (commentIndex < commentList.Count)
            {
                // Post-increment returns the current comment and advances the cursor, so
                // CurrentComment then shows the following one.
                return commentList[commentIndex++];
            }

            return null;
        }

        private void CreateComment(CommentSubdocument A_0)
        {
            comment = new WelriTec.Fields.Comment(edn);
            ReadCommentFormat(A_0, comment.Format);
            commentList.Add(comment);
        }

        protected override bool IsSectionBoundary(ChunkWriter2 A_0, WelriTec.Core.WordChunkType A_1)
        {
            // While the subdocument is still on the current comment, only DocumentEnd ends the
            // body. Once its index differs, any chunk type ends it.
            if (((object)A_0 as CommentSubdocument).HeaderIndex() == commentIndex)
            {
                return A_1 == WelriTec.Core.WordChunkType.DocumentEnd;
            }

            return true;
        }

        /// <summary>
        /// 设置批注的属性
        /// </summary>
        private void ReadCommentFormat(CommentSubdocument A_0, WelriTec.Formatting.CommentFormat A_1)
        {
            CommentInfo a = A_0.ᜂ();
            // Without comment info the format keeps the values the Comment constructor gave it.
            if (a == null)
            {
                return;
            }

            A_1.Initial = a.ᜂ();
            A_1.Author = A_0.ᜈ();
            A_1.BookmarkStartOffset = A_0.ᜃ();
            A_1.BookmarkEndOffset = A_0.ᜅ();
            A_1.Position = A_0.ᜏ();
            A_1.CommentId = a.ᜁ();
        }
    }
}
