/*
 * Runs three kinds of mail merge over Word templates. The first fills named fields from two
 * parallel arrays. The second merges a Customer group from a list of records while a MergeField
 * handler adds page breaks between records. The third merges nested Customer and Order regions
 * from an XML-backed DataSet. On the event path the handler shares the static lastIndex, which
 * keeps its value across runs within one process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WelriTec.Reporting;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Collections;

namespace DocX_WordDemo
{
    /// <summary>
    /// Provides methods for mail merge and merge with event.
    /// </summary>
    public static class MailMerge
    {
        public static void DoMailMerge(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // Names and values pair by position, so both arrays must have the same order and
            // length; Fax, for example, receives the second value.
            string[] fieldsNames = {"Contact Name", "Fax", "Date"};
            string[] fieldValues = {"Titan.Net", "+1 (69) 123456", DateTime.Now.ToString()};
            document.MailMerge.Execute(fieldsNames, fieldValues);
            document.SaveToFile(outputFileName);
        }

        public static void DoMailMergeEvent(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            List<CustomRecord> customerRecords = new List<CustomRecord>()
            {
                new CustomRecord{ContactName = "Lily", Fax = "786-324-10", Date = DateTime.Now},
                new CustomRecord{ContactName = "Lucy", Fax = "779-138-13", Date = DateTime.Now},
                new CustomRecord{ContactName = "James", Fax = "363-287-02", Date = DateTime.Now}
            };
            // register the MergeField event to execute custom method
            document.MailMerge.MergeField += new MergeFieldEventHandler(MailMerge_MergeField);
            // execute mail merge
            document.MailMerge.ExecuteGroup(new MailMergeDataTable("Customer", customerRecords));
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// Runs for each merged field; comparing with lastIndex makes it act once per new row
        /// index, on that row's first field. Starting from lastIndex 0, row 0 adds nothing, the
        /// first field of row 1 adds a break, and the later fields of row 1 add none.
        /// </summary>
        public static void MailMerge_MergeField(object sender, WelriTec.Reporting.MergeFieldEventArgs args)
        {
            if (args.RowIndex > lastIndex)
            {
                lastIndex = args.RowIndex;
                AddPageBreakForMergeField(args.CurrentMergeField);
            }
        }

        /// <summary>
        /// Takes the paragraph that owns the field's previous sibling and steps back first, so that
        /// paragraph itself is never checked. It keeps walking back until a paragraph contains a
        /// merge field with prefix GroupStart, then appends a page break to that paragraph.
        /// </summary>
        public static void AddPageBreakForMergeField(IMergeField mergeField)
        {
            bool found = false;
            Paragraph pargraph = mergeField.PreviousSibling.Owner as Paragraph;
            WelriTec.Fields.MergeField field = null;
            while (!found)
            {
                pargraph = pargraph.PreviousSibling as Paragraph;
                for(int i = 0; i< pargraph.Items.Count; i++)
                {
                    field = pargraph.Items[i] as WelriTec.Fields.MergeField;
                    if(field != null && field.Prefix == "GroupStart")
                    {
                        found = true;
                        break;
                    }
                }
            }
            pargraph.AppendBreak(BreakType.PageBreak);
        }

        /// <summary>
        /// Highest row index that MailMerge_MergeField has already handled.
        /// </summary>
        public static int lastIndex = 0;

        public static void DoNestedMailMerge(String fileName, String outputFileName)
        {
            // load the xml file
            DataSet ds = new DataSet();
            // The DataSet is read from a fixed relative path. The Order region is linked to
            // Customer by matching Customer_Id, where %Customer.Customer_Id% stands for the
            // current customer's value.
            ds.ReadXml("../../Document/Orders.xml");
            // load document that containing the mail merge data source
            WelriTec.Document document = new WelriTec.Document(fileName);
            // define mail merge regions and link them using foreign key
            List<DictionaryEntry> regionsAndRelation = new List<DictionaryEntry>()
            {
                new DictionaryEntry(){Key = "Customer", Value = string.Empty},
                new DictionaryEntry(){Key = "Order", Value = "Customer_Id = %Customer.Customer_Id%"}
            };
            // execute mail merge
            document.MailMerge.ExecuteWidthNestedRegion(ds, regionsAndRelation);
            document.SaveToFile(outputFileName);
        }
    }
}
