using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;

namespace LanvoDex.Exporting.Text
{
    public class SimpleTextExtractionStrategy 
    {
        #region Utilities
        internal string ExtractText(PdfPageBase _page)
        {
            PdfPageBase objPage = _page as PdfPageBase;

            float fTextScaling = 0;

            StringBuilder extract = new StringBuilder();
            char[] seperator = new char[] { '(', ')', '[', ']', '<', '>' };
            IContentElementList objContents;
            MemoryStream cos = new MemoryStream();
            try
            {
                objPage.PageLayers.SaveToStream(cos);
                cos.Position = 0;
                ContentParser cen = new ContentParser(cos.ToArray());
                objContents = cen.Parse();
            }
            finally
            {
                if(cos != null)
                    cos.Dispose();
            }

            foreach (ContentOperation tk in objContents)
            {
                string strOperatorWithOperand = tk.GetText();
                string[] operandArray = tk.GetOperands();
                char[] m_spearate = seperator;

                for (int count = 0; count < m_spearate.Length; ++count)
                {
                    char m_Char = m_spearate[count];
                    if (strOperatorWithOperand.Contains(m_Char.ToString()))
                    {
                        strOperatorWithOperand = strOperatorWithOperand.Replace(m_Char.ToString(), "");
                    }
                }

                switch (strOperatorWithOperand.Trim())
                {
                    case "Td":
                    case "TD":
                        if (operandArray[1].ToString().Split('.')[0] != fTextScaling.ToString().Split('.')[0])
                        {
                            extract.Append(Environment.NewLine);
                            fTextScaling = Convert.ToSingle(operandArray[1]);
                        }
                        break;
                    case "T*":
                        ProcessTextMovementOperators(operandArray, _page);
                        break;
                    case "TJ":
                    case "Tj":
                    case "\'":
                    case "\"":
                        string strText = string.Join("", operandArray);
                        float offsetX = 0;
                        float offsetY = 0;
                        strText = textParser.ParseOperandWithOffsets(strOperatorWithOperand, strText, out offsetX, out offsetY);
                        strText = textParser.ReplaceSpecialSequence(strText);
                        extract.Append(textParser.DecodeOperand(strText, string.Empty, false));
                        break;
                }
            }
            return extract.ToString();
        }

        void ProcessTextMovementOperators(string[] m_param, PdfPageBase _page)
        {
            PdfPageResources resources = ResourceManager.GetInstance().GetPageResources(_page);
            if (m_param.Length == 0 || !m_param[0].Contains(PdfNamedAction.b("ᜋ", 13352)))
            {
                return;
            }
            string fontName = m_param[0].Replace(PdfNamedAction.b("ᜋ", 13352), "");
            if (resources == null || !resources.ContainsKey(fontName))
            {
                return;
            }
            PdfFontObject fontObject = resources[fontName] as PdfFontObject;
            textParser = new TextOperandParser(_page, (IStatusHolder)fontObject.Resources());
            textParser.Initialize();
        }
        #endregion

        TextOperandParser textParser = new TextOperandParser();
    }
}
