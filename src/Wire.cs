/*
 * Holds the data for one wire type: three strings (type, manufacturer, material code) and nine
 * doubles of physical and rating values. It has only plain get/set properties, does no validation
 * and does no calculation, so any code that uses these values must check their ranges itself.
 */
using System;

namespace QUANORO
{
    /// <summary>
    /// Each property reads and writes its own private field directly. No setter checks its value,
    /// so zero or negative numbers and null strings are stored as given.
    /// </summary>
    public class Wire
    {
        private string type;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        private string manufacturer;

        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }
        private string materialCode;

        public string MaterialCode
        {
            get { return materialCode; }
            set { materialCode = value; }
        }
        private double outsideDiameter;

        public double OutsideDiameter
        {
            get { return outsideDiameter; }
            set { outsideDiameter = value; }
        }
        private double elasticityCoeficient;

        public double ElasticityCoeficient
        {
            get { return elasticityCoeficient; }
            set { elasticityCoeficient = value; }
        }
        private double sectionalArea;

        public double SectionalArea
        {
            get { return sectionalArea; }
            set { sectionalArea = value; }
        }
        private double expansionCoefficient;

        public double ExpansionCoefficient
        {
            get { return expansionCoefficient; }
            set { expansionCoefficient = value; }
        }
        private double ratedStrenth;

        public double RatedStrenth
        {
            get { return ratedStrenth; }
            set { ratedStrenth = value; }
        }
        private double weight;

        public double Weight
        {
            get { return weight; }
            set { weight = value; }
        }
        private double resistance_20DC;

        public double Resistance_20DC
        {
            get { return resistance_20DC; }
            set { resistance_20DC = value; }
        }
        private double maxCoefficient;

        public double MaxCoefficient
        {
            get { return maxCoefficient; }
            set { maxCoefficient = value; }
        }
        private double avgCoefficient;

        public double AvgCoefficient
        {
            get { return avgCoefficient; }
            set { avgCoefficient = value; }
        }

        /// <summary>
        /// The only constructor. It leaves the strings null and the doubles at zero until a caller
        /// sets them, so an unset field cannot be told apart from a real zero.
        /// </summary>
        public Wire()
        {

        }

    }
}
