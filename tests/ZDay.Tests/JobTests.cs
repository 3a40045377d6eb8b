/*
 * Drives the game through its real screens and main loop, one test per player action, in the
 * window that the Game collection's fixture opens once for all of them. Each test first calls
 * Reset, NewGame or OpenWorld from Setup, because the world, the message log and the settings are
 * static and carry over from the test before. Keys are queued with Keys.Press before the screen or
 * turn that reads them. Results are read back from the static lists, from the newest log line
 * through LastLine, or from the characters drawn on the side panel through PanelRow.
 */
using System.Linq;
using libtcodWrapper;
using Xunit;
using static ZDay.Tests.Setup;

namespace ZDay.Tests
{
    /// <summary>
    /// One test for each thing a player does, through the screens and the main loop.
    /// </summary>
    [Collection("Game")]
    public class JobTests
    {
        /// <summary>
        /// Reads Game.Player on every use, so it follows the creature each test creates and is null
        /// right after Reset.
        /// </summary>
        private static Creature Player { get { return Game.Player; } }

        [Fact]
        public void TitleScreen_ReturnStartsANewGame_EscapeTwiceQuitsWithoutOne()
        {
            Reset();
            // Return chooses the title screen's selected entry, which the assertion expects to
            // come back as 0.
            Keys.Press(Keys.Return);
            Assert.Equal(0, Game.State.TitleScreen.Run());

            // Initialize goes through the title screen again, and Escape twice leaves it before a
            // player exists, as the fixture's own start does.
            Keys.Press(Keys.Escape, Keys.Escape);
            Game.State.Initialize();
            Assert.Null(Player);
        }

        [Fact]
        public void NamePrompt_EditsTheNameWithinTwelveCharacters()
        {
            Reset();
            // Return on an empty name and Escape on a prompt that can't be cancelled do nothing.
            Keys.Press(Keys.Return, Keys.Escape, "ab", Keys.Space, "c", Keys.Backspace, "defghijklmnop", Keys.Return);
            // After Backspace removes c, the text is "ab " with 3 characters, so only defghijkl
            // fits under the limit of 12 and mnop is dropped; the last Return accepts the name.
            Assert.Equal("ab defghijkl", Game.State.InputText.Run(0, 0, "Enter your character's name", false, 1, 12));
        }

        [Fact]
        public void NewGame_BuildsTheWorldAroundThePlayer()
        {
            Reset();
            // Return passes the title screen, and bob followed by Return answers the name prompt.
            Keys.Press(Keys.Return, "bob", Keys.Return, Keys.Escape, Keys.Return);
            Game.State.Initialize();

            Assert.Equal("bob", Player.Name);
            Assert.Equal((6, 6), (Player.x, Player.y));
            Assert.Equal((90, 45), (World.Width, World.Height));
            Assert.True(World.ImpassableAt(0, 0));
            Assert.Equal(TerrainType.Floor, Terrain.At(6, 6).Type);
            // The world is 90 wide, yet no terrain exists at (85, 0).
            Assert.Null(Terrain.At(85, 0));
            Assert.Equal(ItemType.Crate, Item.At(9, 6).Type);
            Assert.NotNull(Creature.At(11, 6, CreatureType.Zombie));
            Assert.Equal(new[] { "corpse", "shiny object", "corpse" }, Item.List.Where(i => i.x == 7 && i.y == 6).Select(i => i.Class));
            Assert.Equal(ItemType.BurningBarrel, Item.At(50, 12).Type);
            Assert.Equal((50, 12), (Light.List.Single().x, Light.List.Single().y));
            Assert.True(World.Lit(50, 15));
            Assert.InRange(Director.HeadCount(), 1, Director.IdealZombieCount());
            // Only the zombie at x 11 may be in view; every other zombie must start outside the
            // player's field of view.
            foreach (Creature zombie in Creature.List.Where(c => c.Type == CreatureType.Zombie && c.x != 11))
            {
                Assert.False(Player.CheckTileFOV(zombie.x, zombie.y));
            }
            Assert.Equal("Welcome to Z-Day, bob!", LastLine());
        }

