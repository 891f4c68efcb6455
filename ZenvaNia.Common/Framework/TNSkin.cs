/*
 * Serves skin images by name from one shared instance, loading each one from BasePath + name + "."
 * + Extension. Images for names in m_CacheKey, and for names starting with thumb_, ls_icon_ or
 * btn_, are loaded once and kept in m_Cache; any other name is read from disk on every call.
 * Controls registered through Add are told to reload when BasePath changes, and that change also
 * empties the cache, thumbnails included. One lock object guards the instance, the control list
 * and the cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenvaNia.Common.Entity;

namespace ZenvaNia.Common.Framework
{
    /// <summary>
    /// 更换皮肤类
    /// 设置Control样式的属性的代码如下：
    /// {
    ///     this.CustomPaint = true;
    ///     this.BackImage = null;
    ///     this.BackImage = TNSkin.S["title_bg2"];
    /// }
    /// </summary>
    public class TNSkin
    {
        private static readonly object m_LockObj = new object();
        private static TNSkin m_Skin = null;
        //获取实例对象，创建时必须先添加 AddCacheKeys
        public static TNSkin S 
        {     
            get
            {
                // Every read takes the lock; the first read creates the instance, whose
                // constructor fills the cached names.
                lock (m_LockObj) 
                {
                    if (m_Skin == null)
                    {
                        lock (m_LockObj)
                        {
                           if (m_Skin == null)
                           {
                               m_Skin = new TNSkin();
                           }
                        }
                    }  
                }
                return m_Skin;
            }
        }

        //缓存键列表
        private Dictionary<string, Image> m_Cache;
        /// <summary>
        /// Names whose images are cached once loaded; adding a name here does not load anything.
        /// </summary>
        private List<string> m_CacheKey;
        //控件列表
        private List<IChangeSkin> m_LsSkin;
        //Skin的物理路径
        private string m_BasePath;
        private string m_Extension = "png";
        /// <summary>
        /// The constructor is private, so instances come only from S.
        /// </summary>
        private TNSkin()
        {
            m_LsSkin = new List<IChangeSkin>();
            m_Cache = new Dictionary<string, Image>();
            m_CacheKey = new List<string>();
            AddCacheKeys(); //时序不能调换BasePath
            // The default skin folder is under the app start folder and ends with a separator,
            // because GetImage appends the name directly. For example ".../skin/default/" +
            // "logo_48" + ".png".
            m_BasePath = System.IO.Path.Combine(Application.StartupPath, "skin", "default") + System.IO.Path.DirectorySeparatorChar;

        }
        //皮肤的物理路径
        public string BasePath
        {
            get { return m_BasePath; }
            set
            {
                // An empty value, or one that differs only in case, is ignored; a real change
                // reloads every registered control.
                if (!string.IsNullOrEmpty(value) && !value.Equals(m_BasePath, StringComparison.CurrentCultureIgnoreCase))
                { 
                    m_BasePath = value;
                    //重新加载图片
                    ChangeSkin();
                }
            }
        }
        //皮肤扩展名
        public string Extension
        {
            get
            {
                return m_Extension;
            }
            // Changing the extension does not clear the cache, so images already cached keep their
            // old file.
            set
            {
                m_Extension = value;
            }
        }
        //获取内嵌资源的图片和皮肤，或者默认的皮肤图片
        public Image this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name)) return null;
                // Names are trimmed, so " logo_48 " reads the same cached entry as "logo_48".
                name = name.Trim();
                //m_CacheKey内嵌资源的图片和没换皮肤的皮肤图片
                if (m_CacheKey.Contains(name))
                {
                    return GetCacheImage(name);
                }
                //比较特殊的一些图片，也列入内嵌资源的图片
                if (name.StartsWith("thumb_", StringComparison.CurrentCultureIgnoreCase)
                    || name.StartsWith("ls_icon_", StringComparison.CurrentCultureIgnoreCase)
                    || name.StartsWith("btn_", StringComparison.CurrentCultureIgnoreCase)
                )
                {
                    // Names with these prefixes join the cached set on first use, so later reads
                    // return the same Image object.
                    if (!m_CacheKey.Contains(name)) 
                    {
                        m_CacheKey.Add(name);
                    }
                    return GetCacheImage(name);
                }
                return GetImage(name);
            }
        }
        #region method

        /// <summary>
        /// 获取附件的缩略图，大图会被缓存
        /// </summary>
        /// <param name="thumbType">缩略图类型 0 大图 1 小图</param>
        /// <param name="attType">附件种类</param>
        /// <returns></returns>
        public Image GetThumbnail(int thumbType, int attType)
        {
            // Example: thumbType 0 and attType 3 give the key ATTThumbnail_0_3 and a file path of
            // ConfigThumbnailPath followed by 3, with no extension added.
            string key = string.Format("ATTThumbnail_{0}_{1}", thumbType, attType);
            if (m_Cache.ContainsKey(key))
            {
                Image r;
                r = (Image)m_Cache[key];
                if (thumbType == 1)
                {
                    r = r.Clone() as Bitmap; //克隆图片，返回副本
                }
                return r;
            }
            try
            {
                string thumbPath = TNAppParam.ConfigThumbnailPath;
                if (thumbType == 1)
                {
                    thumbPath = TNAppParam.ConfigMinAttThumbnailPath;

                }
                Image image = Image.FromFile(string.Format("{0}{1}", thumbPath, attType));
                // Only large thumbnails are cached, and every caller then shares them; small ones
                // are loaded fresh each time.
                if (image != null && thumbType == 0)
                {
                    m_Cache.Add(key, image);
                }
                return image;
            }
            catch (Exception ex)
            {
                System.GC.Collect();
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        public void Add(IChangeSkin skin)
        {
            lock (m_LockObj) 
            {
                if (!m_LsSkin.Contains(skin))
                {
                    m_LsSkin.Add(skin);
                }
            }
        
        }
        public void Remove(IChangeSkin skin)
        {
            lock (m_LockObj) 
            {
                m_LsSkin.Remove(skin);
            }
        }

        //添加自定义的缓存图片
        public void AddCacheKey(string name)
        {
            // The indexer trims names before lookup, so only a key without surrounding spaces is
            // ever matched.
            if (!m_CacheKey.Contains(name))
            {
                m_CacheKey.Add(name);
            }
        }
        #endregion

        #region 私有方法
        //重新加载图片
        private void ChangeSkin()
        {
            // The skin callbacks run while the lock is held. The lock is reentrant on the same
            // thread, so a callback that reads images through the indexer does not block itself.
            lock (m_LockObj)
            {
                m_Cache.Clear();
                foreach (IChangeSkin skin in m_LsSkin)
                {
                    skin.ChangeSkin();
                }
            }
            
        }

        private Image GetCacheImage(string name)
        {
            Image image = null;
            lock (m_LockObj)
            {
                // Lookup and load happen under one lock, so two threads asking for the same name
                // add it only once. A failed load is not cached and is retried on the next
                // request.
                if (m_Cache.ContainsKey(name))
                {
                    image = m_Cache[name];
                }
                else
                {
                    image = GetImage(name);
                    if (image != null)
                    {
                        m_Cache.Add(name, image);
                    }
                }
            }
            return image;
        }
        private Image GetImage(string name)
        {
            try
            {
                // Image.FromFile keeps the file open for the life of the image; any failure
                // returns null after a forced collection.
                return Image.FromFile(string.Format("{0}{1}.{2}", m_BasePath, name, m_Extension));
            }
            catch (Exception ex)
            {
                System.GC.Collect();
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        //添加需要缓存的图片名称
        private void AddCacheKeys()
        {
            m_CacheKey.Add("button_state4");
            m_CacheKey.Add("sysmenu_close");
            m_CacheKey.Add("sysmenu_min");
            m_CacheKey.Add("sysmenu_max");
            m_CacheKey.Add("sysmenu_restore");
            m_CacheKey.Add("arrow_up");
            m_CacheKey.Add("arrow_back");
            m_CacheKey.Add("arrow_forward");
            m_CacheKey.Add("logo_48");
            m_CacheKey.Add("pagegroup_project");
            m_CacheKey.Add("project_num");
        }
        #endregion
    }
}
