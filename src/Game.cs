/*
 * Holds the game's shared static state (the player, a random generator and the end flag) and its
 * top-level sequence. Main configures the libtcod root console and hands control to
 * State.Initialize, which runs the title screen, then Initialize to create the player and the
 * world, then the play loop. Step advances every non-player creature and then every item once per
 * turn, and afterwards removes dead ones. Over sets the flag the play loop checks after each turn.
 */
using System;
using System.Collections.Generic;
using libtcodWrapper;

namespace ZDay
{
    internal partial class Game
    {
        [STAThread]
        protected static void Initialize()
        {
            // The prompt is not cancelable, and the name must be 1 to 12 characters long before
            // Accept ends it.
            string PlayerName = State.InputText.Run(0, 0, "Enter your character's name", false, 1, 12);
            Player = new Creature(6, 6, CreatureType.Player);
            Player.Name = PlayerName;

            // The world is generated before zombies are spawned into it.
            World.Generate();
            Director.SpawnZombies();

            Console.WriteLine("Welcome to Z-Day, " + Player.Name + "!");
        }

        public static void Main()
        {
            CustomFontRequestFontTypes FontType = CustomFontRequestFontTypes.LayoutAsciiInColumn | CustomFontRequestFontTypes.Grayscale;
            CustomFontRequest Font = new CustomFontRequest(@"terminal.png",
            FontType,
            16, 16
            );
            // These console settings are all assigned before State.Initialize opens any screen.
            RootConsole.Width = 80;
            RootConsole.Height = 50;
            RootConsole.WindowTitle = "Z-Day";
            RootConsole.Fullscreen = false;
            RootConsole.Font = Font;
            TCODSystem.FPS = 30;
            Mouse.ShowCursor(false);

            State.Initialize();
        }

        protected static void Step()
        {
            // The player is skipped because Default.Process steps it before reading input.
            foreach (Creature creature in Creature.List)
            {
                if (creature != Player)
                {
                    creature.Step();
                }
            }
            foreach (Item item in Item.List)
            {
                item.Step();
            }
            // Dead creatures and items are removed only after both loops have finished.
            Creature.CleanupDead();
            Item.CleanupDead();
        }

        private static void Cleanup()
        {
            
        }

        internal static void Over()
        {
            End = true;
        }

        public static Creature Player = null;
        public static TCODRandom Randomizer = new TCODRandom();
        protected static bool End = false;
    }
}
