/*
 * Formats a byte count as text in B, KB, MB or GB, using steps of 1024.
 */
using System;

namespace alriZo.ViewModel.Download
{
    /// <summary>
    /// 字节数换算成显示文字
    /// </summary>
    public static class Class_ConvertSpeed
    {
        private static readonly string[] StrUnits = { "B", "KB", "MB", "GB" };

        /// <summary>
        /// 按大小自动选用 B、KB、MB、GB
        /// </summary>
        /// <param name="varDBytes">字节数</param>
        /// <param name="varIDecimals">小数位数</param>
        /// <returns>例如 1536 字节、1 位小数为 "1.5KB"</returns>
        public static string GetAutoSizeString(double varDBytes, int varIDecimals)
        {
            int iUnit = 0;
            // Each pass divides by 1024 until the value is below 1024 or GB is reached. For
            // example, 5,368,709,120 bytes becomes "5" + "GB" after three divisions, while 2^41
            // bytes stays "2048GB".
            while (varDBytes >= 1024 && iUnit < StrUnits.Length - 1)
            {
                varDBytes /= 1024;
                iUnit++;
            }
            return Math.Round(varDBytes, varIDecimals).ToString("F" + varIDecimals) + StrUnits[iUnit];
        }
    }
}
