// Written from its callers (the RTF and docx writers): the frame height rule they switch over
// (Auto, AtLeast, Exact) is the one ParagraphFormat.FrameHeightRule holds.
global using FrameHeightRule2 = WelriTec.FrameSizeRule;
