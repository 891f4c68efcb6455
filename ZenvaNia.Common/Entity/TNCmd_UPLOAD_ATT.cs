/*
 * Builds a serializable upload-attachment command whose CMD field is preset to "UPLOAD_ATT" by
 * both constructors, so callers only fill in ATT_ID and DIGEST.
 */
using System;
using System.Xml.Serialization;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 本地传送CMD数据格式
    /// </summary>
    [Serializable]
    public class TNCmd_UPLOAD_ATT
    {
        public string CMD;
        public Int64 ATT_ID;
        public string DIGEST;

        /// <summary>
        /// 构造函数（初始化为“上传附件命令”已方便构造函数中设置属性）
        /// </summary>
        public TNCmd_UPLOAD_ATT()
        {
            CMD = "UPLOAD_ATT";
        }

        /// <summary>
        /// Copies AttId and Digest from the attachment; a null attachment throws
        /// NullReferenceException.
        /// </summary>
        public TNCmd_UPLOAD_ATT(TNDataAttachment att)
        {
            CMD = "UPLOAD_ATT";
            ATT_ID = att.AttId;
            DIGEST = att.Digest;
        }
    }
}
