using UnityEngine;

public class MathLib
{
    /// <summary>
    /// Approximate radian values of the named degree angles, to about three decimals. Use Mathf.PI
    /// where precision matters.
    /// </summary>
    public static float  R360 = 6.282f;
    public static float  R315 = 5.497f;
    public static float  R270 = 4.712f;
    public static float  R225 = 3.927f;
    public static float  R180 = 3.141f;
    public static float  R135 = 2.356f;
    public static float  R90  = 1.570f;
    public static float  R45  = 0.782f;
    public static float  R22  = 0.392f;
    public static float  R11  = 0.196f;
    public static float  sqr2 = 1.414214f;
    
    /// <summary>
    /// Returns true roughly half of the time you ask. 
    /// </summary>
    public static bool maybe
    {
        get
        {
            // Random.value includes both 0 and 1; the strict comparison treats exactly 0.5 as
            // false.
            return (Random.value > 0.5f);
        }
    }

    public static float rsplit
    {
        get
        {
            // Returns a value in [-0.5, 0.5].
            return Random.value - 0.5f;
        }
    }

    /// <summary>
    /// Returns an index between 0 and Length-1, not an element of inArray. The -0.0001 keeps
    /// Random.value of 1 in range, and an empty array gives -1.
    /// </summary>
    public static int randomIntFromArray(int[] inArray)
    {
        float randExcl = Random.value * (inArray.Length-0.0001f);
        return (int)Mathf.Floor(randExcl);
    }
    
    public static float dotprodVec(Vector2 a, Vector2 b)
    {
        return (a.x * b.x) + (a.y * b.y);
    }

    /// <summary>
    /// True only when the circles overlap. Centres 5 apart with radii 2 and 3 are just touching,
    /// and 25 &lt; 25 is false.
    /// </summary>
    public static bool circleWithinCircle( float c1x, float c1y, float c1r, float c2x, float c2y, float c2r)
    {
        float x = c1x - c2x;
        float y = c1y - c2y;
        float r = c1r + c2r;
        return (x*x + y*y) < r*r;
    }

    public static float dotprod( float ax, float ay, float bx, float by)
    {
        return (ax * bx) + (ay * by);
    }

    /**
       Find the difference between two vectors in Radians on the XZ plane
    */ 
    public static float getXZVec3DiffRadians( Vector3 source, Vector3 target)
	{
		// Result is in [-π, π], measured from +x toward +z.
		return Mathf.Atan2(target.z - source.z,target.x - source.x);
	}

    /**
       Find the difference between two vectors in Radians on the XY plane
    */ 
    public static float getXYVec3DiffRadians( Vector3 source, Vector3 target)
	{
		return Mathf.Atan2(target.y - source.y,target.x - source.x);
	}

	/// <summary>
	/// Returns the radians between any given two points.
	/// </summary>
	/// <param name="inSourceX">In source x.</param>
	/// <param name="inSourceY">In source y.</param>
	/// <param name="inTargetX">In target x.</param>
	/// <param name="inTargetY">In target y.</param>
	public static float getRadians( float inSourceX, float inSourceY,float inTargetX, float inTargetY )
	{
		return Mathf.Atan2(inTargetY - inSourceY,inTargetX - inSourceX);
	}
    
	/// <summary>
	/// Provides a vector by using input mathematical radians and a velocity.
	/// </summary>
	/// <returns>The vector.</returns>
	/// <param name="inRadians">In radians.</param>
	/// <param name="inVelocity">In velocity.</param>
	public static Vector2 radiansToVector( float inRadians, float inVelocity )
	{
        float _vx = inVelocity * Mathf.Cos(inRadians);
        float _vy = inVelocity * Mathf.Sin(inRadians);

        return new Vector2(_vx,_vy);
	}