        [Fact]
        public void Moving_StepsThePlayerAndAdvancesTheWorldAndTheClock()
        {
            NewGame();
            // The player is moved away from the start so that the step right lands on open floor;
            // Place also zeroes ActionTimer and redraws.
            Place(30, 30);
            Creature zombie = Creature.At(11, 6);
            // A timer of 5 that reads 4 afterwards shows the world was stepped exactly once.
            zombie.ActionTimer = 5;
            // Right takes the turn, then Escape and Return at the quit prompt stop Process.
            Keys.Press(Keys.Right, Keys.Escape, Keys.Return);
            new Game.State.Default().Process();

            Assert.Equal((31, 30), (Player.x, Player.y));
            // The step costs one point of stamina from 300.
            Assert.Equal(299, Player.Stamina);
            Assert.Equal(1, Time.Seconds);
            // One turn steps the world once.
            Assert.Equal(4, zombie.ActionTimer);
        }

        [Fact]
        public void Looking_SteppingOntoItemsListsThem()
        {
            NewGame();
            // One step right from (6, 6) lands on (7, 6), where the two corpses and the shiny
            // object lie.
            Turn(Keys.Right);
            Assert.Equal("You see here: a corpse, a shiny object, a corpse", LastLine().TrimEnd());
        }

        [Fact]
        public void Melee_KillsZombiesBreaksCratesAndPushesBarrels()
        {
            NewGame();
            // Strength 40 gives +15, so every swing hits and deals at least 16.
            Player.Str.Value = 40;
            // The player stands just east of the zombie at (11, 6), so Left attacks it.
            Place(12, 6);
            Turn(Keys.Left);
            Assert.Null(Creature.At(11, 6));
            Assert.Equal("zombified human corpse", Item.At(11, 6, ItemType.Corpse).ToString());
            Assert.Contains(Debris.List, d => d.x == 11 && d.y == 6);
            Assert.Equal(1, Player.Kills);
            Assert.InRange(Player.XP, 6, 8);

            // The crate stands at (9, 6), one tile east of the player.
            Place(8, 6);
            Turn(Keys.Right);
            Assert.Null(Item.At(9, 6));
            Assert.Equal("You destroy the crate!", LastLine());

            // The barrel is at (50, 12); pushing it moves it to 51, the player into its old tile,
            // and its light along with it.
            Place(49, 12);
            Item barrel = Item.At(50, 12);
            Turn(Keys.Right);
            Assert.Equal((51, 12), (barrel.x, barrel.y));
            Assert.Equal((50, 12), (Player.x, Player.y));
            Assert.Equal(51, barrel.AttachedLight.x);
            // A solid item beyond the barrel stops it.
            new Item(52, 12, ItemType.Crate);
            // The crate at (52, 12) blocks the second push, so the barrel stays at 51.
            Turn(Keys.Right);
            Assert.Equal((51, 12), (barrel.x, barrel.y));
        }

        [Fact]
        public void PickUp_TakesOneAtOnceOffersSeveralAndCancels()
        {
            NewGame();
            // The start tile (6, 6) holds no items.
            Turn(",");
            Assert.Equal("You see nothing here to pick up.", LastLine());

            // Three items lie at (7, 6), so pick up opens a list, and Escape closes it without
            // taking anything.
            Place(7, 6);
            Turn(",", Keys.Escape);
            Assert.Empty(Player.Inventory());
            // With the items in the order corpse, shiny object, corpse, b picks the second one.
            Turn(",", "b");
            Assert.Equal("You pick up the shiny object.", LastLine());
            Assert.Equal("shiny object", Player.Inventory().Single().Class);

            Item single = new Item(30, 30, ItemType.ShinyObject);
            Place(30, 30);
            // Escape would cancel a list, had one opened.
            Turn(",", Keys.Escape);
            Assert.Same(Player, single.Owner);
        }

        [Fact]
        public void InventoryDropAndThrow_UseWhatThePlayerCarries()
        {
            NewGame();
            foreach (string key in new[] { "i", "d", "t" })
            {
                // The buffer is cleared so that LastLine can only come from this key.
                ZDay.Console.Buffer.Clear();
                Turn(key);
                Assert.Equal("You aren't carrying anything!", LastLine());
            }

            Place(30, 30);
            Item item = new Item(30, 30, ItemType.ShinyObject);
            // Setting Owner makes the new item part of what the player carries.
            item.Owner = Player;
            Turn("i", "a");
            Assert.Equal("You do something with the shiny object", LastLine());
            // Escape at the direction prompt cancels the throw, and the item stays with the
            // player.
            Turn("t", "a", Keys.Escape);
            Assert.Equal("Never mind.", LastLine());
            Assert.Same(Player, item.Owner);
            // Thrown right from (30, 30), it lands on (31, 30) and no longer has an owner.
            Turn("t", "a", Keys.Right);
            Assert.Equal("You throw the shiny object.", LastLine());
            Assert.Equal((31, 30, null), (item.x, item.y, item.Owner));

            item.Owner = Player;
            Place(20, 25);
            // A dropped item lands on the player's tile.
            Turn("d", "a");
            Assert.Equal("You drop the shiny object.", LastLine());
            Assert.Equal((20, 25, null), (item.x, item.y, item.Owner));
        }

