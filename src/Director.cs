/*
 * Populates the world with zombies and survivors at random free, passable tiles the player cannot
 * currently see. Each spawn routine refreshes the player's field of view first, then makes one
 * placement attempt per missing creature up to a cap. Counts come from scanning the shared
 * creature list, and the Enabled flag turns every spawn routine into a no-op.
 */
using System;
using System.Collections.Generic;

namespace ZDay
{
    public class Director
    {
        public static bool Enabled = true;

        public static int IdealZombieCount()
        {
            return 50;
        }

        public static void SpawnZombie(int x, int y)
        {
            new Creature(x, y, CreatureType.Zombie);
        }

        public static void SpawnSurvivor(int x, int y)
        {
            new Creature(x, y, CreatureType.Survivor);
        }

        public static void SpawnZombies()
        {
            if (!Enabled) return;
            // Requests a random share of the ideal count, capped at the ideal; Convert.ToInt16
            // rounds to nearest even, so a draw of 0.37 gives 18.5 and requests 18 zombies.
            SpawnZombies(Convert.ToInt16(IdealZombieCount() * Game.Randomizer.GetRandomFloat(0, 1)), IdealZombieCount());
        }

        public static void SpawnZombies(int Number)
        {
            if (!Enabled) return;
            // The cap here is twice the ideal count, so an explicit request may fill up to 100
            // zombies.
            SpawnZombies(Number, IdealZombieCount() * 2);
        }

        public static void SpawnZombies(int Number, int Maximum)
        {
            if (!Enabled) return;
            // Refreshes the player's view first so the visibility test below reflects the player's
            // current position.
            Game.Player.UpdateFOV();
            // Bound is the lower of current count plus Number and Maximum; with 40 zombies, Number
            // 20 and Maximum 50 there are 10 attempts, and none once the count reaches Maximum.
            for (int i = HeadCount(), Bound = Math.Min(HeadCount() + Number, Maximum); i < Bound; i++)
            {
                int x = Game.Randomizer.GetRandomInt(1, World.Width - 1);
                int y = Game.Randomizer.GetRandomInt(1, World.Height - 1);
                // A rejected tile is not retried, so fewer creatures than requested may appear.
                if (!Game.Player.CheckTileFOV(x, y) && World.PlaceFree(x, y) && !World.ImpassableAt(x, y))
                    SpawnZombie(x, y);
            }
        }

        public static void SpawnSurvivors(int Number, int Maximum)
        {
            if (!Enabled) return;
            Game.Player.UpdateFOV();
            for (int i = HeadCount(CreatureType.Survivor), Bound = Math.Min(HeadCount(CreatureType.Survivor) + Number, Maximum); i < Bound; i++)
            {
                int x = Game.Randomizer.GetRandomInt(1, World.Width - 1);
                int y = Game.Randomizer.GetRandomInt(1, World.Height - 1);
                if (!Game.Player.CheckTileFOV(x, y) && World.PlaceFree(x, y) && !World.ImpassableAt(x, y))
                    SpawnSurvivor(x, y);
            }
        }

        public static int HeadCount()
        {
            return HeadCount(CreatureType.Zombie);
        }

        /// <summary>
        /// Counts creatures of the given type, not only zombies.
        /// </summary>
        public static int HeadCount(CreatureType Type)
        {
            int Count = 0;
            foreach (Creature C in Creature.List)
                if (C.Type == Type) Count++;
            return Count;
        }
    }
}
