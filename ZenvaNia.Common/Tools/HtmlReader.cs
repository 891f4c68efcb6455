/*
 * SgmlReader set up for HTML from a TextReader or a string, whose Read moves past head and script
 * elements so callers do not get their contents.
 */
using System;
using System.Xml;
using Sgml;

namespace ZenvaNia.Common.Tools
{
    /// <summary>
    /// html reader
    /// </summary>
    public class HtmlReader : SgmlReader
    {
        /// <summary>
        /// created with TextReader
        /// </summary>
        /// <param name="reader">TextReader instance</param>
        public HtmlReader(System.IO.TextReader reader)
        {
            this.InputStream = reader;
            this.DocType = "HTML";
        }

        /// <summary>
        /// Create With HtmlContent String
        /// </summary>
        /// <param name="content">HtmlContent</param>
        public HtmlReader(string content)
        {
            this.InputStream =new  System.IO.StringReader(content);
            this.DocType = "HTML";
        }

        /// <summary>
        /// 跳过head、script节点
        /// </summary>
        public override bool Read()
        {
            bool success = false;
            try
            {
                success = base.Read();
                if (success)
                {                    
                    if (this.NodeType == XmlNodeType.Element)
                    {
                        // Names are compared case-insensitively; Skip moves past the element and
                        // its children, and the node it lands on is what the caller sees next.
                        if (string.Compare(this.Name, "head", true) == 0 || string.Compare(this.Name, "script", true) == 0)
                        {
                            this.Skip();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are only printed; Read then returns false if base.Read threw, or true if
                // Skip threw.
                Console.WriteLine(exp.Message);
            }
            return success;
        }
    }
}
