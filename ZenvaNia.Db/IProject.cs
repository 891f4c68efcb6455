using System.Collections.Generic;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Db
{
    /// <summary>
    /// 群组操作接口
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// 创建群组
        /// </summary>
        void AddProject(TNDataProject project);

        /// <summary>
        /// 计算群组未读笔记数量
        /// </summary>
        int CalculateUnreadNotesCount(long projectLocalId);

        /// <summary>
        /// 下载用户群组列表
        /// </summary>
        List<TNDataProject> GetProjectList(long userLocalId);


        /// <summary>
        /// Applies the project list returned by a sync to the local store.
        /// </summary>
        void FinishSyncProjectListCmd(List<TNDataProject> proList);

        /// <summary>
        /// 修改群组同步最小版本号
        /// </summary>
        void ChangeCatSyncRevision(long projectLocalId, long catSyncRevision);

        /// <summary>
        /// 修改笔记同步最小版本号
        /// </summary>
        void ChangeSyncRevision(long projectLocalId, long syncRevision);

        /// <summary>
        /// 获取需要重置版本号的群组
        /// </summary>
        List<TNDataProject> GetSyncFlagList(long userLocalId);

        /// <summary>
        /// 重置所有群组的syncflag标记
        /// </summary>
        void ResetAllSyncFlag(long userLocalId);

        /// <summary>
        /// 设置分类无读权限（跟随同步） --- 同步群组时，由群组无读权限联动
        /// </summary>
        void Sync_Cat_NoReadPriv(long projectLocalId);
    }
}
