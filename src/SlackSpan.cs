/*
 * Holds the inputs for one span calculation: span length and height difference, force limits and
 * factors, split count, up to two down-leads, and the live-work and over-pull settings.
 * SlackSpanCalc's constructor copies every value except SagControl and Height (Height enters only
 * through CosB). Later changes therefore do not reach an existing calculation, except through the
 * two shared lead arrays.
 */
using System;

namespace QUANORO
{
    public class SlackSpan
    {
        private double safetyFactor;
        private double avgFactor;
        private double span;
        private double height;
        private double maxForce;
        /// <summary>
        /// One slot per possible down-lead, with DistLead at the same index giving its position.
        /// SlackSpanCalc keeps these same array instances, and its MKElec writes 0 into a DistLead
        /// entry whose DownLead entry is 0.
        /// </summary>
        private double[] downLead = new double[2];
        private double[] distLead = new double[2];
        private int splitNum;
        private bool sagControl = false;
        private bool withElec = false;
        private double withElecWeight = 0;
        private double withElecLoad = 0;
        private double withElecDist = 0;
        private double withElecTemp = 0;
        /// <summary>
        /// These are defaults for the over-pull case. OverPullLen enters an extra term divided by
        /// the span less both string projections, and OverPullTemp is that case's temperature.
        /// </summary>
        private double overPullLen = 0.2;
        private double overPullTemp = -10;
        public int SplitNum
        {
            get { return splitNum; }
            set { splitNum = value; }
        }
        public double SafeFactor
        {
            get { return safetyFactor; }
            set { safetyFactor = value; }
        }
        public double AvgFactor
        {
            get { return avgFactor; }
            set { avgFactor = value; }
        }
        public double Span
        {
            get { return span; }
            set { span = value; }
        }
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
        public double MaxForce
        {
            get { return maxForce; }
            set { maxForce = value; }
        }
        /// <summary>
        /// Equals Span / sqrt(Span² + Height²) and is recomputed on each read; for example, Height
        /// 30 and Span 40 give 0.8.
        /// </summary>
        public double CosB
        {
            get { return Math.Cos(Math.Atan(this.Height / this.Span)); }
        }
        public bool SagControl
        {
            get { return sagControl; }
            set { sagControl = value; }
        }
        public bool WithElec
        {
            get { return withElec; }
            set { withElec = value; }
        }
        public double WithElecLoad
        {
            get { return withElecLoad; }
            set { withElecLoad = value; }
        }
        public double WithElecWeight
        {
            get { return withElecWeight; }
            set { withElecWeight = value; }
        }
        public double WithElecDist
        {
            get { return withElecDist; }
            set { withElecDist = value; }
        }
        public double WithElecTemp
        {
            get { return withElecTemp; }
            set { withElecTemp = value; }
        }
        public double OverPullLen
        {
            get { return overPullLen; }
            set { overPullLen = value; }
        }
        public double OverPullTemp
        {
            get { return overPullTemp; }
            set { overPullTemp = value; }
        }
        /// <summary>
        /// The setter keeps the reference passed in, and the calculation reads indexes 0 and 1, so
        /// the array needs at least two elements.
        /// </summary>
        public double[] DownLead
        {
            get { return downLead; }
            set { downLead = value; }
        }
        public double[] DistLead
        {
            get { return distLead; }
            set { distLead = value; }
        }
    }
}
