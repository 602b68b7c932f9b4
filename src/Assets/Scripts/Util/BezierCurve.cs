/*
 * Turns a stream of touch positions into sampled Bezier curves for a drawn stroke. MakeCurve fills
 * the shared stroke: the first four points become a span's control points and the next three wait
 * in segment_2. When the third one arrives, the span is sampled into Curve, and its last control
 * point plus the three waiting points form the next span, so spans meet end to end. An end call
 * samples everything still buffered as one curve and empties the stroke. Sampling sizes the dot
 * count by span length and sums Bernstein-weighted control points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve{ 
    private class Dot
    {
        /// <summary>
        /// Opacity is 20 on a stroke's first dot. For every later dot of a sampled span it is
        /// overwritten with the distance to the previous dot.
        /// </summary>
        public float x, y, size, opacity;
        
        public Dot(float fx, float fy, float fsize)
        {
            x    = fx;
            y    = fy;
            size = fsize;
        }
    }
    
    private class Stroke
    {
        /// <summary>
        /// segment_1 is the span being built and segment_2 buffers the points that follow it;
        /// segment_size is the control-point count of a regular span.
        /// </summary>
        public List<Dot>  segment_1, segment_2;
        public bool       segment_final;
        public int        segment_size;
        
        public Stroke(int size)
        {
            segment_1       = new List<Dot>();
            segment_2       = new List<Dot>();
            segment_final   = false;
            segment_size    = size;
        }
    }

    /// <summary>
    /// Holds 0! through 32!; it is static, yet every constructor refills it.
    /// </summary>
    static double[] dFactorialLookup;
    private Stroke  stroke;
    /// <summary>
    /// Latest sampled dots, one row each of x, y, size and opacity; replaced whenever MakeCurve
    /// returns true.
    /// </summary>
    public  float[,]  Curve;

    public BezierCurve()
    {
        CreateFactorialTable();
        stroke          = new Stroke(4);
    }

    private void CreateFactorialTable()
    {
        dFactorialLookup = new double[]
        {1, 1, 2, 6, 24, 120, 720, 5040, 40320, 362880, 3628800, 39916800, 479001600, 6227020800,
        87178291200, 1307674368000, 20922789888000, 355687428096000, 6402373705728000,
        121645100408832000, 2432902008176640000, 51090942171709440000d, 1124000727777607680000d,
        25852016738884976640000d, 620448401733239439360000d, 15511210043330985984000000d,
        403291461126605635584000000d, 10888869450418352160768000000d, 304888344611713860501504000000d,
        8841761993739701954543616000000d, 265252859812191058636308480000000d,
        8222838654177922817725562880000000d, 263130836933693530167218012160000000d};
    }
    /// <summary>
    /// Binomial coefficient, for example Ni(3,1) = 6 / (1 * 2) = 3.
    /// </summary>
    double Ni(int n, int i)
    {
        double ret;
        double n_factorial      = factorial(n);
        double i_factorial      = factorial(i);
        double n_minus_i        = factorial(n - i);
        
        ret = (n_factorial) / (i_factorial * n_minus_i);
        
        return ret;
    }
    
    /// <summary>
    /// Weight of control point i at t in a degree-n curve, for example Bernstein(3,1,0.5) = 3 * 0.5
    /// * 0.25 = 0.375. The two guards make 0 to the power 0 equal 1 at t = 0 and t = 1.
    /// </summary>
    float Bernstein(int n, int i, double t)
    {
        double          ret;
        double          t_power_i;
        double          t_invert_power_n_minus_i;
        
        if (t == 0 && i == 0)
            t_power_i                   = 1;
        else
            t_power_i                   = Math.Pow(t, i);

        if (n == i && t == 1)
            t_invert_power_n_minus_i    = 1;
        else
            t_invert_power_n_minus_i    = Math.Pow((1 - t), (n - i));
        
        ret         = Ni(n, i) * t_power_i * t_invert_power_n_minus_i;

        return (float)ret;
    }
    
    double factorial(int n)
    {
        // Past the end of the table it multiplies upward from 32!, so factorial(34) = 32! * 33 *
        // 34.
        if (n > 32)
        {
            double result;

            int         i;
            result  = dFactorialLookup[32];
            for (i = 33; i <= n; ++i)
            {
                result *= i;
            }
            
            return result;
        }
        else
        {
            return dFactorialLookup[n];
        }
    }

    float[,] GetBezierDots_Equidistant(List<Dot> segment, float segment_density)
    {
        double  d_total     = 0;
        for (int i = 1; i < segment.Count; ++i)
        {
            double              d_x = segment[i].x - segment[i - 1].x;
            double              d_y = segment[i].y - segment[i - 1].y;
            double              d   = Math.Sqrt(Math.Pow(d_x, 2) + Math.Pow(d_y, 2));
            
            segment[i].opacity  = (float)d;
            d_total             += d;
        }
        
        // Density is dots per unit of polyline length. With 20, a 3-unit span gives 60 dots, and a
        // span under 0.05 units gives none.
        float[,]      curve = GetBezierDots(segment, (int)(segment_density * d_total));
        return curve;
    }
    
    float[,] GetBezierDots(List<Dot> segment, int segment_density)
    {
        double      t           = 0.0;
        double      step        = 1.0 / (segment_density - 1);
        float[,]    curve       = new float[segment_density, 4];
        
        for (int i = 0; i != segment_density; ++i)
        {
            // Snaps t to exactly 1 when accumulated rounding leaves it just short, so the last dot
            // lands on the final control point.
            if (1.0 - t < 0.000005)
                t = 1.0;

            curve[i,0]     = 0;
            curve[i,1]     = 0;
            curve[i,2]     = 0;
            curve[i,3]     = 0;

            for (int j = 0; j != segment.Count; ++j)
            {
                float bernstein_value  = Bernstein(segment.Count-1, j, t);
                
                curve[i,0]  += bernstein_value * segment[j].x;
                curve[i,1]  += bernstein_value * segment[j].y;
                curve[i,2]  += bernstein_value * segment[j].size;
                curve[i,3]  += bernstein_value * segment[j].opacity;
            }
            
            t += step;
        }
        
        return curve;
    }
    
    public bool MakeCurve(Vector3 pos, int type)
    {
        bool    ret         = false;
        
        Dot      dot    = new Dot(pos.x, pos.y,  1);
        
        if (type == 0)
        {
            dot.opacity = 20;
            stroke.segment_final        = false;
        }
        else if (type == 1)
        {
            stroke.segment_final        = true;
        }

        if (stroke.segment_1.Count == stroke.segment_size || stroke.segment_final == true)
        {
            // An end call does not add its own position. The waiting points are appended, and the
            // last one gets size 0.01, which the curve reaches at its end.
            if (stroke.segment_final == true)
            {
                foreach (Dot point in stroke.segment_2)
                {
                    stroke.segment_1.Add(point);
                }
                stroke.segment_1[stroke.segment_1.Count - 1].size   = 0.01f;
            }
            else
            {
                
                stroke.segment_2.Add(dot);
            }

            if (stroke.segment_2.Count == stroke.segment_size -1 || stroke.segment_final == true)
            {
                // A regular span has four control points and so is cubic; an end call may pass
                // more, which raises the degree.
                Curve                   = GetBezierDots_Equidistant(stroke.segment_1, 20);
                ret                     = true;
                
                if (stroke.segment_final == true)
                {
                    stroke.segment_1.Clear();
                    stroke.segment_2.Clear();
                }
                else
                {
                    // The sampled span's last control point starts the next span, so consecutive
                    // curves meet.
                    Dot tempDot    = stroke.segment_1[stroke.segment_1.Count - 1];
                    
                    stroke.segment_1.Clear();
                    
                    stroke.segment_1.Add(tempDot);
                    foreach (Dot point in stroke.segment_2)
                    {
                        stroke.segment_1.Add(point);
                    }
                    
                    stroke.segment_2.Clear();
                }
            }
        }
        else
        {
            stroke.segment_1.Add(dot);
            
        }
        
        return ret;
    }

}
