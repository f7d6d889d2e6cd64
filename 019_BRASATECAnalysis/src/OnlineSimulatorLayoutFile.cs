/*
 * Writes an XML layout file that maps each column of a respondent data table to what it holds: the
 * respondent ID in column 1, an optional fit column, demographic variables, then utility columns
 * for attribute levels, interaction terms and an optional none option. The private constructor
 * leaves the static Create as the only entry point, and it writes the whole document in one pass.
 * One running counter, iCurrentCol, hands out the utility columns, so the order in which
 * attributes, interactions and the none element are written decides their column numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// A class to model the Online Simulator Layouts.
    /// </summary>
    public class OnlineSimulatorLayoutFile
    {
        /// <summary>
        /// Creates an instance and prevents objects of this class from being created outside.
        /// </summary>
        OnlineSimulatorLayoutFile()
        {
        }

        /// <summary>
        /// Creates an online simulator layout schema based on several parameters.
        /// </summary>
        /// <param name="strFile">path and name of the file to be created</param>
        /// <param name="strCreator">name of the file creator</param>
        /// <param name="strProject">name of the project using this layout</param>
        /// <param name="strRespIDColumnHeader">column header for respondent ID</param>
        /// <param name="strFitColumnHeader">column header for the optional fit column</param>
        /// <param name="colDemographics">column headers for optional demographics</param>
        /// <param name="modelinfo">the model being used for estimation and whose format will be used in creating the layout</param>
        /// <param name="bNoneOption">flag to specify if the none option is to be used</param>
        public static void Create(
            string strFile, string strCreator,
            string strProject, string strRespIDColumnHeader, string strFitColumnHeader, IEnumerable<string> colDemographics,
            // model attributes, levels, multi-level interactions
            IAttributeModel modelinfo, bool bNoneOption)
        {
            // The using block disposes the writer, which closes the file, even when an unsupported
            // coding throws partway through the attributes.
            using (XmlTextWriter sw = new XmlTextWriter(strFile, Encoding.UTF8))
            {
                sw.Formatting = Formatting.Indented;

                sw.WriteStartDocument();
                sw.WriteStartElement("sawtoothSoftwareLayout");
                sw.WriteAttributeString("creator", strCreator);

                // A null or empty fit header means there is no fit column, and every later column
                // shifts one place to the left.
                var bHasFit = !string.IsNullOrEmpty(strFitColumnHeader);
                // the first segmentation variable is always the respondent ID.
                sw.WriteStartElement("segmentationVariables");
                sw.WriteStartElement("variable");
                // Column numbers in the layout are 1-based, and the respondent ID always takes the
                // first column.
                sw.WriteAttributeString("column", 1.ToString());
                sw.WriteAttributeString("isRespondentId", "true");
                sw.WriteElementString("variableLabel", strRespIDColumnHeader);
                sw.WriteEndElement();

                // demographics start after the respondent ID and the optional fit column
                // <variable column="3" variableType="number">
                //	<variableLabel>Hair Color</variableLabel>
                // </variable>
                if (colDemographics != null)
                {
                    // The collection is copied to an array once so that each demographic's
                    // position gives its column number.
                    var arrInfo = colDemographics.ToArray();
                    for (int iIdx = 0; iIdx < arrInfo.Length; iIdx++)
                    {
                        sw.WriteStartElement("variable");
                        // Demographics follow the ID and the optional fit column; for example,
                        // with a fit column, two demographics land in columns 3 and 4.
                        sw.WriteAttributeString("column", (iIdx + (bHasFit ? 3 : 2)).ToString());
                        sw.WriteAttributeString("variableType", "number");
                        sw.WriteElementString("variableLabel", arrInfo[iIdx]);
                        sw.WriteEndElement();
                    }
                }
                // Closes segmentationVariables; the fit and the utilities belong to the utilities
                // element that follows.
                sw.WriteEndElement();

                // utility value
                sw.WriteStartElement("utilities");
                sw.WriteElementString("runName", strProject);

                // "fit"
                if (bHasFit)
                {
                    sw.WriteStartElement("fit");
                    // The fit sits in column 2, between the respondent ID and the demographics.
                    sw.WriteAttributeString("column", 2.ToString());
                    sw.WriteElementString("label", strFitColumnHeader);
                    sw.WriteEndElement();
                }

                // The first utility column comes after the ID, the optional fit and every
                // demographic; with a fit and two demographics it is 5.
                int iCurrentCol = bHasFit ? 3 : 2;
                if (colDemographics != null)
                {
                    iCurrentCol += colDemographics.Count();
                }

                // attributes
                for (int iAtt = 0; iAtt < modelinfo.AttributeCount; iAtt++)
                {
                    sw.WriteStartElement("attribute");
                    sw.WriteAttributeString("number", (iAtt + 1).ToString());
                    // This first switch sets the coding attribute; a second switch below writes
                    // the levels, and both switches must agree on which codings take columns.
                    switch (modelinfo.GetAttributeCodingMethod(iAtt))
                    {
                        case AttributeCodingMethod.CATEGORY:
                            sw.WriteAttributeString("coding", "partworth");
                            break;
                        case AttributeCodingMethod.LINEAR:
                        case AttributeCodingMethod.PIECEWISE:
                            sw.WriteAttributeString("coding", "linear");
                            // Linear and piecewise attributes take a single utility column on the
                            // attribute element itself, and piecewise is written with the "linear"
                            // coding.
                            sw.WriteAttributeString("column", iCurrentCol++.ToString());
                            break;
                        case AttributeCodingMethod.INTERVAL:
                        case AttributeCodingMethod.QSPLINE:
                            // Interval and quadratic spline codings abort the whole layout, so any
                            // model that uses them cannot produce a file.
                            throw new Exception("This attribute coding is unsupported at this time.");
                        case AttributeCodingMethod.EXCLUDED:
                            sw.WriteAttributeString("coding", "excluded");
                            break;
                        default:
                            throw new Exception("Unknown attribute coding");
                    }
                    sw.WriteElementString("label", modelinfo.GetAttributeLabel(iAtt));

                    // The level detail depends on the coding: partworth levels each get a column,
                    // linear levels carry their value but no column, piecewise writes no levels,
                    // and excluded levels get labels only.
                    switch (modelinfo.GetAttributeCodingMethod(iAtt))
                    {
                        case AttributeCodingMethod.CATEGORY:
                            for (int iLev = 0; iLev < modelinfo.GetAttributeLevelCount(iAtt); iLev++)
                            {
                                sw.WriteStartElement("level");
                                sw.WriteAttributeString("number", (iLev + 1).ToString());
                                // Every partworth level takes its own column; for example, a
                                // three-level attribute starting at column 5 uses 5, 6 and 7, and
                                // the next attribute starts at 8.
                                sw.WriteAttributeString("column", iCurrentCol++.ToString());
                                sw.WriteElementString("label", modelinfo.GetAttributeLevelLabel(iAtt, iLev));
                                sw.WriteEndElement();
                            }
                            break;
                        case AttributeCodingMethod.LINEAR:
                            // Only one column of data needed
                            for (int iLev = 0; iLev < modelinfo.GetAttributeLevelCount(iAtt); iLev++)
                            {
                                sw.WriteStartElement("level");
                                sw.WriteAttributeString("number", (iLev + 1).ToString());
                                sw.WriteElementString("label", modelinfo.GetAttributeLevelLabel(iAtt, iLev));
                                // The level value is what lets the single linear utility column be
                                // turned into a value for each level.
                                sw.WriteElementString("value", modelinfo.GetAttributeLevelValue(iAtt, iLev, false).ToString());
                                sw.WriteEndElement();
                            }
                            break;
                        case AttributeCodingMethod.PIECEWISE:
                            break;
                        case AttributeCodingMethod.INTERVAL:
                        case AttributeCodingMethod.QSPLINE:
                            throw new Exception("This attribute coding is unsupported at this time.");
                        case AttributeCodingMethod.EXCLUDED:
                            // Excluded attributes still list their level labels but consume no
                            // columns.
                            for (int iLev = 0; iLev < modelinfo.GetAttributeLevelCount(iAtt); iLev++)
                            {
                                sw.WriteStartElement("level");
                                sw.WriteAttributeString("number", (iLev + 1).ToString());
                                sw.WriteElementString("label", modelinfo.GetAttributeLevelLabel(iAtt, iLev));
                                sw.WriteEndElement();
                            }
                            break;
                        default:
                            throw new Exception("Unknown attribute coding");
                    }
                    sw.WriteEndElement();
                }

                // interactions
                for (int iInt = 0; iInt < modelinfo.InteractionCount; iInt++)
                {
                    int iAtt1 = 0;
                    int iAtt2 = 0;
                    // The pair of attributes comes back through the ref arguments as 0-based
                    // indices, and they are written 1-based below.
                    modelinfo.GetInteraction(iInt, ref iAtt1, ref iAtt2);

                    int nLevels1 = 0;
                    int nLevels2 = 0;

                    // The number of terms on each side is the full level count for partworth and
                    // spline codings and one for linear-type codings.
                    switch (modelinfo.GetAttributeCodingMethod(iAtt1))
                    {
                        case AttributeCodingMethod.EXCLUDED:
                            // An interaction that involves an excluded attribute is skipped
                            // entirely: no interaction element is written and no columns are used.
                            continue;
                        case AttributeCodingMethod.CATEGORY:
                        case AttributeCodingMethod.QSPLINE:
                            nLevels1 = modelinfo.GetAttributeLevelCount(iAtt1);
                            break;
                        case AttributeCodingMethod.INTERVAL:
                        case AttributeCodingMethod.LINEAR:
                        case AttributeCodingMethod.PIECEWISE:
                            nLevels1 = 1;
                            break;
                        default:
                            break;
                    }

                    switch (modelinfo.GetAttributeCodingMethod(iAtt2))
                    {
                        case AttributeCodingMethod.EXCLUDED:
                            continue;
                        case AttributeCodingMethod.CATEGORY:
                        case AttributeCodingMethod.QSPLINE:
                            nLevels2 = modelinfo.GetAttributeLevelCount(iAtt2);
                            break;
                        case AttributeCodingMethod.INTERVAL:
                        case AttributeCodingMethod.LINEAR:
                        case AttributeCodingMethod.PIECEWISE:
                            nLevels2 = 1;
                            break;
                        default:
                            break;
                    }

                    // primary content of the interaction element is <term> elements
                    sw.WriteStartElement("interaction");
                    sw.WriteAttributeString("attribute1", (iAtt1 + 1).ToString());
                    sw.WriteAttributeString("attribute2", (iAtt2 + 1).ToString());

                    // Terms are written with the first attribute's level as the outer loop, so the
                    // columns run through every level of the second attribute before the first
                    // attribute's level advances. For example, a three-level partworth crossed
                    // with a linear attribute gives three terms in three consecutive columns.
                    for (int iLev1 = 0; iLev1 < nLevels1; iLev1++)
                    {
                        for (int iLev2 = 0; iLev2 < nLevels2; iLev2++)
                        {
                            sw.WriteStartElement("term");
                            sw.WriteAttributeString("attribute1Level", (iLev1 + 1).ToString());
                            sw.WriteAttributeString("attribute2Level", (iLev2 + 1).ToString());
                            // Each term takes the next free column, directly after the attribute
                            // columns or the previous interaction.
                            sw.WriteAttributeString("column", iCurrentCol++.ToString());
                            sw.WriteEndElement();
                        }
                    }
                    sw.WriteEndElement();
                }

                // The none utility, when requested, takes the last column, after all attribute and
                // interaction columns.
                if (bNoneOption)
                {
                    sw.WriteStartElement("none");
                    sw.WriteAttributeString("column", iCurrentCol++.ToString());
                    sw.WriteEndElement();
                }

                // close up utilities
                sw.WriteEndElement();
                // close the root element.
                sw.WriteEndElement();
                // Closing the document completes any elements still open before the using block
                // disposes the writer.
                sw.WriteEndDocument();
            }
        }
    }
}
