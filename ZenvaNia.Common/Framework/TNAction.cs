/*
 * A dispatcher keyed by a type value: callers register one runner and any number of responders per
 * key, then run actions that carry lists of inputs and outputs. RunAction calls the runner on the
 * calling thread and RunActionAsync calls it on a new background thread. In both cases the action
 * joins a shared running list, the runner is called, the action leaves the list, and the
 * responders are then called in the order they were registered. RunChildAction nests a synchronous
 * action under its parent and copies the child's outputs into the parent. The registries and the
 * running list live in one lazily created singleton, and every access to them is guarded by the
 * outer static lock.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenvaNia.Common.Framework
{
    /// <summary>
    /// 动作类
    /// </summary>
    public class TNAction
    {
        /// <summary>
        /// Filled from the constructor's params array; the runner reads these by position.
        /// </summary>
        private List<object/*动作参数*/> m_inputs;
        /// <summary>
        /// Starts empty; the runner fills it, and RunChildAction replaces the parent's contents
        /// with the child's.
        /// </summary>
        private List<object/*动作输出*/> m_outputs;
        //动作类型
        public object type;

        /// <summary>
        /// 父节点动作
        /// </summary>
        public TNAction parentAction;

        /// <summary>
        /// 子节点动作
        /// </summary>
        public TNAction childAction;

        /// <summary>
        /// 动作的执行状态
        /// </summary>
        public TNActionResult result;

        /// <summary>
        /// 动作进度信息
        /// </summary>
        public object progressInfo;

        /// <summary>
        /// 是否是异步动作
        /// </summary>
        private bool IsAsync;

        /// <summary>
        /// 动作输出
        /// </summary>
        public List<object> Outputs
        {
            get
            {
                return m_outputs;
            }
            set
            {
                m_outputs = value;
            }
        }

        /// <summary>
        /// 动作参数
        /// </summary>
        public List<object> Inputs
        {
            get
            {
                return m_inputs;
            }
            set
            {
                m_inputs = value;
            }
        }

        /// <summary>
        /// 动作的执行状态
        /// </summary>
        public enum TNActionResult
        {
            /// <summary>
            /// 动作还没有开始执行
            /// </summary>
            NotStart = 0,

            /// <summary>
            /// 正在执行的动作
            /// </summary>
            Working,

            /// <summary>
            /// 动作等待继续输入
            /// </summary>
            Waitting,
            /// <summary>
            /// 动作完成
            /// </summary>
            Finished,

            /// <summary>
            /// 动作失败(执行失败)
            /// </summary>
            Failed,

            /// <summary>
            /// 动作被取消
            /// </summary>
            Cancelled
        }

        /// <summary>
        /// 动作构造函数
        /// </summary>
        public TNAction(object aType, bool async, params object[] aArray)
        {
            type = aType;
            m_inputs = new List<object>();
            m_outputs = new List<object>();
            // A params array is null only when a caller passes an explicit null, so this check
            // leaves the input list empty instead of throwing.
            if (aArray != null)
            {
                foreach (var item in aArray)
                {
                    m_inputs.Add(item);
                }
            }
            parentAction = null;
            childAction = null;
            // The flag is read later by isAsync, but only from the root of a parent chain.
            result = TNActionResult.NotStart;
            IsAsync = async;
        }

        /// <summary>
        /// Guards the runner and responder maps, the running list and the parent/child links; all
        /// of them are reached through TNActionCenter.Instance.
        /// </summary>
        static private readonly Object objLock = new Object();

        /// <summary>
        /// Holds the shared registries; it is private, so it is reached only through the static
        /// methods of TNAction.
        /// </summary>
        private class TNActionCenter
        {
            static TNActionCenter()
            {
            }
            private TNActionCenter()
            {
                actions = new List<TNAction>();
                runners = new Dictionary<Object/*类型*/, Action<TNAction>/*类型对应的执行函数*/>();
                responders = new Dictionary<Object/*类型*/, List<Action<TNAction>>/*类型对应的响应函数*/>();
            }

            static private readonly object objLock = new Object();
            static TNActionCenter singleton = null;
            public static TNActionCenter Instance
            {
                get
                {
                    // Double-checked creation: the second null test inside the lock stops two
                    // threads that both saw null from each building an instance.
                    if (singleton == null)
                    {
                        lock (objLock)
                        {
                            if (singleton == null)
                            {
                                singleton = new TNActionCenter();
                            }
                        }
                    }
                    return singleton;
                }
            }
            public List<TNAction> actions;
            public Dictionary<Object, Action<TNAction>> runners;
            public Dictionary<Object, List<Action<TNAction>>> responders;
        }

        /// <summary>
        /// 动作执行函数注册
        /// </summary>
        /// <param name="aType">标识</param>
        /// <param name="action">对类型为aType的动作的执行方法(动作执行函数在动作执行对象的上下文环境下执行)</param>
        public static void RegRunner(Object aType, Action<TNAction> action)
        {
            lock (objLock)
            {
                // Only one runner exists per key, so registering again replaces the earlier runner
                // without error.
                if (TNActionCenter.Instance.runners.ContainsKey(aType))
                {
                    TNActionCenter.Instance.runners.Remove(aType);
                }
                TNActionCenter.Instance.runners.Add(aType, action);
            }
        }

        /// <summary>
        /// 动作响应函数注册
        /// </summary>
        /// <param name="aType">标识</param>
        /// <param name="action">对类型为aType的动作进行响应的响应方法(响应函数在动作执行对象的上下文环境下执行)</param>
        public static void RegResponder(Object aType, Action<TNAction> action)
        {
            lock (objLock)
            {
                // Responders accumulate, and the same delegate registered twice is called twice.
                if (TNActionCenter.Instance.responders.ContainsKey(aType))
                {
                    TNActionCenter.Instance.responders[aType].Add(action);
                }
                else
                {
                    List<Action<TNAction>> _responders = new List<Action<TNAction>>();
                    _responders.Add(action);
                    TNActionCenter.Instance.responders.Add(aType, _responders);
                }
            }
        }

        /// <summary>
        /// 把一个组件的相关执行函数从动作池中移出
        /// </summary>
        public static void Unregister(Object aObject)
        {
            lock (objLock)
            {
                //注销执行函数
                List<object> toRemove = new List<object>();
                // Keys are collected first because removing entries from a Dictionary while
                // enumerating it throws.
                foreach (var item in TNActionCenter.Instance.runners)
                {
                    // Target is null for static methods, so Unregister(null) removes runners built
                    // from static methods.
                    if (item.Value.Target == aObject)
                    {
                        toRemove.Add(item.Key);
                    }
                }
                foreach (var item in toRemove)
                {
                    TNActionCenter.Instance.runners.Remove(item);
                }

                foreach (var item in TNActionCenter.Instance.responders)
                {
                    // A key whose list becomes empty stays in the map; respondActionImp then finds
                    // no delegates to call.
                    item.Value.RemoveAll(runner => runner.Target == aObject);
                }
            }
        }

        /// <summary>
        /// 执行一个动作(阻塞当前线程)
        /// </summary>
        public static TNAction RunAction(object aType, params object[] aArray)
        {
            TNAction ret = new TNAction(aType, false, aArray);
            // If the runner throws, the exception propagates from here, the action stays in the
            // running list and no responder is called.
            runActionImp(ret);
            lock (objLock)
            {
                TNActionCenter.Instance.actions.Remove(ret);
            }
            // Responders run after removal, so they never see this action in the running list.
            respondActionImp(ret);
            return ret;
        }

        /// <summary>
        /// 以一个新的线程执行一个动作
        /// </summary>
        public static TNAction RunActionAsync(object aType, params object[] aArray)
        {
            TNAction ret = new TNAction(aType, true, aArray);
            // A background thread does not keep the process alive; the caller gets the action at
            // once, while result and outputs change later on the other thread.
            new Thread(runWithNewThread) { IsBackground = true }.Start(ret);
            return ret;
        }

        /// <summary>
        /// 获得正在运行的动作列表
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TNAction> RunningList()
        {
            lock (objLock)
            {
                ReadOnlyCollection<TNAction> ret = TNActionCenter.Instance.actions.AsReadOnly();
                return ret;
            }
        }

        /// <summary>
        /// 创建并执行一个子动作(一次只能执行一个子动作。如果该动作的子动作正在执行，则结束正在执行的子动作并执行新的子动作)
        /// </summary>
        public TNAction RunChildAction(object aType, params object[] aArray)
        {
            // Any current child, and its own descendants, are detached and dropped from the
            // running list before the new child starts.
            removeChildAction(this);
            TNAction ret = new TNAction(aType, false, aArray);
            this.childAction = ret;
            ret.parentAction = this;
            runActionImp(ret);//动作执行完毕则直接返回
            // The parent's outputs are replaced, not appended: a parent holding [a] and a child
            // producing [b, c] leaves the parent with [b, c]. No responders are called for child
            // actions.
            Outputs.Clear();
            Outputs.AddRange(ret.Outputs);
            return ret;
        }

        /// <summary>
        /// 根节点动作
        /// </summary>
        /// <returns></returns>
        public TNAction rootAction()
        {
            TNAction ret = this;
            // Follows parentAction links to the top; a detached or top-level action returns
            // itself.
            while (ret.parentAction != null)
            {
                ret = ret.parentAction;
            }
            return ret;
        }

        /// <summary>
        /// 执行一个动作的具体实现
        /// </summary>
        private static TNAction runActionImp(TNAction aAction)
        {
            var actionCenter = TNActionCenter.Instance;
            lock (objLock)
            {
                // The Contains check keeps the running list free of duplicates if the same action
                // object is run again.
                if (!actionCenter.actions.Contains(aAction))
                {
                    actionCenter.actions.Add(aAction);
                }
            }
            // The result is not changed after the runner returns, so any later state such as
            // Finished or Failed must be set by the runner.
            aAction.result = TNActionResult.Working;

            Action<TNAction> action = null;
            lock (objLock)
            {
                if (actionCenter.runners.ContainsKey(aAction.type))
                {
                    action = actionCenter.runners[aAction.type];
                }
            }

            // With no runner for the key, the action remains Working, its outputs stay empty, and
            // responders are still called by the callers.
            if (action != null)
            {
                action(aAction);
            }

            // Any child left attached by the runner is detached here.
            removeChildAction(aAction);
            return aAction;
        }

        /// <summary>
        /// 执行一个响应的具体实现
        /// </summary>
        private static void respondActionImp(TNAction aAction)
        {
            TNActionCenter actionCenter = TNActionCenter.Instance;
            List<Action<TNAction>> responders = null;
            lock (objLock)
            {
                if (actionCenter.responders.ContainsKey(aAction.type))
                {
                    // The list is copied under the lock and called outside it, so responders may
                    // register or unregister others without altering the list being iterated.
                    responders = new List<Action<TNAction>>(actionCenter.responders[aAction.type]);
                }
            }
            if (responders != null)
            {
                foreach (var item in responders)
                {
                    item(aAction);
                }
            }
        }

        /// <summary>
        /// 移除子节点
        /// </summary>
        private static void removeChildAction(TNAction aAction)
        {
            lock (objLock)
            {
                if (aAction.childAction != null)
                {
                    // Depth first: grandchildren are detached before the child itself is removed
                    // and unlinked.
                    removeChildAction(aAction.childAction);
                    TNActionCenter.Instance.actions.Remove(aAction.childAction);
                    aAction.childAction.parentAction = null;
                    aAction.childAction = null;
                }
            }
        }

        /// <summary>
        /// 以一个新线程处理请求
        /// </summary>
        /// <param name="obj"></param>
        private static void runWithNewThread(object obj)
        {
            // The thread start argument is always the TNAction built in RunActionAsync.
            TNAction theAction = obj as TNAction;
            runActionImp(theAction);
            lock (objLock)
            {
                TNActionCenter.Instance.actions.Remove(theAction);
            }
            respondActionImp(theAction);
        }

        /// <summary>
        /// 判断该动作是否是一个异步动作
        /// </summary>
        /// <returns></returns>
        public bool isAsync()
        {
            // Children created by RunChildAction are built with async false, so they report the
            // flag of their root; a child under an action started by RunActionAsync returns true.
            TNAction theAction = rootAction();
            if (theAction == null)
            {
                return false;
            }

            return theAction.IsAsync;
        }
    }
}
