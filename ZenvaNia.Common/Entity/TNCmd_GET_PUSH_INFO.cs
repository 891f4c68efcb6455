/*
 * Defines the serializable request that asks the server for message-reminder push information.
 */
using System;

namespace ZenvaNia.Common.Entity
{
    [Serializable]
    public class TNCmd_GET_PUSH_INFO
    {
        public string CMD;
        public string PUSH_TYPE;
        public TNCmd_GET_PUSH_INFO()
        {
            CMD = "GET_PUSH_INFO";
            PUSH_TYPE = "MsgRemind";
        }
    }
}
