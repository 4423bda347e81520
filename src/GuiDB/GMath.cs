/*
 * Tolerance comparisons shared by the GuiDB IfRelate methods.
 */
using System;

namespace GuiMath
{
    public static class GMath
    {
        /// <summary>
        /// 两数之差小于容差
        /// </summary>
        public static bool IsEqual(double a, double b, double tol)
        {
            return Math.Abs(a - b) < tol;
        }

        /// <summary>
        /// 构件比较结果: 截面或位置不同为 1, 仅偏移不同为 2, 相同为 0
        /// </summary>
        internal static int Relate(bool sameSec, bool samePlace, bool sameOffset, ref string msg)
        {
            // Section and place outrank offsets: if either differs the result is 1 whatever the
            // offsets, and the message names the section if both differ.
            if (!sameSec || !samePlace)
            {
                msg = sameSec ? "位置不同" : "截面不同";
                return 1;
            }
            if (!sameOffset)
            {
                msg = "偏移不同";
                return 2;
            }
            // msg is left unchanged when everything matches.
            return 0;
        }
    }
}
