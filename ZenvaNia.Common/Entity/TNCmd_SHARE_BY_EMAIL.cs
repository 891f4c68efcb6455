/*
 * Holds the SHARE_BY_EMAIL command with sender, subject, recipient lists and note id; the
 * constructor sets the command name, an empty TO list and a Personal data type.
 */
namespace ZenvaNia.Common.Entity
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class TNCmd_SHARE_BY_EMAIL
    {
        /// <summary>
        /// Fields marked JsonIgnore stay local and are left out when Newtonsoft serializes the
        /// command.
        /// </summary>
        [JsonIgnore]
        public ETNDataType DataType;
        public string ADDITION;
        public string CMD;
        public string FROM;
        public long NOTE_ID;
        [JsonIgnore]
        public long NOTE_LOCAL_ID;
        [JsonIgnore]
        public long PROJECT_LOCAL_ID;
        public string SUBJECT;
        public List<List<string>> TO;

        public TNCmd_SHARE_BY_EMAIL()
        {
            this.CMD = "SHARE_BY_EMAIL";
            this.TO = new List<List<string>>();
            this.DataType = ETNDataType.Personal;
        }
    }
}
