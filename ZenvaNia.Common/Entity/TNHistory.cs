/*
 * Holds an immutable pairing of a payload object, a line type and an optional project, and
 * compares instances by value. Both Equals and the == operator check the line type, then the
 * payload's runtime type, and for category payloads also compare CatLocalId. Payloads of any other
 * type match once their runtime types agree. The project is never compared.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    public class TNHistory
    {
        readonly object m_Data;
        readonly TNDataProject m_Project;
        readonly ELineType m_LineType;

        public TNDataProject Project
        {
            get { return m_Project; }
        }
        public ELineType LineType
        {
            get { return m_LineType; }
        }
        public object Data
        {
            get { return m_Data; }
        }
        public TNHistory(object data, ELineType type, TNDataProject project = null)
        {
            m_Data = data;
            m_LineType = type;
            m_Project = project;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            TNHistory tmpHistory = (obj as TNHistory);
            // Casting to object makes this a reference null check instead of a call into the
            // overloaded == operator.
            if ((object)tmpHistory == null)
            {
                return false;
            }

            if ((obj as TNHistory).LineType != m_LineType)
            {
                return false;
            }
            // Equals treats two histories with the same line type and null payloads as equal.
            if ((obj as TNHistory).Data == null && m_Data == null)
            {
                return true;
            }
            if ((obj as TNHistory).Data == null || m_Data == null || (obj as TNHistory).Data.GetType() != m_Data.GetType())
            {
                return false;
            }
            // For example, category payloads with CatLocalId 3 and 3 compare equal, while 3 and 4
            // do not.
            if (m_Data is TNDataCategory)
            {
                if (((obj as TNHistory).Data as TNDataCategory).CatLocalId == (m_Data as TNDataCategory).CatLocalId)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        public static bool operator ==(TNHistory a, TNHistory b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            if (a.LineType != b.LineType)
            {
                return false;
            }
            // This operator returns false for two distinct instances whose payloads are both null.
            if (a.Data == null && b.Data == null)
            {
                return false;
            }
            if (a.Data == null || b.Data == null || a.Data.GetType() != b.Data.GetType())
            {
                return false;
            }
            if (a.Data is TNDataCategory)
            {
                // The type check above guarantees b's payload is also a category, so its cast
                // cannot give null.
                if ((a.Data as TNDataCategory).CatLocalId == (b.Data as TNDataCategory).CatLocalId)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(TNHistory a, TNHistory b)
        {
            // Because this negates ==, two null references give false.
            return !(a == b);
        }

        public override int GetHashCode()
        {
            // The hash comes from the base object implementation.
            return base.GetHashCode();
        }
    }
}
