/*
 * Turns touch positions into sampled centripetal Catmull-Rom curves for a drawn stroke.
 * Stack_DrawDots keeps a sliding window of up to four points, ignoring moves of one unit or less.
 * Whenever the window holds three or more points, it fills Curve with the span they define, and an
 * end call also emits the trailing spans. GetCRDots_Uniform samples a span, InitCentripetalCR
 * picks its points and knot gaps, and InitCubic builds the cubics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NMath_CR{    
    private class Dot
    {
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
    /// Cubic c0 + c1 t + c2 t² + c3 t³ in one channel, evaluated for t from 0 to 1.
    /// </summary>
    private class NCubic
    {
        public double    dC0, dC1, dC2, dC3;
        
        public NCubic()
        {
        }
        
        public double eval(double dT)
        {
            double  dT2     = dT * dT;
            double  dT3     = dT2 * dT;
        
            return dC0 + ((dC1)*dT) + ((dC2)*dT2) + ((dC3)*dT3);
        }
    }

    private Stroke      stroke      = new Stroke(4);

    public double[,]    Curve;
    int                 count;
    Vector3             prevPos;
    
    public NMath_CR()
    {
    }
    
    double DistSquared(Dot p0, Dot p1)
    {
        double  dX      = p1.x - p0.x;
        double  dY      = p1.y - p0.y;
        return  ((dX*dX) + (dY*dY));
    }
    
    /// <summary>
    /// Hermite form: the cubic passes through d0 at t = 0 and d1 at t = 1, with slopes dT0 and dT1
    /// there.
    /// </summary>
    void InitCubic(double d0, double d1, double dT0, double dT1, NCubic nP)
    {
        nP.dC0      = d0;
        nP.dC1      = dT0;
        nP.dC2      = ( ( (-3.0)*d0) + (3.0*d1) - (2.0*dT0) - dT1 );
        nP.dC3      = ( (2.0*d0) - (2.0*d1) + dT0 + dT1 );
    }
    
    /// <summary>
    /// Computes the tangents at d1 and d2 for uneven knot gaps, then multiplies them by dDT1 to
    /// rescale them onto t from 0 to 1.
    /// </summary>
    void InitNonUniformCR(double d0, double d1, double d2, double d3,
                          double dDT0, double dDT1, double dDT2, NCubic nP)
    {
        double  dA      = (((d1-d0)/dDT0) - ((d2-d0)/(dDT0+dDT1)) + ((d2-d1)/dDT1));
        double  dB      = (((d2-d1)/dDT1) - ((d3-d1)/(dDT1+dDT2)) + ((d3-d2)/dDT2));
        
        dA     *= dDT1;
        dB     *= dDT1;
        InitCubic(d1,d2,dA,dB,nP);
    }
    
    void InitCentripetalCR(List<Dot> segment, NCubic nX, NCubic nY, NCubic nZ, bool isfinal)
    {
        Dot      dTmp0;
        Dot      dTmp1;
        Dot      dTmp2;
        Dot      dTmp3;
        
        // With two points at an end, both are doubled, giving one span from the first point to the
        // second.
        if (segment.Count() == 2 &&
            isfinal != false)
        {
            dTmp0 = segment[0];
            dTmp1 = dTmp0;
            dTmp2 = segment[1];
            dTmp3 = dTmp2;
        }
        else if (segment.Count() == 3)
        {
            // When a stroke ends with three points, the missing fourth is extrapolated as p2 + (p1
            // - p0), so the span runs from segment[1] to segment[2].
            if (isfinal == true)
            {
                dTmp0 = segment[0];
                dTmp1 = segment[1];
                dTmp2 = segment[2];
                dTmp3 = new Dot(dTmp2.x, dTmp2.y, dTmp2.size);
                
                float    dx = dTmp1.x - dTmp0.x;
                float    dy = dTmp1.y - dTmp0.y;
                dTmp3.x             = dTmp2.x + dx;
                dTmp3.y             = dTmp2.y + dy;
            }
            else
            {
                // At a stroke's start the first point is doubled, so the span runs from segment[0]
                // to segment[1].
                dTmp0 = segment[0];
                dTmp1 = dTmp0;
                dTmp2 = segment[1];
                dTmp3 = segment[2];
            }
        }
        else
        {
            dTmp0 = segment[0];
            dTmp1 = segment[1];
            dTmp2 = segment[2];
            dTmp3 = segment[3];
        }
        
        // Knot gaps are the square roots of point distances, the centripetal choice: points 4
        // apart get a gap of 2.
        double  dDT0        = Math.Pow(DistSquared(dTmp0, dTmp1), 0.25);
        double  dDT1        = Math.Pow(DistSquared(dTmp1, dTmp2), 0.25);
        double  dDT2        = Math.Pow(DistSquared(dTmp2, dTmp3), 0.25);
        
        // Zero gaps from doubled or coincident points would divide by zero, so they fall back to
        // the middle gap, or to 1.
        if (dDT1 < 1.0e-4)
            dDT1 = 1.0;
        if (dDT0 < 1.0e-4)
            dDT0 = dDT1;
        if (dDT2 < 1.0e-4)
            dDT2 = dDT1;
        InitNonUniformCR(dTmp0.x, dTmp1.x, dTmp2.x ,  dTmp3.x , dDT0, dDT1, dDT2, nX);
        InitNonUniformCR(dTmp0.y, dTmp1.y, dTmp2.y ,  dTmp3.y , dDT0, dDT1, dDT2, nY);
        InitNonUniformCR(dTmp0.size, dTmp1.size, dTmp2.size ,  dTmp3.size, dDT0, dDT1, dDT2, nZ);
    }
    
    double[,] GetCRDots_Uniform(List<Dot> segment, int preset_density, double segment_density, bool isfinal)
    {
        double  dTotal      = 0;
        for (int i = 1; i < segment.Count(); ++i)
        {
            double        width       = segment[i].x - segment[i-1].x;
            double        height      = segment[i].y - segment[i-1].y;

            dTotal  += Math.Sqrt(width * width + height * height);
        }
        
        // Polyline length times density, with a minimum of 3: a 2-unit window at density 4 gives 8
        // samples.
        int             nLength             = Math.Max((int)(dTotal * segment_density), 3);
        float           dtu                 = 1.0f/nLength;
        
        NCubic          nX      = new NCubic();
        NCubic          nY      = new NCubic();
        NCubic          nZ      = new NCubic();
        
        InitCentripetalCR(segment, nX, nY, nZ, isfinal);
        
        var             curve  = new double[nLength,4];
        float           tu      = 0;
        
        // t stops one step short of 1, for example at 0.875 for 8 samples; that end point is where
        // the next span starts.
        for(int j=0;j<nLength;j++)
        {
            curve[j,0]  = nX.eval(tu);
            curve[j,1]  = nY.eval(tu);
            curve[j,2]  = nZ.eval(tu);
            curve[j,3]  = 80;
            
            tu          += dtu;
        }
        
        return          curve;
    }
    
    // the dots of two spans, one after the other
    static double[,] Join(double[,] first, double[,] second)
    {
        // Array.Copy treats both arrays as flat row-major runs, so copying second at offset
        // first.Length appends its rows.
        var             all     = new double[first.GetLength(0) + second.GetLength(0), 4];
        Array.Copy(first, all, first.Length);
        Array.Copy(second, 0, all, first.Length, second.Length);
        return          all;
    }
    
    public bool Stack_DrawDots( Vector3 pos, int type)
    {
        bool ret = false;
        
        Dot    dot = new Dot(pos.x, pos.y,  1);
        
        if (type == 0)
        {
            prevPos                     = pos;
            dot.opacity                 = 20;
            stroke.segment_final        = false;
            
            stroke.segment_1.Add(dot);
            
        }
        else if (type == 1)
        {
            stroke.segment_final        = true;
            stroke.segment_1.Add(dot);
            
            count = 0;
        }
        else if((prevPos - pos).magnitude <= 1)
        {
            return ret;
        }
        else
        {
            
            stroke.segment_1.Add(dot);
            prevPos     = pos;
            
        }
        
        // A three-point window is the first to emit, giving the start span. After that, each
        // four-point window emits its middle span and then drops its oldest point.
        if ( stroke.segment_1.Count() > 2 || stroke.segment_final == true)
        {
            ret                     = true;
            
            if (stroke.segment_final == true)
                stroke.segment_1[stroke.segment_1.Count() - 1].size = 0.01f;
            
            Curve                   = GetCRDots_Uniform(stroke.segment_1, 300, 4, stroke.segment_final);
            
            if (stroke.segment_final == true)
            {
                // A full window at the end emits its middle span, then drops its oldest point so
                // the three-point end case adds the span into the final point.
                if (stroke.segment_1.Count() == 4)
                {
                    stroke.segment_1.RemoveAt(0);
                    Curve                   = Join(Curve, GetCRDots_Uniform(stroke.segment_1, 300, 4, stroke.segment_final));
                }
                else if (stroke.segment_1.Count() == 3)
                    Curve                   = Join(GetCRDots_Uniform(stroke.segment_1, 300, 4, false), Curve);
                stroke.segment_1.Clear();
            }
            else if (stroke.segment_1.Count() == stroke.segment_size)
            {
                stroke.segment_1.RemoveAt(0);
            }
        }
        
        return ret;
    }

}
