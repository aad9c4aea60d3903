/*
 * A section record whose Size is parsed again on every read from the numbers written in its Type
 * text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RevitLiang.Base
{
    public class Section
    {
        /// <summary>
        /// 截面用途
        /// </summary>
        public string Position { get; set; }
        public string GroupID { get; set; }
        /// <summary>
        /// 材料
        /// </summary>
        public string Material { get; set; }
        /// <summary>
        /// 截面类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 尺寸
        /// </summary>
        public double[] Size
        {
            get {
                // Takes the first two unsigned numbers in Type, so "400x200x8" gives {400, 200}.
                // Fewer than two numbers makes the indexing throw, and a null Type throws.
                var result = Regex.Matches(Type, @"\d+(\.\d+)?").OfType<Match>().Select(t => t.Value).ToList(); ;
                double x = double.Parse(result[0]);
                double y = double.Parse(result[1]);
                return new double[] { x, y };
            }
        }


    }
}
