/*
 * Builds and draws the single map and answers per-tile questions about movement, walls, lighting
 * and what lies on the ground. Generate turns a hard-coded character grid into Terrain tiles,
 * resizes Width and Height to that grid, shapes wall glyphs with FixWalls and places a few
 * starting items and a zombie. Draw renders the shared static lists of Terrain, Debris, Item and
 * Creature in that order. PlaceFree, ImpassableAt, Inspect and Lit combine lookups on those same
 * lists, and Measure turns a tile count into feet or metres depending on Config.
 */
using System;
using System.Collections.Generic;
using libtcodWrapper;

namespace ZDay
{
	public class World
	{
		/// <summary>
		/// Default dimensions; Generate overwrites Width and Height with the map's column and row
		/// counts.
		/// </summary>
		public static int Width = 80;
		public static int Height = 45;
		public static int Visibility = 16;
		
		/// <summary>
		/// Passes run terrain, debris, items, creatures, so on a shared tile each later layer is
		/// drawn after the earlier ones; items that have an Owner are being carried and are not
		/// drawn on the map.
		/// </summary>
		public static void Draw(RootConsole rc)
		{
			rc.BackgroundColor = ColorPresets.Black;
			
			foreach (Terrain t in Terrain.List)
				t.Draw();
			foreach (Debris d in Debris.List)
				d.Draw();
			foreach (Item i in Item.List)
				if (i.Owner == null)
					i.Draw();
			foreach (Creature c in Creature.List)
				c.Draw();
		}
		
		public static void Generate()
		{
			// Each string is one row and each character one column; a space makes floor, '#' makes
			// wall, and '*' or any other character creates no terrain tile at all.
			string[] sMap = new string[]
			{
				"################################################################################**********",
				"#                                                                              #**********",
				"#                                                                              #**********",
				"#  #######        #######                                                      #**********",
				"#  #     #        #     #                                                      #**********",
				"#  #     #        #     #                                                      #**********",
				"#  #                    #                                                      #**********",
				"#  #     #        #     #                                                      #**********",
				"#  #     #        #     #                                                      #**********",
				"#  #######        #######                                                      #**********",
				"#                                                        #                     #**********",
				"#                                                        #                     #**********",
				"#                                                        #                     #**********",
				"#                                                        #                     #**********",
				"#  ### ## ## ## ## ## ###                                #                     #**********",
				"#  #                    #                                #                     #**********",
				"#  #                    #                                #                     #**********",
				"#     #  #  #  #  #  #                                   #                     ###########",
				"#  #                    #                                #                     #         #",
				"#  #                    #                       ##########                     #         #",
				"#     #  #  #  #  #  #                                                         #         #",
				"#  #                    #                                                      #         #",
				"#  #                    #                                                      #         #",
				"#  ### ## ## ## ## ## ###                                                                #",
				"#                                                                              #         #",
				"#                                                                              #         #",
				"#                                                                              #         #",
				"#                                                                              #         #",
				"#                                                                              #         #",
				"#                                                                              ###########",
				"#                                                                              #**********",
				"#                                                   ######                     #**********",
				"#                                                   #    #                     #**********",
				"#                                                   #    #                     #**********",
				"#                                                   #    #                     #**********",
				"#       #########                                   #    #                     #**********",
				"#               #                                   ######                     #**********",
				"#               #                                                              #**********",
				"#               #                                                              #**********",
				"#               #                                                              #**********",
				"#               #                                                              #**********",
				"#                                                                              #**********",
				"#                                                                              #**********",
				"#                                                                              #**********",
				"################################################################################**********"
			};
			
			// Every row must be at least as long as the first, since the loop indexes each row up
			// to the first row's length.
			Width = sMap[0].Length;
			Height = sMap.Length;
			
			for (int y = 0; y < Height; y++)
				for (int x = 0; x < Width; x++)
					switch (sMap[y][x])
					{
						case ' ':
							Terrain.Create(x, y, TerrainType.Floor);
							break;
						
						case '#':
							Terrain.Create(x, y, TerrainType.Wall);
							break;
					}
			
			// Must run after the whole grid has been created, because each wall's glyph depends on
			// which of its four neighbours are walls.
			FixWalls();
			// The tile at (7,6) ends up holding a stack of three items: two corpses and a shiny
			// object.
			new Item(9, 6, ItemType.Crate);
			new Creature(11, 6, CreatureType.Zombie);
			new Item(7, 6, ItemType.Corpse);
			new Item(7, 6, ItemType.ShinyObject);
			new Item(7, 6, ItemType.Corpse);
			new Item(50, 12, ItemType.BurningBarrel);
		}
		
