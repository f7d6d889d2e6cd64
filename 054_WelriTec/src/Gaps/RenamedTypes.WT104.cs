// Written from its callers (session 24 WT104, for the RTF and docx writers): the frame height rule they switch over
// (Auto, AtLeast, Exact) is the one ParagraphFormat.FrameHeightRule holds.
global using FrameHeightRule2 = WelriTec.FrameSizeRule;
