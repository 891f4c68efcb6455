/*
 * Carries one text value as event data, and hands back an empty string in place of a null text.
 */
using System;

namespace ZenvaNia.TagControlsList
{
    public class TagTxtArgs : EventArgs
    {
        private string m_Txt;
        public string Txt
        {
            get
            {
                // Null is stored as given by the constructor or setter, and is swapped for an
                // empty string only when read.
                if (m_Txt == null)
                {
                    return "";
                }
                return m_Txt;
            }
            set { m_Txt = value; }
        }
        public TagTxtArgs(string txt)
        {
            m_Txt = txt;
        }
    }

}
