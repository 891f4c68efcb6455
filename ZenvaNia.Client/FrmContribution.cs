/*
 * Shows the invite reward rules. For a user with a positive UserId, it also shows that user's
 * invite code, contribution value and rank.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Client
{
    /// <summary>
    /// 邀请好友的奖励规则，以及当前用户的邀请码和贡献值
    /// </summary>
    public partial class FrmContribution : Form
    {
        public FrmContribution()
        {
            InitializeComponent();
            // 未登录服务器的用户(UserId<=0)没有邀请码
            if (TNDataUser.S.UserId > 0)
            {
                // The invite code is computed from the numeric UserId by TNInviteCodeTools.
                // Otherwise lblMine keeps its empty designer text.
                lblMine.Text = string.Format("我的邀请码：{0}\r\n我的贡献值：{1}    排名：{2}",
                    TNInviteCodeTools.ToInviteCode(TNDataUser.S.UserId), TNDataUser.S.Contribution, TNDataUser.S.ConRank);
            }
        }
    }
}
