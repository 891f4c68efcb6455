/*
 * Serializable command payload for sharing a note by email; the constructor fixes the command name
 * and starts an empty list of recipient lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZenvaNia.Base.Entity
{
    [Serializable]
    public class TNCmd_SHARE_BY_EMAIL
    {
        public string CMD;

        public string FROM;

        public List<List<string>> TO;

        public string SUBJECT;

        public string ADDITION;

        public long NOTE_ID;

        /// <summary>
        /// Left out of JSON serialization, so only NOTE_ID goes into the payload.
        /// </summary>
        [JsonIgnore]
        public long NOTE_LOCAL_ID;

        public TNCmd_SHARE_BY_EMAIL()
        {
            CMD = "SHARE_BY_EMAIL";

            TO = new List<List<string>>();
        }
    }
}
