/*
 * Looks up localized strings by integer key through the singleton R.Word, which is created on
 * first access. Each language's word table is built on first use and cached in m_Dic under its
 * language code. ELang holds the codes, the DefaultLang that can be changed, and Parse for
 * normalizing a code string.
 */
using System;
using System.Collections.Generic;
using ZenvaNia.Common.Entity;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Res
{
    public class R
    {
        private static R m_R;

        private readonly Dictionary<string, IWord> m_Dic;
        
        private R()
        {
            m_Dic = new Dictionary<string, IWord>();
        }

        public static R Word
        {
            get
            {
                if (m_R == null)
                {
                    m_R = new R();
                }
                return m_R;
            }
        }

        /// <summary>
        /// 根据key拿值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[int key]
        {
            get
            {
                // A key of -1 returns an empty string without touching any table.
                if(key == -1)
                {
                    return "";
                }
                var lang = string.Empty;
                // Keys below 100000 follow ELang.DefaultLang. Keys from 100000 up always use the
                // zh-cn table, so 100005 reads Chinese even when DefaultLang is en-us.
                if (key < 100000)
                {
                    lang = ELang.DefaultLang;
                }else
                {
                    lang = ELang.Zh_Cn;
                }
                IWord word = null;
                if (m_Dic.ContainsKey(lang))
                {
                    word = m_Dic[lang];
                }
                else
                {
                    // A language other than zh-cn or en-us caches null under its code, and every
                    // later lookup for it returns an empty string.
                    if (lang == ELang.Zh_Cn)
                    {
                        word = new TNWord_Zh_Cn();
                    }
                    else if (lang == ELang.En_Us)
                    {
                        word = new TNWord_En_Us();
                    }
                    m_Dic.Add(lang, word);
                }
                if (word == null)
                {
                    return string.Empty;
                }
                if (word.Words.ContainsKey(key))
                {
                    return word.Words[key];
                }
                else
                {
                    // A missing key is logged as an ERROR and returns an empty string rather than
                    // throwing.
                    new TNUtils().WriteLog(string.Format(" ERROR: the key [{0}] is not exist! Lang is {1}].", key, lang), ELogType.ERROR, "R.Word[]");
                    return "";
                }

            }
        }
    }

    public class ELang
    {
        public const string En_Us = "en-us";

        public const string Zh_Cn = "zh-cn";

        /// <summary>
        /// Can be changed at run time. Tables are cached per language code, so changing it moves
        /// keys below 100000 to the other table on the next lookup.
        /// </summary>
        public static string DefaultLang = Zh_Cn;

        public static string Parse(string lang)
        {
            if(string.IsNullOrEmpty(lang))
            {
                return DefaultLang;
            }
            // The comparison trims and ignores case, so " EN-US " parses to en-us; null, empty or
            // unknown input gives DefaultLang.
            if(Zh_Cn.Equals(lang.Trim(),StringComparison.CurrentCultureIgnoreCase))
            {
                return ELang.Zh_Cn;
            }
            else if (En_Us.Equals(lang.Trim(), StringComparison.CurrentCultureIgnoreCase))
            {
                return ELang.En_Us;
            }
            return DefaultLang;
        }
    }
}
