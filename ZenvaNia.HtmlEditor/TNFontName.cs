/*
 * Builds, once per process, a list of the installed font families and looks entries up by name.
 * The static constructor wraps each FontFamily.Families entry and reverses the list, so FontNames
 * and the FindByValue fallback both use that reversed order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZenvaNia.Common.TNControl;

namespace ZenvaNia.HtmlEditor
{
    public class TNFontName
    {
        private static List<TNFontName> allFontName;
        private string name;
        private FontFamily family;
        public static List<TNFontName> FontNames
        {
            get
            {
                return TNFontName.allFontName;
            }
        }
        /// <summary>
        /// Matching is exact and case-sensitive; an unknown name yields the first entry, which is
        /// the last family in FontFamily.Families order.
        /// </summary>
        public static TNFontName FindByValue(string name)
        {
            TNFontName tNFontName = TNFontName.allFontName.Find(delegate(TNFontName e)
            {
                return e.Name == name;
            });
            if (tNFontName != null)
            {
                return tNFontName;
            }
            return TNFontName.allFontName[0];
        }
        /// <summary>
        /// Private, so the static constructor creates every instance.
        /// </summary>
        private TNFontName(string name, FontFamily family)
        {
            this.name = name;
            this.family = family;
        }
        static TNFontName()
        {
            TNFontName.allFontName = new List<TNFontName>();
            foreach (FontFamily family in FontFamily.Families) {
                TNFontName.allFontName.Add(new TNFontName(family.Name, family));
            }
            TNFontName.allFontName.Reverse();
        }
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public FontFamily Family
        {
            get
            {
                return this.family;
            }
        }
        /// <summary>
        /// Makes the font name the text shown wherever an instance is converted to a string.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
    }
}
