using System.Text.RegularExpressions;

namespace QUANORO.Common
{
    /// <summary>
    /// 文本校验
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// 是否整数(可带正负号)。只认 0-9:全角数字等 Convert.ToDouble 读不了的不算。
        /// </summary>
        public static bool IsInteger(string input)
        {
            return Regex.IsMatch(input, @"^[+-]?[0-9]+$");
        }

        /// <summary>
        /// input 中是否有与正则 regex 相符的部分(不要求整串相符)。
        /// </summary>
        public static bool IsMatch(string input, string regex)
        {
            return Regex.IsMatch(input, regex);
        }
    }
}