        [Fact]
        public void Fire_CyclesTargetsInSightNearestFirst()
        {
            NewGame();
            Place(30, 30);
            new Creature(32, 30, CreatureType.Zombie);
            new Creature(30, 34, CreatureType.Zombie).Adjectives.Push("slow");
            // These zombies are 2, 4 and about 8.5 tiles away, so the order of targets is plain,
            // slow, big.
            new Creature(36, 36, CreatureType.Zombie).Adjectives.Push("big");

            Turn("f", Keys.Return);
            Assert.Equal("You fire your lazors at the zombie.", LastLine());
            // Right moves from the nearest target to the next.
            Turn("f", Keys.Right, Keys.Return);
            Assert.Equal("You fire your lazors at the slow zombie.", LastLine());
            // Back from the first wraps to the last; the zombie at (11, 6) is out of sight.
            Turn("f", Keys.Left, Keys.Return);
            Assert.Equal("You fire your lazors at the big zombie.", LastLine());

            // Escape gives the turn back, so the next key, a wait, is read as well.
            ZDay.Console.Buffer.Clear();
            Turn("f", Keys.Escape, ".");
            Assert.Empty(ZDay.Console.Buffer);
            // A wait leaves ActionTimer at 1, as the wait test shows.
            Assert.Equal(1, Player.ActionTimer);
        }

        [Fact]
        public void Wait_PassesOneTurnAndRecoversStamina()
        {
            NewGame();
            Player.Stamina = 290;
            Turn(".");
            Assert.Equal(1, Player.ActionTimer);
            // Each wait here gives back 5 stamina: 290 becomes 295, then 300.
            Assert.Equal(295, Player.Stamina);
            Turn(Keys.KeypadPeriod);
            Assert.Equal(1, Player.ActionTimer);
            Assert.Equal(300, Player.Stamina);
        }

        [Fact]
        public void MessageLog_ScrollsAndStopsAtBothEnds()
        {
            NewGame();
            // With the welcome line, the log holds three lines, so the offset can reach 2.
            ZDay.Console.WriteLine("two");
            ZDay.Console.WriteLine("three");
            // PageUp three times stops at 2, and PageDown leaves 1; the wait is the key that ends
            // the turn's input.
            Turn(Keys.PageUp, Keys.PageUp, Keys.PageUp, Keys.PageDown, ".");
            Assert.Equal(1, ZDay.Console.Offset);
            Turn(Keys.PageDown, Keys.PageDown, ".");
            Assert.Equal(0, ZDay.Console.Offset);
        }

        [Fact]
        public void Quit_YesEndsTheGameNoGoesOn()
        {
            NewGame();
            // Down and Return decline the first prompt, and the loop finishes a turn, which moves
            // the clock to 1. Escape and Return at the second prompt stop Process without setting
            // End.
            Keys.Press(Keys.Escape, Keys.Down, Keys.Return, Keys.Escape, Keys.Return);
            new Game.State.Default().Process();
            Assert.Equal(1, Time.Seconds);
            Assert.False(GameAccess.Ended);
        }

