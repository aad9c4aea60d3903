/*
 * Produces standard normal values (mean 0, deviation 1) by the Marsaglia polar method. Each round
 * yields two values: one is returned at once and one is cached in gset, with iset marking whether
 * a cached value is waiting.
 */
using System;

namespace QUANORO.Common
{
    public class GaussRadom
    {
        private int iset;
        private double gset;
        private Random r1;
        private Random r2;
        public GaussRadom()
        {
            r1 = new Random((int)DateTime.Now.Ticks);
            r2 = new Random((int)~DateTime.Now.Ticks);
            iset = 0;
        }

        public double Next()
        {
            double fac, rsq, v1, v2;
            if (iset == 0)
            {   //iset是一个指示变量
                do
                {
                    v1 = 2.0 * r1.NextDouble() - 1.0;
                    v2 = 2.0 * r2.NextDouble() - 1.0;
                    rsq = v1 * v1 + v2 * v2;
                } while (rsq >= 1.0 || rsq == 0.0);
                fac = Math.Sqrt(-2.0 * Math.Log(rsq) / rsq);
                gset = v1 * fac;
                iset = 1;
                return v2 * fac;
            }
            else
            {
                iset = 0;
                return gset;
            }
        }
    }

}
