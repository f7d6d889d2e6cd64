/*
 * Serializes a fixed group of six Block objects behind a leading value of 24. Read throws if that
 * value differs, then has each block read itself from first to sixth, and Write emits 24 followed
 * by the blocks in the same order. Blocks are read into the existing instances, so the constructor
 * must create all six before Read runs.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class BlockRecord : SerializableBase
{
 internal Block GetFirstBlock()
 {
  return firstBlock;
 }

 internal void SetFirstBlock(Block value)
 {
  firstBlock = value;
 }
 internal Block GetSecondBlock()
 {
  return secondBlock;
 }

 internal void SetSecondBlock(Block value)
 {
  secondBlock = value;
 }
 internal Block GetThirdBlock()
 {
  return thirdBlock;
 }

 internal void SetThirdBlock(Block value)
 {
  thirdBlock = value;
 }
 internal Block GetFourthBlock()
 {
  return fourthBlock;
 }

 internal void SetFourthBlock(Block value)
 {
  fourthBlock = value;
 }
 internal Block GetFifthBlock()
 {
  return fifthBlock;
 }

 internal void SetFifthBlock(Block value)
 {
  fifthBlock = value;
 }
 internal Block GetSixthBlock()
 {
  return sixthBlock;
 }

 internal void SetSixthBlock(Block value)
 {
  sixthBlock = value;
 }
 protected override void Read(BinaryReader reader)
 {
  // key is used only as the second argument to PdfNamedAction.b when building the exception
  // message.
  int key = 6;
  if (PrimitiveIO.hvu(reader) != 24)
  {
   throw new Exception(PdfNamedAction.b("臚䉜䈞䉠䌲ᑄ唆坈", key));
  }
  // A block replaced with null through a setter would make this call, and the matching call in
  // Write, throw a NullReferenceException.
  GetFirstBlock().Read(reader);
  GetSecondBlock().Read(reader);
  GetThirdBlock().Read(reader);
  GetFourthBlock().Read(reader);
  GetFifthBlock().Read(reader);
  GetSixthBlock().Read(reader);
 }

 protected override void Write(BinaryWriter writer)
 {
  PrimitiveIO.hvu(writer, (short)24);
  GetFirstBlock().Write(writer);
  GetSecondBlock().Write(writer);
  GetThirdBlock().Write(writer);
  GetFourthBlock().Write(writer);
  GetFifthBlock().Write(writer);
  GetSixthBlock().Write(writer);
 }

 public BlockRecord()
 {
  firstBlock = new Block();
  secondBlock = new Block();
  thirdBlock = new Block();
  fourthBlock = new Block();
  fifthBlock = new Block();
  sixthBlock = new Block();
 }
}
