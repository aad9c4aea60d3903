/*
 * A plain mutable holder for three double components, X, Y and Z, with no arithmetic. The
 * parameterless constructor leaves all three at zero.
 */
namespace QUANORO
{
    public class Vector3
    {
        private double x;

        public double X
        {
            get { return x; }
            set { x = value; }
        }
        private double y;

        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        private double z;

        public double Z
        {
            get { return z; }
            set { z = value; }
        }
        public Vector3()
        {

        }
        /// <summary>
        /// Copies the three values as given, without checks.
        /// </summary>
        public Vector3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
