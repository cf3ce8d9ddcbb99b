/*
 * Stores the name, size and style passed in as read-only fields. The class exposes no member that
 * reads them.
 */
using UnityEngine;

namespace U2D.Fonts
{
    /// <summary>
    /// 系统字体：按名字、字号和字形使用系统中安装的字体。
    /// </summary>
    public class SysFont
    {
        private readonly string name;
        private readonly int size;
        private readonly FontStyle style;

        public SysFont(string name, int size, FontStyle style)
        {
            this.name = name;
            this.size = size;
            this.style = style;
        }
    }
}
