/*
 * Holds a tower record with four loops, each made of three points A, B and C, a number that stays
 * -1 until set, a per-letter lookup starting with empty strings and a three-slot order that
 * Reverse flips in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO.ChangePhase
{
    public class Loop
    {
        public Loop()
        {
        }
        public Point3d A { get; set; }
        public Point3d B { get; set; }
        public Point3d C { get; set; }
        public int No { get; set; } = -1;

        public bool Reversed = false;

        public Dictionary<string, string> Pos { get; set; } = new Dictionary<string, string>() { { "A", "" }, { "B", "" }, { "C", "" } };
        public string[] Order { get; set; } = new string[3];
        /// <summary>
        /// Marks the loop reversed and writes Order back-to-front, so {"A","B","C"} becomes
        /// {"C","B","A"}; a second call restores the order but leaves Reversed true.
        /// </summary>
        public void Reverse()
        {
            Reversed = true;
            IEnumerable<string> reverseOrder = Order.Reverse();
            int i = 0;
            foreach(var s in reverseOrder)
            {
                Order[i] = s;
                i += 1;
            }
        }
        
    }
    public class Tower
    {
        public string ID { get; set; }
        public string Type { get; set; }
        public string Class { get; set; }
        public Point3d Pos { get; set; }
        public Loop[] Loops { get; set; } = new Loop[] { new Loop(), new Loop(), new Loop(), new Loop() };
    }
}
