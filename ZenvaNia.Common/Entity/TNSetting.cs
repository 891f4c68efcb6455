/*
 * Holds two version numbers as plain public fields: the physical database version and the
 * communication protocol version.
 */
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    public class TNSetting
    {
        #region//物理数据库版本
        /// <summary>
        /// 物理数据版本
        /// </summary>
        public int DbVersion;
        /// <summary>
        /// 通讯协议版本
        /// </summary>
        public int ProtocolVersion;
        #endregion
    }
}
