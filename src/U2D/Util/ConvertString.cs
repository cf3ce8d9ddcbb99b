/*
 * Turns table cells into numbers, rectangles and vectors by invariant-culture parsing, so the
 * results do not depend on the device locale.
 */
using System.Globalization;
using UnityEngine;

namespace U2D.Util
{
    /// <summary>
    /// 表格文本到数值的转换。不能转换的文本（包括空文本）得到0。
    /// </summary>
    public static class ConvertString
    {
        public static int ToInt(string s)
        {
            int value;
            // TryParse leaves 0 on failure, and Integer style rejects decimals, so "3.0" gives 0.
            int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public static float ToFloat(string s)
        {
            float value;
            // With the invariant culture, "1.5" parses as 1.5 everywhere, while "1,5" fails and
            // gives 0.
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// "x,y,width,height"
        /// </summary>
        public static Rect ToRect(string s)
        {
            float[] v = ToFloats(s, 4);
            return new Rect(v[0], v[1], v[2], v[3]);
        }

        /// <summary>
        /// "x,y"
        /// </summary>
        public static Vector2 ToVector2(string s)
        {
            float[] v = ToFloats(s, 2);
            return new Vector2(v[0], v[1]);
        }

        private static float[] ToFloats(string s, int count)
        {
            float[] values = new float[count];
            string[] parts = (s ?? string.Empty).Split(',');
            // Missing parts stay 0 and extra parts are ignored: "5" as a vector gives (5, 0), and
            // null gives all zeros.
            for (int i = 0; i < count && i < parts.Length; ++i)
            {
                values[i] = ToFloat(parts[i].Trim());
            }
            return values;
        }
    }
}