    /// <summary>
    /// Provides a vector by using input mathematical radians and a length, useful for XZ plane operations.
    /// </summary>
    /// <returns>The vector.</returns>
    /// <param name="inRadians">In radians.</param>
    /// <param name="inLength">In length.</param>
    public static Vector3 radiansToXZVector3( float inRadians, float inLength )
    {
        return new Vector3( inLength * Mathf.Cos(inRadians), 0,  inLength * Mathf.Sin(inRadians));
    }
    /// <summary>
    /// taken from http://answers.unity3d.com/questions/552518/shortest-way-to-rotate.html
    /// </summary>
    public static float getShortestAngleDiff(float a1, float a2)
    {
        // Wraps a1 - a2 into [-π, π]. For a1 = 0.1 and a2 = 6.2 the raw difference is -6.1, which
        // wraps to about 0.18.
        return Mathf.Atan2( Mathf.Sin(a1 - a2), Mathf.Cos(a1 - a2));
    }

	/// <summary>
	/// Calculates the bezier point on any given time t, where t is between zero (exclusive) and one (exclusive), giving us a point on a bezier curve.
	/// </summary>
	/// <returns>The bezier point.</returns>
	/// <param name="t">T.</param>
	/// <param name="p0">P0.</param>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	public static Vector3 CalculateBezierPoint (  
		float t,
		Vector3 p0, Vector3 p1, Vector3 p2,  Vector3 p3)
	{
		// Cubic Bernstein form. t = 0 gives p0 and t = 1 gives p3.
		float u = 1-t;
		float tt = t*t;
		float uu = u*u;
		float uuu = uu * u;
		float ttt = tt * t;
		Vector3 p = uuu * p0;
		p += 3 * uu * t * p1;
		p += 3 * u * tt * p2;
		p += ttt * p3;
		return p;
	}


	/// <summary>
	/// Returns the distance between any given two points.
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="inSourceX">In source x.</param>
	/// <param name="inSourceY">In source y.</param>
	/// <param name="inTargetX">In target x.</param>
	/// <param name="inTargetY">In target y.</param>
	public static float getDistance( float inSourceX, float inSourceY, float inTargetX, float inTargetY )
	{
		return Mathf.Sqrt( Mathf.Abs(inSourceX - inTargetX) * Mathf.Abs(inSourceX - inTargetX) + Mathf.Abs(inSourceY - inTargetY) * Mathf.Abs(inSourceY - inTargetY) );
	}

	/// <summary>
	/// Squared distance, for comparing distances without a square root: (0,0) to (3,4) gives 25.
	/// </summary>
	public static float getDistance_nosquare( float inSourceX, float inSourceY, float inTargetX, float inTargetY )
	{
		return  Mathf.Abs(inSourceX - inTargetX) * Mathf.Abs(inSourceX - inTargetX) + Mathf.Abs(inSourceY - inTargetY) * Mathf.Abs(inSourceY - inTargetY) ;
	}

	/// <summary>
	/// Converts input degrees to the equivalent in radians.
	/// </summary>
	/// <returns>The degrees to radians.</returns>
	/// <param name="inDegrees">In degrees.</param>
	public static float degreesToRadians( float inDegrees )
	{
		return inDegrees * (Mathf.PI / 180.0f);
	}

	/// <summary>
	/// Converts the input radians to degrees.
	/// </summary>
	/// <returns>The to degrees.</returns>
	/// <param name="inRadians">In radians.</param>
	public static float radiansToDegrees( float inRadians )
	{
		return inRadians * (180.0f / Mathf.PI);
	}
    
	/// <summary>
	/// Returns the magnitude of any given vector.
	/// </summary>
	/// <returns>The magnitude.</returns>
	/// <param name="inX">In x.</param>
	/// <param name="inY">In y.</param>
	public static float getMagnitude(int inX, int inY)
	{
		// The squares are summed as int before the conversion, so a component beyond about 46340
		// overflows.
		return  Mathf.Sqrt( (float)(Mathf.Abs(inX) * Mathf.Abs(inX) + Mathf.Abs(inY) * Mathf.Abs(inY)) );
	}

    public static float vectorRadians(float x, float y) {
        return Mathf.Atan2(y,x);
    }
}
