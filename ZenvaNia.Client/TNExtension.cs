/*
 * Adds a row hit test to Rectangle.
 */
using System.Drawing;

namespace ZenvaNia.Client
{
    public static class TNExtension
    {
        /// <summary>
        /// 点的纵坐标是否落在矩形的上下边之间（不看横坐标），用来找鼠标所在的那一行
        /// </summary>
        public static bool ContainsHeight(this Rectangle rect, Point po)
        {
            // The top edge is inclusive and the bottom exclusive: Top 0 with Height 20 covers Y 0
            // to 19.
            return po.Y >= rect.Top && po.Y < rect.Bottom;
        }
    }
}
