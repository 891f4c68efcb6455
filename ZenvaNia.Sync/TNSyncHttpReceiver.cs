/*
 * Handles HTTP replies that arrive as dictionaries, routing each one by the command type of the
 * task held in the action's Inputs[0]. The push-info handler stores its outcome in
 * TNAppParam.PushInfo. Both handlers report failure by setting TNDataSync.S.IsHttpSyncError and
 * never clear it.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Framework;
using ZenvaNia.Db;
using ZenvaNia.Common.Tools;
using System.Net.Sockets;

namespace ZenvaNia.Sync
{
    public class TNSyncHttpReceiver
    {
        public void ReceiverDictionary(Dictionary<string, object> dic, TNAction action)
        {
            // Command types other than the two below are ignored.
            TNTaskInfo task = action.Inputs[0] as TNTaskInfo;
            switch (task.CmdType)
            {
                case ECmdType.Http_Get_Push_Info:
                    ReceiveGet_Push_Info(dic, action);
                    break;
                case ECmdType.Http_Set_Remind_Time:
                    ReceiveSet_Remind_Time(dic, action);
                    break;
            }

        }
        /// <summary>
        /// A resultCode of 0 stores the parsed data and a code of 1 stores an empty result; a
        /// missing or unparsable code returns with nothing changed.
        /// </summary>
        private void ReceiveGet_Push_Info(Dictionary<string, object> dic, TNAction action)
        {

            if (dic == null || !dic.ContainsKey("resultCode"))
                return;

            int resultType = -1;              
            if (!int.TryParse(dic["resultCode"].ToString().Trim(), out resultType))
                return;
            if (resultType == 0)
            {
              
                TNDataReceiveGET_PUSH_INFO pushInfo = TNDataConverter.JsonConverterToTFromObject<TNDataReceiveGET_PUSH_INFO>(dic["data"]);
                if (pushInfo == null)
                {
                    pushInfo = new TNDataReceiveGET_PUSH_INFO();
                    // Data that fails to convert is treated as an empty result with code 1.
                    resultType = 1;
                }
                TNAppParam.PushInfo = pushInfo;
                TNAppParam.PushInfo.result = resultType;
            }
            else if (resultType == 1)
            {
                TNAppParam.PushInfo = new TNDataReceiveGET_PUSH_INFO();
                TNAppParam.PushInfo.result = resultType;
            }
            else
            {
                // Any other code is logged and marks HTTP sync as failed, leaving PushInfo as it
                // was.
                new TNUtils().WriteLog(dic, ELogType.Info, "ReceiveGet_Push_Info");
                TNDataSync.S.IsHttpSyncError = true;
            }



        }
        public void ReceiveSet_Remind_Time(Dictionary<string, object> dic, TNAction action)
        {

        


            int resultType = 0;
            // Unlike the push-info handler, a missing dictionary or key marks the HTTP sync as
            // failed. An unparsable code is simply ignored.
            if (dic == null || !dic.ContainsKey("resultCode") || dic["resultCode"] == null)
            {
                TNDataSync.S.IsHttpSyncError = true;
                return;
            }
            if (!int.TryParse(dic["resultCode"].ToString().Trim(), out resultType))
                return ;
            // A nonzero code marks failure, while a zero code leaves the flag as it was.
            if (resultType != 0)
            {
                TNDataSync.S.IsHttpSyncError = true;
            }
              

        }
    }
}
