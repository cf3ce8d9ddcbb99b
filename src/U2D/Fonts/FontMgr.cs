/*
 * Key example: name ui, size 12, style Bold gives "ui_12_Bold". The style part is the enum name
 * produced by string.Format.
 */
using System.Collections.Generic;
using UnityEngine;

namespace U2D.Fonts
{
    /// <summary>
    /// 字体登记表：以"名字_字号_字形"为键，后登记的取代先登记的。
    /// </summary>
    public class FontMgr
    {
        private readonly Dictionary<string, SysFont> fonts = new Dictionary<string, SysFont>();

        public void RegisterFont(string name, int size, FontStyle style, SysFont font)
        {
            fonts[string.Format("{0}_{1}_{2}", name, size, style)] = font;
        }
    }
}
