/*
 * Checks the game's core rules against the shared static state in Game, Creature, Item, Debris and
 * Director: ability modifiers, rolls, attitudes, names, menu and direction input, wall joining,
 * debris, removal of the dead, stamina, field of view and spawning. Most tests first rebuild that
 * state with the Setup helpers Reset, OpenWorld or NewGame; OpenWorld's last two arguments put the
 * player on that tile. Input tests queue keys with Keys.Press before calling the selector that
 * reads them. The Collection attribute keeps this class from running in parallel with other
 * classes in xUnit's "Game" collection.
 */
using System;
using System.Linq;
using Xunit;
using static ZDay.Tests.Setup;

namespace ZDay.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    [Collection("Game")]
    public class RuleTests
    {
        [Fact]
        public void AbilityModifier_HalvesTowardZeroAndAddsTheBonusWhenAsked()
        {
            // 9 gives 0 rather than -1, so a negative half is truncated toward zero, not floored.
            Assert.Equal(1, new Creature.Ability(13).Modifier());
            Assert.Equal(-1, new Creature.Ability(8).Modifier());
            Assert.Equal(0, new Creature.Ability(9).Modifier());
            Creature.Ability ability = new Creature.Ability(14) { Bonus = 3 };
            // The plain call matches Modifier(true), so the bonus is included by default;
            // Modifier(false) gives the base 2.
            Assert.Equal(5, ability.Modifier());
            Assert.Equal(5, ability.Modifier(true));
            Assert.Equal(2, ability.Modifier(false));
        }

        [Fact]
        public void Rolls_NaturalTwentyIsCriticalAndOnlyNormalDamageHasAFloor()
        {
            OpenWorld(3, 3, 1, 1);
            // Strength -100 gives -55: every ordinary roll is clamped to 0.
            Game.Player.Str.Value = -100;
            // If each roll has a 1 in 20 chance, all 400 miss the critical with probability
            // 0.95^400, about 1e-9.
            int[] rolls = Enumerable.Range(0, 400).Select(i => Game.Player.AttackRoll()).ToArray();
            Assert.All(rolls, roll => Assert.InRange(roll, -1, 0));
            // -1 marks a critical and is the only value allowed outside the 0 clamp.
            Assert.Contains(-1, rolls);
            // Ordinary damage is floored at 1, critical damage is not: -53 is 2 plus the -55
            // modifier. Both checks are exact, so neither call may vary here.
            Assert.Equal(1, Game.Player.DamageRoll());
            Assert.Equal(2 - 55, Game.Player.DamageRoll(true));
        }

        [Fact]
        public void AttitudeTowards_FollowsAlignmentAndCourage()
        {
            OpenWorld(5, 5, 0, 0);
            Creature zombie = new Creature(1, 1, CreatureType.Zombie);
            Creature survivor = new Creature(2, 2, CreatureType.Survivor);
            // The player hates zombies and ignores survivors; survivors fear zombies; zombies hate
            // the living, are neutral among themselves and give None for null.
            Assert.Equal(Creature.Attitude.Hate, Game.Player.AttitudeTowards(zombie));
            Assert.Equal(Creature.Attitude.Neutral, Game.Player.AttitudeTowards(survivor));
            Assert.Equal(Creature.Attitude.Fear, survivor.AttitudeTowards(zombie));
            Assert.Equal(Creature.Attitude.Hate, zombie.AttitudeTowards(survivor));
            Assert.Equal(Creature.Attitude.Hate, zombie.AttitudeTowards(Game.Player));
            Assert.Equal(Creature.Attitude.Neutral, zombie.AttitudeTowards(zombie));
            Assert.Equal(Creature.Attitude.None, zombie.AttitudeTowards(null));
            // With Courageous among its flags, the same survivor hates zombies instead of fearing
            // them.
            survivor.Personality = PersonalityType.Courageous | PersonalityType.Greedy;
            Assert.Equal(Creature.Attitude.Hate, survivor.AttitudeTowards(zombie));
        }

        [Fact]
        public void EntityToString_PutsAdjectivesNewestFirst()
        {
            Entity entity = new Entity(0, 0) { Class = "zombie" };
            Assert.Equal("zombie", entity.ToString());
            // Push puts the newest on top, so "old" is read before "red"; with a third adjective a
            // comma follows the first.
            entity.Adjectives.Push("red");
            entity.Adjectives.Push("old");
            Assert.Equal("old red zombie", entity.ToString());
            entity.Adjectives.Push("big");
            Assert.Equal("big, old red zombie", entity.ToString());
        }

        [Fact]
        public void SelectFromList_WrapsPicksByLetterAndCancels()
        {
            Reset();
            string[] options = { "x", "y", "z" };
            // Only cancelable varies; each call reads the keys queued just before it.
            Func<bool, int> run = cancelable => Game.State.SelectFromList<string>.Run(0, 0, "?", options, true, cancelable, -1);
            // Letters pick by position, so "b" returns index 1.
            Keys.Press("b");
            Assert.Equal(1, run(true));
            // Up from the first entry wraps to the added CANCEL entry.
            Keys.Press(Keys.Up, Keys.Return);
            Assert.Equal(3, run(true));
            // Space, like Escape below, ends with the cancel index 3.
            Keys.Press(Keys.Space, Keys.Space);
            Assert.Equal(3, run(true));
            Keys.Press(Keys.Escape);
            Assert.Equal(3, run(true));
            // Without cancel there is no CANCEL entry, and Escape does nothing.
            Keys.Press(Keys.Escape, Keys.Down, Keys.Down, Keys.Down, Keys.Return);
            Assert.Equal(0, run(false));
        }

        [Fact]
        public void SelectDirection_GivesAnglesCounterClockwiseFromEast()
        {
            Reset();
            // Key i must give 45 * i degrees: Keys.Left at index 4 gives 180, Keys.Keypad3 at
            // index 7 gives 315.
            int[] keys = { Keys.Right, Keys.Keypad9, Keys.Up, Keys.Keypad7, Keys.Left, Keys.Keypad1, Keys.Down, Keys.Keypad3 };
            for (int i = 0; i < keys.Length; i++)
            {
                Keys.Press(keys[i]);
                Assert.Equal(45 * i, Game.State.SelectDirection.Run());
            }
            Keys.Press(Keys.Space);
            Assert.Equal(-1, Game.State.SelectDirection.Run());
        }

        [Fact]
        public void FixWalls_JoinsWallsByTheirNeighbours()
        {
            Reset();
            // The gap at x 5 keeps (4,0) a corner rather than a tee; (6,0) and (7,0) join only
            // sideways, (6,2) and (6,3) only vertically, and the lone wall at (6,6) gets the solid
            // block.
            string[] map = { "##### ##", "# # #   ", "##### # ", "# # # # ", "#####   ", "        ", "      # " };
            for (int y = 0; y < map.Length; y++)
            {
                for (int x = 0; x < map[y].Length; x++)
                {
                    if (map[y][x] == '#')
                    {
                        Terrain.Create(x, y, TerrainType.Wall);
                    }
                }
            }
            World.FixWalls();
            // Non-wall cells become spaces so rows line up with the expected strings.
            string[] glyphs = map.Select((row, y) => new string(row.Select((c, x) => c == '#' ? Terrain.At(x, y).Symbol : ' ').ToArray())).ToArray();
            Assert.Equal(new[] { "┌─┬─┐ ──", "│ │ │   ", "├─┼─┤ │ ", "│ │ │ │ ", "└─┴─┘   ", "        ", "      █ " }, glyphs.Select(ToUnicode));
        }

        /// <summary>
        /// Each char found in Codes becomes the Box char at the same index and others pass through,
        /// so the two strings must stay aligned.
        /// </summary>
        private static string ToUnicode(string cp437)
        {
            const string Codes = "\u00b3\u00b4\u00bf\u00c0\u00c1\u00c2\u00c3\u00c4\u00c5\u00d9\u00da\u00db";
            const string Box = "│┤┐└┴┬├─┼┘┌█";
            return new string(cp437.Select(c => Codes.IndexOf(c) < 0 ? c : Box[Codes.IndexOf(c)]).ToArray());
        }

        [Fact]
        public void Debris_KeepsOnePiecePerTileShowingTheTerrainBeneath()
        {
            OpenWorld(5, 5, 0, 0);
            Debris.Create(2, 2, DebrisType.Blood);
            // Two creations on one tile leave exactly one piece, showing the terrain's '.'.
            Debris.Create(2, 2, DebrisType.Blood);
            Assert.Equal('.', Debris.List.Single().Symbol);
            // (9,9) lies outside the 5 by 5 world; the piece is still listed and shows '#'.
            Debris.Create(9, 9, DebrisType.Blood);
            Assert.Equal('#', Debris.List.Last().Symbol);
        }

        [Fact]
        public void CleanupDead_DropsTheDeadsItemsAndRemovesThemOnce()
        {
            OpenWorld(5, 5, 0, 0);
            Creature zombie = new Creature(2, 2, CreatureType.Zombie);
            Item item = new Item(0, 0, ItemType.ShinyObject) { Owner = zombie };
            zombie.Kill();
            zombie.Remove();
            // The owned item lands on the zombie's tile without an owner, and the zombie waits in
            // DeadList until CleanupDead drops it from both lists.
            Assert.Equal((2, 2, null), (item.x, item.y, item.Owner));
            Assert.Single(Creature.DeadList);
            Creature.CleanupDead();
            Assert.DoesNotContain(zombie, Creature.List);
            Assert.Empty(Creature.DeadList);

            item.Kill();
            item.Remove();
            Item.CleanupDead();
            Assert.DoesNotContain(item, Item.List);
            Assert.Empty(Item.DeadList);

            // A creature listed twice is an error.
            Creature twice = new Creature(3, 3, CreatureType.Zombie);
            // The comment's duplicate rests on the constructor having listed the creature;
            // Assert.Throws<Exception> passes only for exactly Exception.
            Creature.List.Add(twice);
            twice.Remove();
            Assert.Throws<Exception>(() => Creature.CleanupDead());
        }

        [Fact]
        public void Stamina_RelaxScalesWithHealthAndLowStaminaStopsAllButZombies()
        {
            OpenWorld(5, 5, 2, 2);
            Creature player = Game.Player;
            player.HP = 6;
            player.Stamina = 100;
            // The gain grows with HP: 3 at HP 6, 1 at HP 0; from 298 at HP 10 it ends at exactly
            // 300.
            player.Relax();
            Assert.Equal(103, player.Stamina);
            player.HP = 0;
            player.Relax();
            Assert.Equal(104, player.Stamina);
            player.HP = 10;
            player.Stamina = 298;
            player.Relax();
            Assert.Equal(300, player.Stamina);

            // At 14 the move fails, the player stays at (2,2) and ActionTimer reads 1; 15
            // suffices, and a zombie moves even at 0.
            player.Stamina = 14;
            Assert.False(player.MoveTo(3, 2));
            Assert.Equal((2, 2, 1), (player.x, player.y, player.ActionTimer));
            player.Stamina = 15;
            Assert.True(player.MoveTo(3, 2));
            Creature zombie = new Creature(0, 0, CreatureType.Zombie) { Stamina = 0 };
            Assert.True(zombie.MoveTo(1, 1));
        }

        [Fact]
        public void CheckTileFOV_SeesLitTilesBeyondSightUnlessNearsighted()
        {
            OpenWorld(40, 40, 2, 20);
            new Light(30, 20, 3);
            Game.Player.UpdateFOV();
            // The world's visibility is 16 tiles; the light reaches from 27 to 33.
            Assert.True(Game.Player.CheckTileFOV(18, 20));
            Assert.False(Game.Player.CheckTileFOV(19, 20));
            Assert.True(Game.Player.CheckTileFOV(28, 20));
            Game.Player.Nearsighted = true;
            Assert.False(Game.Player.CheckTileFOV(28, 20));
        }

        [Fact]
        public void Director_SpawnsTheNumberAskedForCappedAtTheMaximum()
        {
            NewGame();
            Director.Enabled = true;
            // Removing the creature at (11,6) lets HeadCount start at 0.
            Creature.List.Remove(Creature.At(11, 6));
            Director.SpawnZombies(0, 100);
            Assert.Equal(0, Director.HeadCount());
            Director.SpawnZombies(5, 100);
            Assert.InRange(Director.HeadCount(), 1, 5);
            Director.SpawnSurvivors(3, 10);
            Assert.InRange(Director.HeadCount(CreatureType.Survivor), 1, 3);
            // The bound 50 rather than prior count plus 80 shows the maximum caps the total, not
            // one call's spawns.
            Director.SpawnZombies(80, 50);
            Assert.InRange(Director.HeadCount(), 6, 50);
            Director.Enabled = false;
            // Disabled, the Director must leave the count within the same range.
            Director.SpawnZombies(5, 100);
            Assert.InRange(Director.HeadCount(), 6, 50);
        }
    }
}
