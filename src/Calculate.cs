/*
 * Holds integer grid points and computes the straight-line Euclidean distance between two of them.
 */
using System;

namespace ZDay
{
	public struct Point
	{
		public int x;
		public int y;
		
		public Point(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
	
	public class Calculate
	{
		public static double Distance(Point a, Point b) { return Math.Sqrt(Math.Pow(b.x - a.x, 2) + Math.Pow(b.y - a.y, 2)); }
	}
}
