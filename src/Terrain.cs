/*
 * Terrain is the ground layer. Every tile made through the constructor or Create is appended to
 * the static List, and At finds tiles by linear search over it. SetType sets the symbol, the color
 * and whether the tile blocks.
 */
using System;
using System.Collections.Generic;

namespace ZDay
{
    public class Terrain : Entity
    {
        public static List<Terrain> List = new List<Terrain>();

        public TerrainType Type;
        public bool Solid = false;

        public Terrain (int x, int y, TerrainType Type) : base (x, y)
        {
            this.x = x;
            this.y = y;

            SetType (Type);

            List.Add (this);
        }

        public void SetType (TerrainType Type)
        {
            this.Type = Type;

            switch (Type)
            {
                case TerrainType.Floor:
                    Symbol = '.';
                    ForegroundColor = libtcodWrapper.Color.FromRGB (64, 64, 64);
                    Solid = false;
                    break;
                // Walls set no color, so they keep the current ForegroundColor.
                case TerrainType.Wall:
                    Symbol = '#';
                    Solid = true;
                    break;
            }
        }

        public static void Create (int x, int y, TerrainType Type)
        {
            // Unlike Debris.Create, this does not check for an existing tile, so one position can
            // hold several terrain entries and At returns the earliest.
            new Terrain (x, y, Type);
        }

        public static Terrain At (int x, int y)
        {
            foreach (Terrain t in List)
            {
                if (t.x == x && t.y == y)
                {
                    return t;
                }
            }
            return null;
        }

        public static Terrain At (int x, int y, TerrainType Type)
        {
            foreach (Terrain t in List)
            {
                if (t.x == x && t.y == y && t.Type == Type)
                {
                    return t;
                }
            }
            return null;
        }
    }
}
