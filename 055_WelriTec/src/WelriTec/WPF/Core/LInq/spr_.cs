/*
 * Serializes document comments as XML into an archive entry and writes the start and end markers
 * that link comment ranges in body text to those comments. Export creates the shared xmlWriter
 * over a memory stream, writes a root element with ten attributes, writes one element per key of
 * GetComments through WriteCommentContent, then flushes and adds the stream to the archive.
 * WriteCommentMark numbers each comment start and records the number so that a later end mark can
 * find it. WriteValueElement and WriteMarkerElement each write one empty element that carries the
 * given value.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.IO;
using System.IO.Compression;
using WelriTec.WPF.Core;
using LanvoDex.License;
namespace WelriTec.WPF.Core.LInq
{
	internal partial class sprố : IDisposable
	{
		private void WriteComment(Comment comment, string id)
		{
			// With a body part, the currently open element is closed first and the body regions
			// are written between a start marker and an end marker that share the id. Two elements
			// are then opened, and only the inner one is closed after the owner paragraph's
			// properties, so the outer one stays open in place of the element closed at the start.
			if (comment.BodyPart != null)
			{
				xmlWriter.WriteEndElement();
				WriteValueElement(id);
				WriteBodyRegions(comment.BodyPart.BodyItems, false);
				WriteMarkerElement(id);
				xmlWriter.WriteStartElement(Core.GetString("ࠩࠠࡖࡘࠨ"), Core.GetString("ࠩࠠࡖࡘࠨ"));
				xmlWriter.WriteStartElement(Core.GetString("ࠩࠠࡖࡘࠨ"), Core.GetString("ࠩࠠࡖࡘࠨ"));
				WriteParagraphProperties(comment.OwnerParagraph.Format, comment.OwnerParagraph);
				xmlWriter.WriteEndElement();
				return;
			}
			// Without a body part, an empty item list writes nothing, not even markers.
			if (comment.Items.Count <= 0)
			{
				return;
			}
			WriteValueElement(id);
			foreach (ParagraphBase paragraphBase in comment.Items)
			{
				WriteParagraph(paragraphBase);
			}
			WriteMarkerElement(id);
		}

		private void WriteValueElement(string value)
		{
			xmlWriter.WriteStartElement(Core.GetString("ࠪࡰࡦࡴࡧࡶࡣࡪࡩࠬ"), Core.GetString("ࠪࡰࡦࡴࡧࡶࡣࡪࡩࠬ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠪࡰࡦࡴࡧࡶࡣࡪࡩࠬ"), Core.GetString("ࠪࡰࡦࡴࡧࡶࡣࡪࡩࠬ"), value);
			xmlWriter.WriteEndElement();
		}

		private void WriteMarkerElement(string value)
		{
			xmlWriter.WriteStartElement(Core.GetString("ࠨࡺࡰࡦࠬ"), Core.GetString("ࠨࡺࡰࡦࠬ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠨࡺࡰࡦࠬ"), Core.GetString("ࠨࡺࡰࡦࠬ"), value);
			xmlWriter.WriteEndElement();
		}

		private void Export()
		{
			MemoryStream memoryStream = new MemoryStream();
			xmlWriter = CreateWriter(memoryStream);
			xmlWriter.WriteStartElement(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), null, Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"));
			// Each key is looked up again to get its comment, and comments are written in the
			// order the keys are enumerated.
			foreach (string current in GetComments().Keys)
			{
				Comment comment = GetComments()[current];
				WriteCommentContent(comment, current);
			}
			xmlWriter.WriteEndElement();
			// Flushing pushes buffered XML into the memory stream before the stream is handed to
			// the archive.
			xmlWriter.Flush();
			archive.AddEntry(Core.GetString("ࠦࡸ࡮࡯ࡳࠤ"), memoryStream, false, FileAttributes.Archive);
		}

		internal void WriteCommentContent(Comment comment, string id)
		{
			xmlWriter.WriteStartElement(Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"));
			xmlWriter.WriteAttributeString(Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), id);
			xmlWriter.WriteAttributeString(Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), comment.Format.Author);
			xmlWriter.WriteAttributeString(Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), Core.GetString("ࠧࡩࡷࡱࡲࠦ"), comment.Format.Initial);
			// Regions are written in list order with the flag set to true, unlike the false used
			// for body-part regions in WriteComment.
			BodyRegion bodyRegion = null;
			for (int i = 0; i < comment.Body.Items.Count; i++)
			{
				bodyRegion = comment.Body.Items[i];
				WriteBodyRegion(bodyRegion, true);
			}
			xmlWriter.WriteEndElement();
		}

		private void WriteCommentMark(CommentMark commentMark)
		{
			string text = null;
			// A start mark registers its id and gets a fresh number. For example, if NextSequence
			// returns 3, the id map gets CommentId to "3" and a value element holding "3" is
			// written.
			if (commentMark.Type == CommentMarkType.CommentStart)
			{
				CommentRegistry.GetIds().Add(commentMark.CommentId);
				int sequence = NextSequence();
				text = sequence.ToString();
				GetCommentIdMap().Add(commentMark.CommentId, text);
				WriteValueElement(text);
				return;
			}
			// Any other mark type writes an end marker only when commentIds exists and already
			// maps the id; otherwise nothing is written.
			if (commentIds != null && commentIds.ContainsKey(commentMark.CommentId))
			{
				text = commentIds[commentMark.CommentId];
				WriteMarkerElement(text);
			}
		}
	}
}
