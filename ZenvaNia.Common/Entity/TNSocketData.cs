/*
 * Pairs an integer type code with a byte payload. The second constructor keeps the caller's array
 * reference, and the empty one leaves Type 0 and Data null until they are set.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    public class TNSocketData
    {
        private int type;
        private byte[] data;

        public int Type { get { return type; } set { type = value; } }
        public byte[] Data { get { return data; } set { data = value; } }

        public TNSocketData()
        {
        }

        public TNSocketData(int type, byte[] data)
        {
            this.type = type;
            this.data = data;
        }
    }
}
