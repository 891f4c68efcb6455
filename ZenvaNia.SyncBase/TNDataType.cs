namespace ZenvaNia.SyncBase
{
    /// <summary>
    /// 客户端发往服务器的数据帧类型：JSON 命令（带长度）或附件数据块（不带长度）
    /// </summary>
    public enum TNDataType
    {
        CMDTYPE_JSON = 1,
        CMDTYPE_BYTE = 2
    }

    /// <summary>
    /// 发送帧头：PACKAGE_HEAD 后跟 int32 长度和数据；OPTION_HEAD、ERROR_HEAD 后直接跟数据
    /// </summary>
    public enum ECmdFlag
    {
        PACKAGE_HEAD = TNDataType.CMDTYPE_JSON,
        OPTION_HEAD = TNDataType.CMDTYPE_BYTE,
        ERROR_HEAD = 3
    }
}
