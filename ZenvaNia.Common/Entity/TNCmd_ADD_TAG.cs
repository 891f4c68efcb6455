/*
 * Wraps only a tag's name in a serializable command tagged "ADD_TAG".
 */
using System;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNCmd_ADD_TAG
    {
        public string CMD;
        public string TAG_NAME;

        public TNCmd_ADD_TAG(TNDataTag tag)
        {
            this.CMD = "ADD_TAG";
            this.TAG_NAME = tag.TagName;
        }


    }
}