		public static void FixWalls()
		{
			foreach (Terrain t in Terrain.List)
			{
				if (t.Type == TerrainType.Wall)
				{
					// The fifteen tests below are mutually exclusive and cover every combination
					// of wall neighbours except none; for example the wall at (3,4) has walls
					// above and below but floor left and right, so only the vertical test matches
					// and it gets code 179.
					if (ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(197); // +
					if (ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(196); // -
					if (!ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(179); // |
					if (!ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(218); // /---
					if (ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(191); // ---\
					if (!ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(192); // |___
					if (ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(217); // ---| 
					if (ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(180); // -|
					if (!ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(195); // |-
					if (ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(193); // ---
					if (ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(194); // -|-
					if (!ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(179); // |
					if (!ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(179); // |
					if (ImpassableAt(t.x-1, t.y) && !ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(196); // ---
					if (!ImpassableAt(t.x-1, t.y) && ImpassableAt(t.x+1, t.y) && !ImpassableAt(t.x, t.y-1) && !ImpassableAt(t.x, t.y+1))
						t.Symbol = Convert.ToChar(196); // ---
					// A wall with no wall neighbour matches none of the tests above, so it reaches
					// this step with its symbol unchanged and becomes code 219 if that symbol is
					// still '#'.
					if (t.Symbol == '#')
						t.Symbol = Convert.ToChar(219);
				}
			}
		}
		
		public static bool PlaceFree(int x, int y)
		{
			// A tile is free only if all three hold: any creature there is Disabled, terrain
			// exists and is not Solid, and the item Item.At returns is unowned and either not
			// Solid or Disabled. Only that one item is checked, even when several share the tile.
			if ((Creature.At(x, y) == null || (Creature.At(x, y) != null && Creature.At(x, y).Disabled)) && (Terrain.At(x, y) != null && !Terrain.At(x, y).Solid) && (Item.At(x, y) == null || (Item.At(x, y) != null && Item.At(x, y).Owner == null && (!Item.At(x, y).Solid || Item.At(x, y).Disabled))))
				return true;
			return false;
		}
		
		public static bool ImpassableAt(int x, int y)
		{
			// Only wall terrain counts; if no wall tile is found here the result is false, so
			// FixWalls treats a spot with no wall the same as open floor.
			if (Terrain.At(x, y, TerrainType.Wall) != null)
				return true;
			return false;
		}
		
		public static void Inspect(int x, int y)
		{
			string items = "";
			// Items are queued in Item.List order, and carried items (those with an Owner) are
			// left out.
			Queue<Item> queue = new Queue<Item>();
			foreach (Item i in Item.List)
				if (i.x == x && i.y == y && i.Owner == null)
					queue.Enqueue(i);
			
			while (queue.Count > 0)
			{
				// Each entry is pronoun plus name; entries are separated by ", " and the last one
				// is followed by a space, so three items give "a, b, c " with a trailing space.
				items += queue.Peek().Pronoun() + " " + queue.Peek().ToString() + (queue.Count == 1 ? " " : ", ");
				queue.Dequeue();
			}
			
			// An empty tile produces no output; the text goes to System.Console, not the libtcod
			// root console.
			if (items != "")
				Console.WriteLine("You see here: " + items);
		}
		
		public static string Measure(int tiles)
		{
			// A distance counted in tiles includes the starting tile, so one is subtracted and the
			// result is clamped at zero; Measure(0) and Measure(1) both give "0ft" in imperial.
			tiles = Math.Max(0, tiles-1);
			
			double d;
			string s;
			if (Config.ImperialMeasurements)
			{
				// Each tile is five feet, so Measure(3) gives 2 tiles, which is 10ft.
				d = tiles * 5;
				s = "ft";
			}
			else
			{
				// Metric converts those feet at 0.3048 m per foot: Measure(3) gives 10 * 0.3048 =
				// 3.048, which rounds to "3.05m".
				d = tiles * 5 * 0.3048;
				s = "m";
			}
			
			return Convert.ToString(Math.Round(d, 2)) + s;
		}
		
		public static bool Lit(int x, int y)
		{
			// A tile is lit as soon as any one light's field of view covers it; with no lights in
			// Light.List the result is false.
			foreach (Light l in Light.List)
				if (l.CheckTileFOV(x, y) == true)
					return true;
			return false;
		}
	}
}
