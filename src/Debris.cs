/*
 * Debris puts a colored mark on a tile, showing the symbol of the terrain under it, with at most
 * one piece per tile when made through Create. Each instance adds itself to the static List when
 * it is built. Create checks that list first, so a tile that already has debris is left alone.
 * Dispose, whether called directly or through the finalizer, runs Cleanup once and removes the
 * instance from List.
 */
using System;
using System.Collections.Generic;

namespace ZDay
{
    public class Debris : Entity, IDisposable
    {
        public static List<Debris> List = new List<Debris>();
        public static Queue<Debris> DeadList = new Queue<Debris>();

        public DebrisType Type;

        public Debris (int x, int y, DebrisType Type) : base (x, y)
        {
            this.x = x;
            this.y = y;
            // SetType reads x and y to find the terrain underneath, so they are assigned before it
            // runs.
            SetType (Type);

            List.Add (this);
        }

        ~Debris ()
        {
            System.Console.WriteLine ("Destructing debris");
            List.Remove (this);
            Dispose (false);
        }

        private void SetType (DebrisType Type)
        {
            this.Type = Type;

            switch (Type)
            {
                case DebrisType.Blood:
                    ForegroundColor = libtcodWrapper.ColorPresets.DarkRed;
                    break;
            }

            // Set the Symbol to the terrain beneath
            Symbol = '#';
            
            foreach (Terrain t in Terrain.List)
            {
                if (t.x == x && t.y == y)
                {
                    Symbol = t.Symbol;
                }
            }
        }

        public static void Create (int x, int y, DebrisType Type)
        {
            // A second request for the same tile is dropped even when its type differs from the
            // debris already there.
            foreach (Debris d in List)
            {
                if (d.x == x && d.y == y)
                {
                    return;
                }
            }
            new Debris (x, y, Type);
        }

        private bool Disposed;

        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }

        protected void Dispose (bool Disposing)
        {
            if (!Disposed)
            {
                if (Disposing)
                {
                    // Disposing of managed resources
                    Console.WriteDebugLine ("Disposing of managed debris");
                }
                else
                {
                    // Disposing of unmanaged resources
                    Console.WriteDebugLine ("Disposing of unmanaged debris");
                }

                Cleanup ();

                // Done
                List.Remove (this);
            }
            Disposed = true;
        }
    }
}
