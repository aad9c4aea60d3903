/*
 * Computes loads, a controlling case and stresses for a span hung between two insulator strings.
 * The constructor copies wire, span and string data into fields, then runs LoadCalc for each
 * weather case, so every field LoadCalc reads must be assigned first. CtrlConditon works out a
 * value [3] for the low-temperature, ice, yearly-average, wind, over-pull and optional live-work
 * cases and returns the case with the largest as a labelled string row. Tension feeds that row
 * into a cubic to get the stress for another case. MKX, MKElec and MKXStringing treat the span as
 * a beam under distributed and point loads and supply the shear-based inputs.
 */
using System;
using System.Collections.Generic;

namespace QUANORO
{
    public class SlackSpanCalc
    {
        /// <summary>
        /// These are the SlackSpan's own arrays, not copies, so MKElec's writes are seen there too.
        /// </summary>
        private double[] DownLead = new double[2];
        private double[] DistLead = new double[2];
        private double E;
        private double Expand;
        private double Asc;
        private double WireWeight;
        private double cosB;
        private double Span;
        private double d;
        private double RatedForce;
        private double AllowedForce;
        private double SafeFactor;
        private double AvgFactor;
        private double GamaWire1;
        private double GamaWire2;
        private double GamaString1;
        private double GamaString2;
        private double StringWeight1;
        private double StringWeight2;
        private double StringLen1;
        private double StringLen2;
        private int Arms1;
        private int Arms2;
        private int Pian;
        private int Pian2;
        private int SplitNum;
        private double WithElecTemp;
        private double WithElecLoad;
        private double WithElecWeight;
        private double WithElecDist;
        private double OverPullLen;
        private double OverPullTemp;
        private bool WithElec;
        /// <summary>
        /// Each list is a LoadCalc result for one weather case: indexes 0 to 2 copy the weather
        /// values, 3 is the wire load, and 4 and 5 are the loads of strings 1 and 2 per unit
        /// length.
        /// </summary>
        private List<double> LowTem = new List<double>();
        private List<double> Wind = new List<double>();
        private List<double> Ice = new List<double>();
        private List<double> YearAvg = new List<double>();
        private List<double> HighTem = new List<double>();
        private List<double> Install = new List<double>();
        private List<double> Air = new List<double>();
        private List<double> OutsideOver = new List<double>();
        private List<double> InsideOver = new List<double>();
        public SlackSpanCalc(Wire wire, SlackSpan slackspan, InsulatorString insulatorstring1, InsulatorString insulatorstring2, Weather weatherload)
        {
            this.E = wire.ElasticityCoeficient;
            this.Expand = wire.ExpansionCoefficient;
            this.d = wire.OutsideDiameter;
            this.Asc = wire.SectionalArea;
            this.WireWeight = wire.Weight;
            this.RatedForce = wire.RatedStrenth;
            this.AllowedForce = slackspan.MaxForce;
            this.SafeFactor = slackspan.SafeFactor;
            this.AvgFactor = slackspan.AvgFactor;
            this.SplitNum = slackspan.SplitNum;
            this.cosB = slackspan.CosB;
            this.Arms1 = insulatorstring1.Arms;
            this.Arms2 = insulatorstring2.Arms;
            this.StringLen1 = insulatorstring1.Length;
            this.StringLen2 = insulatorstring2.Length;
            this.StringWeight1 = insulatorstring1.Weight;
            this.StringWeight2 = insulatorstring2.Weight;
            this.Span = slackspan.Span;
            this.Pian = insulatorstring1.Pieces;
            this.Pian2 = insulatorstring2.Pieces;
            // These calls read WireWeight, d, cosB, the string fields and SplitNum, which is why
            // those are all assigned above.
            this.LowTem = this.LoadCalc(weatherload.LowTem);
            this.YearAvg = this.LoadCalc(weatherload.YearAvg);
            this.Wind = this.LoadCalc(weatherload.Wind);
            this.Ice = this.LoadCalc(weatherload.Ice);
            this.HighTem = this.LoadCalc(weatherload.HighTem);
            this.Install = this.LoadCalc(weatherload.Install);
            this.Air = this.LoadCalc(weatherload.Air);
            this.OutsideOver = this.LoadCalc(weatherload.OutsideOver);
            this.InsideOver = this.LoadCalc(weatherload.InsideOver);
            this.WithElec = slackspan.WithElec;
            this.WithElecDist = slackspan.WithElecDist;
            this.WithElecLoad = slackspan.WithElecLoad;
            this.WithElecTemp = slackspan.WithElecTemp;
            this.WithElecWeight = slackspan.WithElecWeight;
            this.OverPullLen = slackspan.OverPullLen;
            this.OverPullTemp = slackspan.OverPullTemp;
            this.DownLead = slackspan.DownLead;
            this.DistLead = slackspan.DistLead;
            // Index 3 is the wire load and index 4 the string 1 load, taken from the
            // low-temperature and install cases for MKXStringing.
            this.GamaWire1 = LowTem[3];
            this.GamaWire2 = Install[3];
            this.GamaString1 = LowTem[4];
            this.GamaString2 = Install[4];
        }
        /// <summary>
        /// Needs at least three weather values: ice thickness, wind speed, and the value
        /// CtrlConditon uses as temperature; only the first two affect the loads. Each load is
        /// divided by cosB, and a string's total load is spread over its length and shared among
        /// SplitNum.
        /// </summary>
        public List<double> LoadCalc(double[] weather)
        {
            List<double> LoadRes = new List<double>();
            double G1, G2;
            for (int i = 0; i < 3 ; i++)
            {
                LoadRes.Add(weather[i]);
            }
            G1 = this.WireWeight * Project.G;
            // The ice load uses the ring area pi*b*(d+b), multiplied by the density CalcTools.IceDensity and by
            // g, and divided by 1000 to give a load per unit length.
            G2 = CalcTools.IceDensity * Math.PI * LoadRes[0] * (this.d + LoadRes[0])*Project.G/1000;
            // Vertical weight plus ice is combined with the horizontal wind pressure as the
            // hypotenuse sqrt((G1 + G2)² + P²).
            LoadRes.Add(Math.Sqrt(Math.Pow((G1 + G2), 2) + Math.Pow(WireWindPressure (LoadRes[0], LoadRes[1]), 2)) / cosB);
            double[] bfw = { LoadRes[0], LoadRes[1] };
            LoadRes.Add(this.SumWeight(Arms1, StringWeight1, bfw, Pian) / StringLen1 / SplitNum * Project.G / cosB);
            LoadRes.Add(this.SumWeight(Arms2, StringWeight2, bfw, Pian2) / StringLen2 / SplitNum * Project.G / cosB);
            return LoadRes;         
        }
        /// <summary>
        /// bfw[0] is ice thickness and bfw[1] wind speed, as in LoadCalc. Ice only widens the wind
        /// area here, because the divisor is the bare wire weight.
        /// </summary>
        public double WindAngle(double[] bfw)
        {
            double P = WireWindPressure(bfw[0], bfw[1]);
            double r = WireWeight * Project.G;
            return Math.Atan(P / r);
        }
        /// <summary>
        /// The factor is 0.6125 for one arm, 1.5 times that for two and 3 times for four. Any other
        /// Arms value returns 0, so that string gets no wind load.
        /// </summary>
        private double StringWindPressure(double Arms, double V, int Pian)
        {
            double P = 0;
            if (Arms == 1)
            {
                P = 0.61250 * Math.Pow(V, 2) * (Pian + 1) * Project.StringWindArea / Project.G;
            }
            else if (Arms == 2)
            {
                P = 0.9187500000000001 * Math.Pow(V, 2) * (Pian + 1) * Project.StringWindArea / Project.G;
            }
            else if (Arms == 4)
            {
                P = 1.8375000000000001 * Math.Pow(V, 2) * (Pian + 1) * Project.StringWindArea / Project.G;
            }
            return P;
        }
        /// <summary>
        /// Bare wire (B exactly 0) uses the diameter factor from Usc and width d, while iced wire
        /// uses a fixed 1.2 and width d + 2B. Example: d 20, V 30, B 0 gives 1.1 · 0.75 · 0.6125 ·
        /// 20 · 900 / 1000 ≈ 9.10.
        /// </summary>
        private double WireWindPressure(double B, double V)
        {
            double WWP = 0;
            if (B == 0)
            {
                WWP = this.Usc(this.d) * this.Alfa(V) * 0.6125 * d * Math.Pow(V, 2) / 1000;
            }
            else
            {
                WWP = 1.2 * this.Alfa(V) * 0.6125 * (d + 2 * B) * Math.Pow(V, 2) / 1000;
            }
            return WWP;
        }
        /// <summary>
        /// Only the exact thicknesses 0, 5, 10, 15, 20 and 25 are matched. Any other value, such as
        /// 7 or 30, gives 10, so thicknesses in between are not interpolated.
        /// </summary>
        private double IceWeight(double B)
        {
            double IW = 0;
            if (B == 0)
                IW = 0;
            else if (B == 5)
                IW = 1;
            else if (B == 10)
                IW = 2;
            else if (B == 15)
                IW = 3.5;
            else if (B == 20)
                IW = 5;
            else if (B == 25)
                IW = 7;
            else
                IW = 10;
            return IW;
        }
        /// <summary>
        /// Weight plus ice on Arms · (Pian + 1) pieces is combined with the string wind pressure as
        /// a hypotenuse.
        /// </summary>
        private double SumWeight(double Arms, double StringWeight, double[] bfw, int Pian)
        {
            double SW = 0, G = 0;
            G = StringWeight + Arms * (Pian + 1) * IceWeight(bfw[0]);
            SW = Math.Sqrt(StringWindPressure(Arms, bfw[1], Pian) * StringWindPressure(Arms, bfw[1], Pian) + G * G);
            return SW;
        }
        /// <summary>
        /// A speed of 20 or less gives 1, below 27 gives 0.85, below 31.5 gives 0.75 and anything
        /// higher gives 0.7; exactly 27, for example, falls in the 0.75 band.
        /// </summary>
        private double Alfa(double wind)
        {
            if (wind <= 20)
                return 1;
            else if (wind < 27)
                return 0.85;
            else if (wind < 31.5)
                return 0.75;
            else
                return 0.7;
        }
        private double Usc(double outsideDiameter)
        {
            if (outsideDiameter < 17)
                return 1.2;
            else
                return 1.1;
        }
        /// <summary>
        /// Returns a case label in res[0], followed by that case's four values. For each case, [0]
        /// is MKX's second result at dist 0, [1] the allowed stress, [2] the temperature, and [3] =
        /// [0] / [1]² − [1] − Expand · E · Asc · cosB · [2].
        /// </summary>
        public string[] CtrlConditon()
        {
            string[] res = new string[5];
            double[] LowTemCond = new double[4];
            double[] YearAvgCond = new double[4];
            double[] WindCond = new double[4];
            double[] IceCond = new double[4];
            double[] InstallCond = new double[4];
            double[] ElecCond = new double[4];
            LowTemCond[0] = this.MKX(new double[] { LowTem[0], LowTem[1], LowTem[2] }, 0)[1];
            YearAvgCond[0] = this.MKX(new double[] { YearAvg[0], YearAvg[1], YearAvg[2] }, 0)[1];
            WindCond[0] = this.MKX(new double[] { Wind[0], Wind[1], Wind[2] }, 0)[1];
            IceCond[0] = this.MKX(new double[] { Ice[0], Ice[1], Ice[2] }, 0)[1];
            // bfw1 is the smaller of the per-split allowed force and the rated strength over the
            // safety factor. bfw2, used only for the yearly-average case, is capped by RatedForce
            // · AvgFactor instead.
            double temp1 = AllowedForce / SplitNum;
            double temp2 = RatedForce / SafeFactor;
            double temp3 = RatedForce * AvgFactor;
            double bfw1 = temp1 < temp2 ? temp1 : temp2;
            double bfw2 = temp1 < temp3 ? temp1 : temp3;
            LowTemCond[1] = bfw1;
            YearAvgCond[1] = bfw2;
            WindCond[1] = bfw1;
            IceCond[1] = bfw1;
            LowTemCond[2] = LowTem[2];
            YearAvgCond[2] = YearAvg[2];
            WindCond[2] = Wind[2];
            IceCond[2] = Ice[2];
            LowTemCond[3] = LowTemCond[0] / LowTemCond[1] / LowTemCond[1] - LowTemCond[1] - Expand * E *
                Asc * cosB * LowTemCond[2];
            YearAvgCond[3] = YearAvgCond[0] / YearAvgCond[1] / YearAvgCond[1] - YearAvgCond[1] - Expand * E *
                Asc * cosB * YearAvgCond[2];
            WindCond[3] = WindCond[0] / WindCond[1] / WindCond[1] - WindCond[1] - Expand * E *
                Asc * cosB * WindCond[2];
            IceCond[3] = IceCond[0] / IceCond[1] / IceCond[1] - IceCond[1] - Expand * E *
                Asc * cosB * IceCond[2];
            InstallCond[0] = this.MKX(new double[] { Install[0], Install[1], Install[2] }, 0)[1];
            InstallCond[1] = bfw1;
            InstallCond[2] = OverPullTemp;
            // The over-pull term added here is the same one Tension adds when the label is "过牵引".
            InstallCond[3] = InstallCond[0] / InstallCond[1] / InstallCond[1] - InstallCond[1] 
                - Expand * E * Asc * cosB * InstallCond[2] + Asc * E * cosB * OverPullLen / (Span - StringLen1 * cosB - StringLen2 * cosB);
            if (this.WithElec)
            {
                // The live-work case has no ice and no wind, so its value comes from the string
                // loads and the point loads MKElec places.
                ElecCond[0] = this.MKElec(new double[] { 0, 0, WithElecTemp }, WithElecDist)[1];
                ElecCond[1] = bfw1;
                ElecCond[2] = WithElecTemp;
                ElecCond[3] = ElecCond[0] / ElecCond[1] / ElecCond[1] - ElecCond[1]
                    - Expand * E * Asc * cosB * ElecCond[2];
                if (ElecCond[3] < InstallCond[3])
                {
                    res[0] = "过牵引";
                    for (int i = 0; i< 4; i++)
                    {
                        res[i + 1] = InstallCond[i].ToString();
                    }
                }
                else
                {
                    res[0] = "带电作业";
                    for (int i = 0; i < 4; i++)
                    {
                        res[i + 1] = ElecCond[i].ToString();
                    }
                }
            }
            else
            {
                res[0] = "过牵引";
                for (int i = 0; i < 4; i++)
                {
                    res[i + 1] = InstallCond[i].ToString();
                }
            }
            // Each later check replaces the row only when its [3] is strictly larger, so ties keep
            // the earlier case. Example: install 2, low temperature 5, ice 8, yearly average 3 and
            // wind 7 end with ice. Values round-trip through ToString and double.Parse, both in
            // the current culture.
            if (double.Parse(res[4]) < LowTemCond[3])
            {
                res[0] = "最低气温";
                for (int i = 0; i < 4; i++)
                {
                    res[i + 1] = LowTemCond[i].ToString();
                }
            }
            if (double.Parse(res[4]) < IceCond[3])
            {
                res[0] = "覆冰";
                for (int i = 0; i < 4; i++)
                {
                    res[i + 1] = IceCond[i].ToString();
                }
            }
            if (double.Parse(res[4]) < YearAvgCond[3])
            {
                res[0] = "年平";
                for (int i = 0; i < 4; i++)
                {
                    res[i + 1] = YearAvgCond[i].ToString();
                }
            }
            if (double.Parse(res[4]) < WindCond[3])
            {
                res[0] = "大风";
                for (int i = 0; i < 4; i++)
                {
                    res[i + 1] = WindCond[i].ToString();
                }
            }

            return res;
        }
        /// <summary>
        /// Known is a CtrlConditon row, and ToCalc holds the target case's MKX value and
        /// temperature. Because Known[3] already contains −Expand·E·Asc·cosB·C and, for over-pull,
        /// the over-pull term, p works out to that row's [3] value plus Expand·E·Asc·cosB·D. X is
        /// the positive root of X² · (X + p) = epsi. Example: p 1 and epsi 2 give alfaTemp 26 and X
        /// 1, since 1² · (1 + 1) = 2.
        /// </summary>
        public double Tension(double[] ToCalc, string[] Known)
        {
            double A = double.Parse(Known[1]);
            double B = double.Parse(Known[2]);
            double C = double.Parse(Known[3]);
            double T = ToCalc[0];
            double D = ToCalc[1];
            double p, epsi; 
            if (Known[0] != "过牵引")
            {
                 p = A / (B * B) - B + this.Expand * this.E * this.Asc * this.cosB * (D - C);
                epsi = T;
            }
            else
            {
                 p = A / (B * B) - B + this.Expand * this.E * this.Asc * this.cosB * (D - C) + this.E *
               this.Asc * this.OverPullLen * this.cosB / (this.Span - this.StringLen1 * this.cosB - this.StringLen2 * this.cosB);
                 epsi = T;
            }
            double sign = p / Math.Abs(p);
            double alfaTemp = 13.5 * epsi / Math.Pow(Math.Abs(p), 3) - sign;
            double X;
            if (alfaTemp == 0)
                X = Math.Pow(epsi, 0);
            else if (alfaTemp >= 1)
            {
                double psi = Math.Log(alfaTemp + Math.Sqrt(alfaTemp * alfaTemp - 1));
                X = Math.Abs(p) * (Math.Exp(psi / 3) + Math.Exp(-psi / 3) - sign) / 3;
            }
            else
            {
                // Because 2 · atan(1) is π/2, this sum equals arccos(alfaTemp).
                double psi = Math.Atan(-alfaTemp / Math.Sqrt(1 - alfaTemp * alfaTemp)) +
                    2 * Math.Atan(1);
                X = Math.Abs(p) * (2 * Math.Cos(psi / 3) - sign) / 3;
            }
            return X;
        }
        /// <summary>
        /// This is the same root solver as Tension, with p supplied directly by the caller.
        /// </summary>
        public double TesnsionOverPull(double p, double epsi)
        {
            double sign = p / Math.Abs(p);
            double alfaTemp = 13.5 * epsi / Math.Pow(Math.Abs(p), 3) - sign;
            double X; 
            if (alfaTemp == 0)
                X = Math.Pow(epsi, 0);
            else if (alfaTemp >= 1)
            {
                double psi = Math.Log(alfaTemp + Math.Sqrt(alfaTemp * alfaTemp - 1));
                X = Math.Abs(p) * (Math.Exp(psi / 3) + Math.Exp(-psi / 3) - sign) / 3;
            }
            else
            {
                double psi = Math.Atan(-alfaTemp / Math.Sqrt(1 - alfaTemp * alfaTemp)) +
                    2 * Math.Atan(1);
                X = Math.Abs(p) * (2 * Math.Cos(psi / 3) - sign) / 3;
            }
            return X;
        }
        /// <summary>
        /// Length lists boundary positions from the Span end down: Span, the end of string 1, each
        /// present lead, and the start of string 2. Weight holds the segment widths, H each
        /// segment's load per length, and YTS the point load at each boundary. Example: Span 300,
        /// string projections 5 and 4, and one lead at 100 give Length {300, 295, 200, 4} and
        /// Weight {5, 95, 196, 4}.
        /// </summary>
        public double[] MKX(double[] bfw, double dist)
        {
            double[] LT = new double[3];
            int[] lead = new int[2];
            List<double> Length = new List<double>();
            List<double> Weight = new List<double>();
            List<double> YTX = new List<double>();
            List<double> YTS = new List<double>();
            List<double> V = new List<double>();
            List<double> H = new List<double>();
            #region Calc 
            Length.Add(this.Span);
            Length.Add(this.Span - this.StringLen1 * cosB);
            // A lead counts only when both its distance and its load are nonzero.
            if (DistLead[0] != 0 && DownLead[0] != 0)
            {
                lead[0] = 1;
                Length.Add(Span - DistLead[0]);
            }//如果存在第一个下引线则记一个点                
            if (DistLead[1] != 0 && DownLead[1] != 0)
            {
                lead[1] = 1;
                Length.Add(Span - DistLead[1]);
            }//如果存在第二个下引线则记一个点
            Length.Add(StringLen2 * cosB);
            for (int i = 0; i < Length.Count - 1; i++)
                Weight.Add(Length[i] - Length[i+1]);
            Weight.Add(Length[Length.Count - 1]);
            H.Add(LoadCalc(bfw)[4]);
            for (int i = 0; i < Length.Count - 2; i++)
                H.Add(LoadCalc(bfw)[3]);
            H.Add(LoadCalc(bfw)[5]);
            YTS.Add(0);
            YTS.Add(0);
            if (lead[0] == 1)
                YTS.Add(H[lead[0]+ lead[1]] * DownLead[0] * cosB); 
            if (lead[1] == 1)
                YTS.Add(H[lead[0] + lead[1]] * DownLead[1] * cosB);
            YTS.Add(0);
            double Pa = 0; //悬点张力计算临时变量
            double Pb = 0; //悬点张力计算临时变量
            // Taking moments about position 0, each segment's load acts at its middle, Length −
            // Weight / 2, and point loads act at their boundaries. Dividing by Span gives the
            // support force YTX[0] at the Span end.
            for (int i = 0; i < Length.Count; i ++)
            {
                Pa = Pa + Weight[i] * H[i]
                    * (Length[i] - Weight[i] / 2);
                Pb = Pb + YTS[i] * Length[i];
            }
            YTX.Add(Pa / Span + Pb / Span);
            V.Add(YTX[0] - Weight[0] * H[0]);
            // YTX[i] is the shear just after boundary i and V[i] the shear at the end of segment
            // i; a point load is subtracted when its boundary is crossed.
            for (int i = 1; i < Weight.Count; i ++)
            {
                YTX.Add(V[i-1] - YTS[i]);
                V.Add(YTX[i] - Weight[i] * H[i]);
            }
            double Pd = 0;
            for (int i = 0; i < Length.Count; i++)
            {
                // The zero-shear point, measured from the Span end, lies YTX / H into segment i,
                // or at boundary i + 1 when a point load carries the shear across zero.
                if ( YTX[i] >= 0 & V[i] <= 0)
                {
                    Pd = YTX[i] / H[i] + Span - Length[i];
                    break;
                }                
                else if (V[i] >= 0 & YTX[i + 1] <= 0)
                {
                     Pd = Span - Length[i + 1];
                    break;
                }
            }
            LT[2] = Pd;
            double Pc = 0; //弧垂计算临时变量
            for (int i = 0; i < Weight.Count; i ++)
            {
                // On a segment where shear falls linearly at rate H, (YTX³ − V³) / H is three
                // times the integral of the squared shear.
                Pc = Pc + (Math.Pow(YTX[i], 3) - Math.Pow(V[i], 3)) / H[i] ;
            }
            // This must be computed before the loop below, which trims Weight and V in place.
            LT[1] = Asc * E * Pc * Math.Pow(this.cosB, 5) / 6 / (Span - this.StringLen1 * cosB - this.StringLen2 * cosB);
            double Pe;
            double Pf;
            Pe = 0;
            Pf = 0;
            // Trims the segment that reaches dist so it ends there, then sums trapezoid shear
            // areas up to that point. With dist 0, as CtrlConditon passes, the first segment
            // shrinks to width 0 and LT[0] is 0.
            for (int i =0; i < Weight.Count; i ++)
            {
                Pe += Weight[i];
                if (Pe >= dist)
                    {
                    Weight[i] -= (Pe - dist);
                    V[i] = YTX[i] - H[i] * Weight[i];
                    for (int j = 0; j <= i; j++)
                        Pf = Pf + Weight[j] * (YTX[j] + V[j]) / 2;
                    break;
                }
            }
            LT[0] = Pf;
            #endregion
            return LT;
        }
        /// <summary>
        /// Uses the same solver as Tension, but Known is ordered stress, MKX value, temperature,
        /// and no over-pull term is added.
        /// </summary>
        public double TensionStringing(double[] ToCalc, double[] Known)
        {
            double A = Known[1];
            double B = Known[0];
            double C = Known[2];
            double epsi = ToCalc[0];
            double D = ToCalc[1];
            double p = A / (B * B) - B + this.E * this.Expand * this.Asc * this.cosB * (D - C);
            double sign = p / Math.Abs(p);
            double alfaTemp = 13.5 * epsi / Math.Pow(Math.Abs(p), 3) - sign;
            double X = 0;
            if (alfaTemp == 0)
                X = Math.Pow(epsi, 0);
            else if (alfaTemp >= 1)
            {
                double psi = Math.Log(alfaTemp + Math.Sqrt(alfaTemp * alfaTemp - 1));
                X = Math.Abs(p) * (Math.Exp(psi / 3) + Math.Exp(-psi / 3) - sign) / 3;
            }
            else
            {
                double psi = Math.Atan(-alfaTemp / Math.Sqrt(1 - alfaTemp * alfaTemp)) +
                    2 * Math.Atan (1);
                X = Math.Abs(p) * (2 * Math.Cos(psi / 3) - sign) / 3;
            }
            return X;
        }
        /// <summary>
        /// Uses only two segments: string 1 of width StringLen1 · cosB, and the wire over the rest
        /// of the span. Install loads locate the zero-shear point Pg; low-temperature loads then
        /// give LTS[1], and LTS[0] as the shear area up to Pg.
        /// </summary>
        public double[] MKXStringing()
        {
            double Pa = 0;
            double Pb = 0;
            double Pc = 0;
            double Pg = 0;
            double Pd = this.Span - this.StringLen1 * this.cosB;
            double[] LTS = new double[3];
            double[] Length = new double[2] { this.Span, this.Span - this.StringLen1 * this.cosB };
            double[] Weight = new double[2];
            Weight[0] = this.GamaString2;
            Weight[1] = this.GamaWire2;
            double[] Wide = new double[2] { this.StringLen1 * this.cosB, Pd };
            double[] YTX = new double[2];
            double[] YTS = new double[2];
            YTX[0] = 1 / Length[0] * (Wide[0] * Weight[0] * (Length[0] - Wide[0] / 2) + Wide[1] * Weight[1] * (Length[1] - Wide[1] / 2));
            YTS[0] = YTX[0] - Wide[0] * Weight[0];
            YTX[1] = YTS[0];
            YTS[1] = YTX[1] - Wide[1] * Weight[1];
            // If neither segment changes sign, Pg stays 0 and LTS[0] ends as 0.
            int i = 0;
            do
            {
                if (YTX[i] >= 0 & YTS[i] <= 0)
                {
                    Pg = YTX[i] / Weight[i] + this.Span - Length[i];
                    break;
                }
                i++;
            }
            while (i <= 1);
            LTS[2] = Pg;
            Weight[0] = this.GamaString1;
            Weight[1] = this.GamaWire1;
            YTX[0] = 1 / Length[0] * (Wide[0] * Weight[0] * (Length[0] - Wide[0] / 2) + Wide[1] * Weight[1] * (Length[1] - Wide[1] / 2));
            YTS[0] = YTX[0] - Wide[0] * Weight[0];
            YTX[1] = YTS[0];
            YTS[1] = YTX[1] - Wide[1] * Weight[1];
            for (i = 0; i < 2; i ++)
            {
                Pc = Pc + (Math.Pow(YTX[i], 3)-Math.Pow(YTS[i],3))/Weight[i];
            }
            LTS[1] = Asc * E * Math.Pow(cosB, 5) / 6 / Pd * Pc;
            int j = 0;
            do
            {
                Pa = Pa + Wide[j];
               if (Pa >= Pg)
                {
                 Wide[j] -= (Pa - Pg);
                    YTS[j] = YTX[j] - Weight[j] * Wide[j];
                    for (int k = 0; k <= j; k++)
                     Pb = Pb + Wide[k] * (YTX[k] + YTS[k]) / 2;
                    break;
                }
                j ++;
            } while (j <= 1);
            LTS[0] = Pb;
            return LTS;
        }
        /// <summary>
        /// Places three point loads: the two leads at DistLead, each carrying DownLead ·
        /// WithElecLoad, and WithElecWeight · Project.G / SplitNum at dist. Middle wire segments
        /// carry WithElecLoad / cosB instead of the LoadCalc wire load.
        /// </summary>
        public double[] MKElec(double[] bfw, double dist)
        {
            double[] LT = new double[3];
            double[][] CL = new double[2][];
            // Because the array is shared, these writes also change SlackSpan.DistLead.
            if (DownLead[0] == 0) DistLead[0] = 0;
            if (DownLead[1] == 0) DistLead[1] = 0;
            CL[0] = new double[] { DistLead[0], DistLead[1], dist };
            CL[1] = new double[] { DownLead[0] * WithElecLoad, DownLead[1] * WithElecLoad, WithElecWeight * Project.G / SplitNum };
            // Moves dist ahead of any lead beyond it, so the columns run in ascending distance
            // when DistLead[0] ≤ DistLead[1]. Example: leads 50 and 120 with dist 80 become 50,
            // 80, 120.
            if (CL[0][0] > CL[0][2])
            {
                CalcTools.swap(ref CL[0][0], ref CL[0][1]);
                CalcTools.swap(ref CL[1][0], ref CL[1][1]);
                CalcTools.swap(ref CL[0][0], ref CL[0][2]);
                CalcTools.swap(ref CL[1][0], ref CL[1][2]);
            }
            else if (CL[0][1] > CL[0][2])
            {
                CalcTools.swap(ref CL[0][1], ref CL[0][2]);
                CalcTools.swap(ref CL[1][1], ref CL[1][2]);
            }

            int[] lead = new int[2];
            List<double> Length = new List<double>();
            List<double> Weight = new List<double>();
            List<double> YTS = new List<double>();
            List<double> YTX = new List<double>();
            List<double> V = new List<double>();
            List<double> H = new List<double>();


            Length.Add(this.Span);
            Length.Add(this.Span - this.StringLen1 * cosB);
            YTS.Add(0);
            YTS.Add(0);
            for (int i = 0; i < 3 ; i ++)
            {
                Length.Add(Span - CL[0][i]);
                YTS.Add(CL[1][i]);
            }
            Length.Add(this.StringLen2 * cosB);
            YTS.Add(0);
            // Points that coincide with the next boundary or lie beyond it are dropped, starting
            // from the end, so Length stays strictly decreasing; a coinciding point's load is added
            // to that boundary.
            for (int i = Length.Count; i > 1; i -- )
            {
                if (Length[i-2] <= Length[i-1])
                {
                    if (Length[i - 2] == Length[i - 1]) YTS[i - 2] += YTS[i - 1];
                    Length.RemoveAt(i - 1);
                    YTS.RemoveAt(i - 1);
                }
            }
            for (int i = 0; i < Length.Count-1; i++)
                Weight.Add(Length[i] - Length[i+1]);
            Weight.Add(Length[Length.Count - 1]);

            H.Add(LoadCalc(bfw)[4]);
            for (int i = 0; i < Length.Count - 2; i++)
                H.Add(this.WithElecLoad / cosB);
            H.Add(LoadCalc(bfw)[5]);
            double Pa = 0; //悬点张力计算临时变量
            double Pb = 0; //悬点张力计算临时变量
            for (int i = 0; i < Length.Count; i++)
            {
                Pa = Pa + Weight[i] * H[i]
                    * (Length[i] - Weight[i] / 2);
                Pb = Pb + YTS[i] * Length[i];
            }
            YTX.Add(Pa / Span + Pb / Span);
            V.Add(YTX[0] - Weight[0] * H[0]);
            for (int i = 1; i < Weight.Count; i++)
            {
                YTX.Add(V[i - 1] - YTS[i]);
                V.Add(YTX[i] - Weight[i] * H[i]);
            }
            double Pc = 0; //弧垂计算临时变量
            for (int i = 0; i < Weight.Count; i++)
            {
                Pc = Pc + (Math.Pow(YTX[i], 3) - Math.Pow(V[i], 3)) / H[i];
            }
            LT[1] = Asc * E * Pc * Math.Pow(this.cosB, 5) / 6 / (Span - this.StringLen1 * cosB - this.StringLen2 * cosB);
            double Pe;
            double Pf;
            Pe = 0;
            Pf = 0;
            // The loop stops before the last segment, so a dist that lies within string 2's width
            // leaves LT[0] at 0.
            for (int i = 0; i < Weight.Count - 1; i++)
            {
                Pe += Weight[i];
                if (Pe >= dist)
                {
                    Weight[i] -= (Pe - dist);
                    V[i] = YTX[i] - H[i] * Weight[i];
                    for (int j = 0; j <= i; j++)
                        Pf = Pf + Weight[j] * (YTX[j] + V[j]) / 2;
                    break;
                }
            }
            LT[0] = Pf;
            return LT;
        }

    }
}
