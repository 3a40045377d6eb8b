/*
 * Runs the main play loop: each turn the player steps, one command is read and carried out, the
 * rest of the world steps, time advances and the screen is redrawn. HandleInput decides whether a
 * turn goes ahead. It blocks for a key only while the player's ActionTimer is zero, and otherwise
 * lets the turn run without input. Commands that need a choice open SelectFromList, SelectTarget
 * or SelectDirection, which draw over the screen and return a result, after which this state
 * redraws. The loop ends when the window closes, when Game.End is set (which hands over to
 * GameOver), or when HandleInput returns false.
 */
using System;
using System.Collections.Generic;
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            /// <summary>
            /// The play state; Process returns true once its loop ends, however it ended.
            /// </summary>
            public class Default : GameState<bool>
            {
                public override bool Process()
                {
                    // Set before the first Draw so every frame clears the console before the map,
                    // message console and GUI are drawn over it.
                    ClearBeforeDrawing = true;
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        Draw(rc);
                        do
                        {
                            // The player steps here, before input is read, while Game.Step steps
                            // every other creature, so the player is stepped once per turn.
                            Game.Player.Step();
                            // A false result comes from a force-quit or a confirmed quit, and it
                            // leaves the loop before the world steps again.
                            if (!HandleInput())
                            {
                                break; 
                            }
                            Game.Step();
                            Time.Increment();

                            Draw(rc);
                        }
                        while (!rc.IsWindowClosed() && !Game.End);
                        // Game.End is set through Game.Over; a closed window or a quit skips the
                        // game-over screen.
                        if (Game.End)
                        {
                            GameOver.Run();
                        }
                        return true;
                    }
                }

                /// <summary>
                /// Builds a fresh play state and runs it to the end.
                /// </summary>
                public static bool Run()
                {
                    return new Default().Process();
                }

                /// <summary>
                /// Redraws on the root console for handlers that hold no console, such as the
                /// scroll and fire commands below.
                /// </summary>
                public override void Draw()
                {
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        Draw(rc);
                    }
                }

                public void Draw(RootConsole rc)
                {
                    // The GUI window position and the player's field of view are refreshed before
                    // the world is drawn, and the GUI is drawn after the world and messages so it
                    // sits on top.
                    base.BeginDraw(rc);
                    GUI.Window.Recalculate();
                    Game.Player.UpdateFOV();
                    World.Draw(rc);
                    Console.Draw(rc);
                    GUI.Draw(rc);
                    base.EndDraw(rc);
                }

                /// <summary>
                /// Loops until a command is taken, reading input once per pass; it returns true to
                /// let the turn run and false to end the play loop.
                /// </summary>
                public override bool HandleInput()
                {
                    while (true)
                    {
                        // Passes true as the wait flag only when the player can act, so input
                        // blocks then; while the action timer runs, input is only polled.
                        if (!base.HandleInput(Game.Player.ActionTimer == 0))
                        {
                            return false;
                        }
                        if (Input.Check(Key.Quit))
                        {
                            // Confirm returns true for "Yes", so a yes answer returns false and
                            // ends the play loop, while "No" returns true and play continues.
                            return !Confirm("Are you sure you want to quit?");
                        }

                        // Scrolling redraws only when the console reports that it moved, and it
                        // never returns, so the loop reads the next key in the same turn.
                        if (Input.Check(Key.ScrollConsoleUp))
                        {
                            if (Console.ScrollUp())
                            {
                                Draw();
                            }
                        }

                        if (Input.Check(Key.ScrollConsoleDown))
                        {
                            if (Console.ScrollDown())
                            {
                                Draw();
                            }
                        }

                        // Movement and item commands are taken only when the action timer is zero;
                        // otherwise the else branch returns true at once so the turn runs without
                        // a command.
                        if (Game.Player.ActionTimer == 0)
                        {
                            // Each direction moves one tile, and y grows downward, so north is y -
                            // 1; for example, northeast from (6, 6) is (7, 5).
                            if (Input.Check(Key.East))
                            {
                                Game.Player.MoveTo(Game.Player.x + 1, Game.Player.y);
                                return true;
                            }
                            if (Input.Check(Key.Northeast))
                            {
                                Game.Player.MoveTo(Game.Player.x + 1, Game.Player.y - 1);
                                return true;
                            }
                            if (Input.Check(Key.North))
                            {
                                Game.Player.MoveTo(Game.Player.x, Game.Player.y - 1);
                                return true;
                            }
                            if (Input.Check(Key.Northwest))
                            {
                                Game.Player.MoveTo(Game.Player.x - 1, Game.Player.y - 1);
                                return true;
                            }
                            if (Input.Check(Key.West))
                            {
                                Game.Player.MoveTo(Game.Player.x - 1, Game.Player.y);
                                return true;
                            }
                            if (Input.Check(Key.Southwest))
                            {
                                Game.Player.MoveTo(Game.Player.x - 1, Game.Player.y + 1);
                                return true;
                            }
                            if (Input.Check(Key.South))
                            {
                                Game.Player.MoveTo(Game.Player.x, Game.Player.y + 1);
                                return true;
                            }
                            if (Input.Check(Key.Southeast))
                            {
                                Game.Player.MoveTo(Game.Player.x + 1, Game.Player.y + 1);
                                return true;
                            }

                            if (Input.Check(Key.Drop))
                            {
                                if (Game.Player.Inventory().Count > 0)
                                {
                                    // The list is cancelable with no cancel index, so
                                    // SelectFromList appends a CANCEL entry after the items; with
                                    // 3 items it sits at index 3, fails the Index < Count test,
                                    // and nothing is dropped.
                                    int Index = Game.State.SelectFromList<Item>.Run(0, 10, "Drop what?", Game.Player.Inventory().ToArray(), true, true, -1);
                                    if (Index < Game.Player.Inventory().Count)
                                    {
                                        Game.Player.Drop(Game.Player.Inventory().ToArray()[Index]);
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("You aren't carrying anything!");
                                }
                                return true;
                            }

                            if (Input.Check(Key.Fire))
                            {
                                // SelectTarget returns null when cancelled or when no creature is
                                // in view; the redraw then removes its highlights and panel.
                                Entity Target = Game.State.SelectTarget.Run();
                                Draw();
                                // With no target none of the returns below is reached, so the
                                // remaining checks run and the loop reads another key.
                                if (Target != null)
                                {
                                    Console.WriteLine("You fire your lazors at the " + Target + ".");
                                    return true;
                                }
                            }

                            if (Input.Check(Key.Inventory))
                            {
                                if (Game.Player.Inventory().Count > 0)
                                {
                                    // Cancel works as it does for Drop: the appended CANCEL
                                    // entry's index equals the inventory count.
                                    int Index = SelectFromList<Item>.Run(0, 10, "Inventory", Game.Player.Inventory().ToArray(), true, true, -1);
                                    if (Index < Game.Player.Inventory().Count)
                                    {
                                        Console.WriteLine("You do something with the " + Game.Player.Inventory().ToArray()[Index]);
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("You aren't carrying anything!");
                                }
                                return true;
                            }

                            if (Input.Check(Key.Pickup))
                            {
                                // Gathers the unowned items lying on the player's tile, in
                                // Item.List order.
                                Queue<Item> Items = new Queue<Item>();
                                foreach (Item Item in Item.List)
                                {
                                    if (Item.x == Game.Player.x && Item.y == Game.Player.y && Item.Owner == null)
                                    {
                                        Items.Enqueue(Item);
                                    }
                                }
                                // No items gives a message, exactly one is picked up without a
                                // menu, and more open a list whose appended CANCEL entry is at
                                // index Items.Count.
                                switch (Items.Count)
                                {
                                    case 0:
                                        Console.WriteLine("You see nothing here to pick up.");
                                        break;
                                    case 1:
                                        Game.Player.PickUp(Items.Dequeue());
                                        break;
                                    default:
                                        int Index = SelectFromList<Item>.Run(0, 10, "Pick up what?", Items.ToArray(), true, true, -1);
                                        if (Index < Items.Count)
                                        {
                                            Game.Player.PickUp(Items.ToArray()[Index]);
                                        }
                                        break;
                                }
                                return true;
                            }

                            if (Input.Check(Key.Throw))
                            {
                                if (Game.Player.Inventory().Count > 0)
                                {
                                    int Index = Game.State.SelectFromList<Item>.Run(0, 10, "Throw what?", Game.Player.Inventory().ToArray(), true, true, -1);
                                    if (Index < Game.Player.Inventory().Count)
                                    {
                                        // SelectDirection returns -1 when cancelled, or else an
                                        // angle in degrees counterclockwise from east in 45-degree
                                        // steps. The switch turns the angle into a one-tile offset
                                        // with y growing downward, so 135 gives (-1, -1),
                                        // northwest.
                                        int Direction = State.SelectDirection.Run();
                                        int dx = 0, dy = 0;
                                        switch (Direction)
                                        {
                                            case -1:
                                                Console.WriteLine("Never mind.");
                                                return true;
                                            case 0:
                                                dx = 1;
                                                dy = 0;
                                                break;
                                            case 45:
                                                dx = 1;
                                                dy = -1;
                                                break;
                                            case 90:
                                                dx = 0;
                                                dy = -1;
                                                break;
                                            case 135:
                                                dx = -1;
                                                dy = -1;
                                                break;
                                            case 180:
                                                dx = -1;
                                                dy = 0;
                                                break;
                                            case 225:
                                                dx = -1;
                                                dy = 1;
                                                break;
                                            case 270:
                                                dx = 0;
                                                dy = 1;
                                                break;
                                            case 315:
                                                dx = 1;
                                                dy = 1;
                                                break;
                                        }
                                        Console.WriteLine("You throw the " + Game.Player.Inventory().ToArray()[Index] + ".");
                                        // The item is released by clearing its Owner and is placed
                                        // on the tile next to the player in the chosen direction;
                                        // thrown east from (6, 6), it lands on (7, 6).
                                        Item ThrownItem = Game.Player.Inventory().ToArray()[Index];
                                        ThrownItem.Owner = null;
                                        ThrownItem.x = Game.Player.x + dx;
                                        ThrownItem.y = Game.Player.y + dy;
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("You aren't carrying anything!");
                                }
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }

                        // Reached only when the timer is zero and none of the commands above
                        // returned.
                        if (Input.Check(Key.Wait))
                        {
                            // Waiting runs AfterStep three times, then Relax(1) and DoAction(1),
                            // before the turn goes ahead.
                            Game.Player.AfterStep();
                            Game.Player.AfterStep();
                            Game.Player.AfterStep();
                            Game.Player.Relax(1);
                            Game.Player.DoAction(1);
                            return true;
                        }
                    }
                }
            }
        }
    }
}
