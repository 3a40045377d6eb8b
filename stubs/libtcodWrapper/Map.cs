// Stand-in for the libtcod .NET wrapper: random numbers, field of view, path finding and noise,
// handed on to Debian's libtcod1 (libtcod.so.1).
using System;

namespace libtcodWrapper
{
    public class TCODRandom
    {
        private IntPtr Handle = Native.TCOD_random_new(0);

        /// <summary>
        /// Both ends are included.
        /// </summary>
        public int GetRandomInt(int min, int max)
        {
            return Native.TCOD_random_get_int(Handle, min, max);
        }

        public float GetRandomFloat(float min, float max)
        {
            return Native.TCOD_random_get_float(Handle, min, max);
        }
    }

    public enum FovAlgorithm
    {
        Shadow = 2
    }

    public class TCODFov : IDisposable
    {
        internal IntPtr Handle;

        public TCODFov(int width, int height)
        {
            Handle = Native.TCOD_map_new(width, height);
        }

        public void ClearMap()
        {
            Native.TCOD_map_clear(Handle, false, false);
        }

        public void SetCell(int x, int y, bool transparent, bool walkable)
        {
            Native.TCOD_map_set_properties(Handle, x, y, transparent, walkable);
        }

        public void GetCell(int x, int y, out bool transparent, out bool walkable)
        {
            transparent = Native.TCOD_map_is_transparent(Handle, x, y);
            walkable = Native.TCOD_map_is_walkable(Handle, x, y);
        }

        /// <summary>
        /// A radius of 0 means no limit.
        /// </summary>
        public void CalculateFOV(int x, int y, int radius, bool lightWalls, FovAlgorithm algorithm)
        {
            Native.TCOD_map_compute_fov(Handle, x, y, radius, lightWalls, algorithm);
        }

        public bool CheckTileFOV(int x, int y)
        {
            return Native.TCOD_map_is_in_fov(Handle, x, y);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Native.TCOD_map_delete(Handle);
            }
            Handle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// The cost of stepping onto (xTo, yTo) from (xFrom, yFrom); 0 means blocked.
    /// </summary>
    public delegate float TCODPathCallback(int xTo, int yTo, int xFrom, int yFrom);

    public class TCODPathFinding : IDisposable
    {
        private IntPtr Handle;
        // Kept alive as long as the path, since libtcod calls it from ComputePath.
        private NativePathFunction Function;

        public TCODPathFinding(TCODFov map, double diagonalCost)
        {
            Handle = Native.TCOD_path_new_using_map(map.Handle, (float)diagonalCost);
        }

        public TCODPathFinding(int width, int height, double diagonalCost, TCODPathCallback callback)
        {
            Function = (xFrom, yFrom, xTo, yTo, userData) => callback(xTo, yTo, xFrom, yFrom);
            Handle = Native.TCOD_path_new_using_function(width, height, Function, IntPtr.Zero, (float)diagonalCost);
        }

        public bool ComputePath(int fromX, int fromY, int toX, int toY)
        {
            return Native.TCOD_path_compute(Handle, fromX, fromY, toX, toY);
        }

        public int GetPathSize()
        {
            return Native.TCOD_path_size(Handle);
        }

        /// <summary>
        /// Index 0 is the first step after the origin.
        /// </summary>
        public void GetPointOnPath(int index, out int x, out int y)
        {
            Native.TCOD_path_get(Handle, index, out x, out y);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Native.TCOD_path_delete(Handle);
            }
            Handle = IntPtr.Zero;
        }
    }

    public class TCODNoise
    {
        private IntPtr Handle;

        public TCODNoise(int dimensions)
        {
            Handle = Native.TCOD_noise_new(dimensions, 0.5f, 2.0f, IntPtr.Zero);
        }

        public float GetWaveletTurbulence(float[] point, float octaves)
        {
            return Native.TCOD_noise_get_turbulence_ex(Handle, point, octaves, Native.NoiseWavelet);
        }
    }
}