        [Fact]
        public void Zombies_ChaseThroughTheDoorAndAttack()
        {
            NewGame();
            // Removing the crate at (9, 6) opens the doorway.
            Item.List.Remove(Item.At(9, 6));
            Player.MaxHP = Player.HP = 100;
            // With 100 HP and armor class -100, the zombie's hits land without killing the player.
            Player.ArmorClass = -100;
            Place(12, 7);
            Creature zombie = Creature.At(11, 6);
            // The zombie starts inside at (5, 5), on the far side of the wall from the player at
            // (12, 7).
            zombie.x = 5;
            zombie.y = 5;
            // Heading straight at the player would run into the wall at (9, 7).
            for (int i = 0; i < 200 && Player.HP == 100; i++)
            {
                GameAccess.StepWorld();
                // On every step the zombie stands on a passable tile.
                Assert.False(World.ImpassableAt(zombie.x, zombie.y));
            }
            Assert.StartsWith("The zombie hits you", LastLine());

            // A zombie in the way keeps the player out of reach, so the survivor is chased.
            OpenWorld(7, 1, 0, 0);
            // The zombie at x 1 fills the only tile next to the player in this one-row world.
            new Creature(1, 0, CreatureType.Zombie);
            Creature chaser = new Creature(3, 0, CreatureType.Zombie);
            new Creature(6, 0, CreatureType.Survivor);
            // BeforeStep chooses the target, and the survivor at x 6 is picked instead of the
            // player.
            chaser.BeforeStep();
            Assert.Equal((6, 0), (chaser.Target.x, chaser.Target.y));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Zombies_KillingThePlayerShowsGameOverUnlessGodMode(bool GodMode)
        {
            NewGame();
            Config.GodMode = GodMode;
            Player.HP = 1;
            Player.HealTimeout = Player.MaxHealTimeout;
            Player.ArmorClass = -100;
            // The zombie is moved next to the player, who will stand at (6, 6).
            Creature.At(11, 6).x = 7;
            Place(6, 6);
            // A wait lets the zombie strike; the game-over screen then runs until Escape.
            // In god mode the game goes on to the quit prompt instead.
            Keys.Press(".", Keys.Escape);
            if (GodMode)
            {
                Keys.Press(Keys.Return);
            }
            new Game.State.Default().Process();
            Assert.True(Player.HP < 1);
            Assert.Equal(!GodMode, GameAccess.Ended);
            // No key is left over: Escape, and Return in god mode, were all read.
            Assert.False(Keyboard.CheckForKeypress(KeyPressType.Pressed).Pressed);
        }

        [Fact]
        public void SidePanelAndClock_ShowThePlayersState()
        {
            NewGame();
            // 90061 seconds is 86400 plus 3661, one day plus 1:01:01, so the panel shows day 2 and
            // 01:01.01.
            Time.Seconds = 90061;
            Player.Stamina = 37;
            Player.MaxStamina = 40;
            Player.Kills = 1234;
            Draw();

            Assert.Equal("bob", PanelRow(10));
            // 37 of 40 is 92.5 percent, shown as 92.
            Assert.Equal("ST:92%", PanelRow(14));
            Assert.Equal("DAY 2", PanelRow(46));
            Assert.Equal("01:01.01", PanelRow(47));
            // The thousands separator comes from the invariant culture that Reset sets.
            Assert.Equal("1,234 KILLED", PanelRow(48));

            // 3 gives 3.05m, and 10 feet is 3.048 metres, so the imperial form reads 10ft.
            Assert.Equal("3.05m", World.Measure(3));
            Config.ImperialMeasurements = true;
            Assert.Equal("10ft", World.Measure(3));
            Assert.Equal("0ft", World.Measure(0));
        }

        [Fact]
        public void Survivors_FleeFightAndRise()
        {
            OpenWorld(20, 20, 0, 0);
            // With no visibility the player sees only its own tile, so the one placement succeeds.
            World.Visibility = 0;
            Director.SpawnSurvivors(1, 1);
            Creature survivor = Creature.List.Single(c => c.Type == CreatureType.Survivor);
            // Setting the target to its own tile leaves the survivor no place to walk to.
            survivor.x = survivor.Target.x = 10;
            survivor.y = survivor.Target.y = 10;
            Creature zombie = new Creature(12, 10, CreatureType.Zombie);
            survivor.Step();
            // The zombie is two tiles east, so the survivor steps west to (9, 10), away from it.
            Assert.Equal((9, 10), (survivor.x, survivor.y));

            survivor.Personality = PersonalityType.Courageous;
            survivor.ActionTimer = 0;
            zombie.x = 10;
            zombie.HP = 1;
            // The zombie is now next to the survivor and has 1 HP and armor class -100, so one hit
            // disables it.
            zombie.ArmorClass = -100;
            survivor.Step();
            Assert.True(zombie.Disabled);
            Assert.Equal(1, survivor.Kills);

            survivor.Kill();
            Item corpse = Item.At(9, 10, ItemType.Corpse);
            // At exactly the corpse's Timer, no zombie rises yet.
            Time.Seconds = corpse.Timer;
            GameAccess.StepWorld();
            Assert.Null(Creature.At(9, 10, CreatureType.Zombie));
            // Past ZombificationTime, the corpse rises as a zombie and is removed from the item
            // list.
            Time.Seconds = Config.ZombificationTime + 1;
            GameAccess.StepWorld();
            Assert.NotNull(Creature.At(9, 10, CreatureType.Zombie));
            Assert.DoesNotContain(corpse, Item.List);
        }
    }
}
