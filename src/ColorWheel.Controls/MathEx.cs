/*
 * Linear interpolation helpers. BiLerp and TriLerp are built from the ranged two-point Lerp by
 * interpolating along one axis at a time and then blending those results along the next axis.
 */
using System;
using System.Windows;

namespace ColorWheel.Controls
{
    public static class MathEx
    {
        /// <summary>
        /// The amount is not clamped: 0 gives start, 1 gives end, and Lerp(10, 20, 0.25) gives
        /// 12.5.
        /// </summary>
        public static double Lerp(double start, double end, double amount)
        {
            double difference = end - start;
            double adjusted = difference * amount;
            return start + adjusted;
        }

        /// <summary>
        /// Maps x from the range [x1, x2] onto q00..q01; for example, x=5 with range 0..10 and
        /// values 0..100 gives 50. When x1 equals x2 the division yields infinity or NaN.
        /// </summary>
        public static double Lerp(double x, double q00, double q01, double x1 = 0.0, double x2 = 1.0)
        {
            return (((x - x1) / (x2 - x1)) * (q01 - q00)) + (q00);
        }

        /// <summary>
        /// The first index of each q is x and the second is y. It interpolates along x on the y1
        /// edge and on the y2 edge, then blends those two results along y.
        /// </summary>
        public static double BiLerp(double x, double y, double q11, double q12, double q21, double q22, double x1 = 0.0, double x2 = 1.0, double y1 = 0.0, double y2 = 1.0)
        {
            double r1 = Lerp(x, q11, q21, x1, x2);
            double r2 = Lerp(x, q12, q22, x1, x2);
            return Lerp(y, r1, r2, y1, y2);
        }

        /// <summary>
        /// The q indices are ordered x, y, z. Four x interpolations are reduced to two along y and
        /// then to one along z.
        /// </summary>
        public static double TriLerp(double x, double y, double z, 
                                     double q000, double q001, double q010, 
                                     double q011, double q100, double q101, 
                                     double q110, double q111, double x1 = 0.0, 
                                     double x2 = 1.0, double y1 = 0.0, double y2 = 1.0, 
                                     double z1 = 0.0, double z2 = 1.0)
        {
            double x00 = Lerp(x, q000, q100, x1, x2);
            double x10 = Lerp(x, q010, q110, x1, x2);
            double x01 = Lerp(x, q001, q101, x1, x2);
            double x11 = Lerp(x, q011, q111, x1, x2);
            double r0 = Lerp(y, x00, x10, y1, y2);
            double r1 = Lerp(y, x01, x11, y1, y2);
            return Lerp(z, r0, r1, z1, z2);
        }

        /// <summary>
        /// For example, 180 gives π.
        /// </summary>
        public static double ToRadians(double degree)
        {
            return degree * (Math.PI / 180.0);
        }

    }

}
