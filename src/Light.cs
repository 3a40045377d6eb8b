/*
 * Represents a light source that computes which cells it reaches with a libtcod field-of-view map.
 * Every live light registers in a static list, and disposal or finalization removes it. UpdateFOV
 * rebuilds the map from the global terrain and item lists and runs a shadow-casting calculation
 * from the light's position and radius, so it must be rerun whenever the light or the world
 * changes.
 */
using System;
using System.Collections.Generic;

namespace ZDay
{
    public class Light : IDisposable
    {
        public static List<Light> List = new List<Light>();

        public int x, y;
        public int Radius;

        protected libtcodWrapper.TCODFov Map;

        public Light(int x, int y, int Radius)
        {
            this.x = x;
            this.y = y;
            this.Radius = Radius;
            // Computes the view before the light joins the list.
            UpdateFOV();

            List.Add(this);
        }

        public Point ToPoint()
        {
            return new Point(x, y);
        }

        ~Light()
        {
            List.Remove(this);
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool Disposed = false;

        /// <summary>
        /// Disposed guards against releasing the map twice; messages differ between explicit
        /// disposal and finalization.
        /// </summary>
        protected void Dispose(bool Disposing)
        {
            if (!Disposed)
            {
                if (Disposing) Console.WriteDebugLine("Disposing of managed light");
                else Console.WriteDebugLine("Disposing of unmanaged light");
                if (Map != null) Map.Dispose();
                Map = null;
                List.Remove(this);
            }
            Disposed = true;
        }

        public bool CheckTileFOV(int x, int y)
        {
            // Valid only after UpdateFOV has created the map and before disposal sets it to null.
            return Map.CheckTileFOV(x, y);
        }

        public void UpdateFOV()
        {
            if (Map == null)
                Map = new libtcodWrapper.TCODFov(World.Width, World.Height);

            Map.ClearMap();

            foreach (Terrain T in Terrain.List)
                if (T.Type == TerrainType.Floor)
                    Map.SetCell(T.x, T.y, true, true);

            // Item cells are set after floors, so an item's own flags override the floor settings
            // on its tile.
            foreach (Item I in Item.List)
                Map.SetCell(I.x, I.y, I.Transparent, I.Solid);

            Map.CalculateFOV(x, y, Radius, true, libtcodWrapper.FovAlgorithm.Shadow);
        }
    }
}
