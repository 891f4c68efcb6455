/*
 * Keeps a back-and-forward navigation list with one current position. AddHistory, Back and Forward
 * each move m_Index, recompute the two enable flags and raise EnableChanged so the buttons can
 * follow. The index starts at -1 for an empty list.
 */
using System;
using System.Collections.Generic;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
	/// 用来记载历史记录的结构
	/// 允许此时做出相对应的操作！如此下
	/// 备忘->刷新
	/// 代办->刷新
	/// 笔记包->救护基本笔记，关联笔记，过滤规则，备份规则，动态笔记包，回收站
	/// 笔记->刷新，查看附件，新建附件，关联笔记，相同标签，备忘提醒，查看版本,回收站
	/// 选项设置
	/// </summary>
	public class TNLineHistory
	{
        //记录前一个的状态
        private bool m_BackEnable;

        //记录后一个的状态
        private bool m_ForwardEnable;

        //记录的列表
        private List<TNHistory> m_LsHistory;

        //用来记录保存位置
        private int m_Index;

		//跳线状态变化， 控制前进后退按钮
		public event EventHandler EnableChanged;
		public bool ForwardEnable
		{
			get
			{
				return m_ForwardEnable;
			}
		}
        public bool BackEnable
        {
            get
            {
                return m_BackEnable;
            }
        }

        public TNLineHistory()
        {
            m_BackEnable = false;
            m_ForwardEnable = false;
            m_LsHistory = new List<TNHistory>();
            m_Index = -1;
        }

		/// <summary>
		/// The event fires before the entry is read, and an index outside the list gives null.
		/// </summary>
		public TNHistory Back()
		{
			m_Index--;
			m_BackEnable = ( m_Index!=0 )?true:false;
			m_ForwardEnable = true;
			if( EnableChanged!= null )
			{
				EnableChanged( this , EventArgs.Empty );
			}
            if( m_Index >= 0 && m_Index < m_LsHistory.Count ) //检查是否越界
			{
				return m_LsHistory[m_Index];
			}
			return null;
		}

		/// <summary>
		/// Forward turns off once the index reaches the last entry; for example, with three entries
		/// it turns off when the index moves from 1 to 2.
		/// </summary>
		public TNHistory Forward()
		{
			m_Index++;
			m_BackEnable = true;
			m_ForwardEnable = ( m_Index == (m_LsHistory.Count-1) )?false:true;
            if (EnableChanged != null)
			{
				EnableChanged( this , EventArgs.Empty );
			}
            if( m_Index >= 0 && m_Index < m_LsHistory.Count ) //检查是否越界
            {
				return m_LsHistory[m_Index];
			}
			else 
			{
				return null;
			}
		}

		public void AddHistory( TNHistory history )
		{
			if( history == null)
				throw new ArgumentNullException(" history is null ");
			// Adding while not at the end drops the forward entries first. Example: A, B, C at
			// index 0 become A, D at index 1, with Back on and Forward off.
			if( m_Index < ( m_LsHistory.Count - 1 ) )
			{
				List<TNHistory>  newLs = new List<TNHistory>();
				for( int i = 0 ; i <= m_Index && i < m_LsHistory.Count ; i++ )
				{	
					newLs.Add( m_LsHistory[i] );
				}
				m_LsHistory = newLs;
			}
			
			m_LsHistory.Add( history );
			// set the Index
			m_Index = m_LsHistory.Count -1 ;
			// set the enable
			m_BackEnable = (( m_LsHistory.Count > 1 ) && (m_Index != 0 ) )?true:false;
			m_ForwardEnable = false;

            if (EnableChanged != null)
			{
				EnableChanged( this , EventArgs.Empty );
			}
		}

		/// <summary>
		/// Returns the most recent entry that is not a Search entry, or null when there is none.
		/// </summary>
		public TNHistory FindLastNotSearch()
		{
			return m_LsHistory.FindLast( temp => ! ( temp.LineType == ELineType.Search) );
		}
	}
}
