/*
 * Lets the player choose a visible creature. Process gathers the creatures in the player's field
 * of view, orders them by distance, and then polls input, redrawing on each poll, until a target
 * is accepted or the choice is cancelled. Draw repaints the map, message console and GUI, tints
 * every candidate light blue and the current one yellow, and shows its name, distance and hit
 * points in a green panel to the right of the map. The result is the chosen entity, or null after
 * a cancel or when no creature is in view.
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
            public class SelectTarget : GameState<Entity>
            {
                private bool Cancelable = true;

                private Entity[] Targets;
                private int Selection = 0;
                private bool Highlight = true;
                /// <summary>
                /// Set by Quit or Cancel so that Process returns null instead of the highlighted
                /// target.
                /// </summary>
                private bool Cancel = false;

                public static Entity Run()
                {
                    return (new SelectTarget()).Process();
                }

                public override bool HandleInput()
                {
                    // Drawing at the start of each poll shows the Selection change made on the
                    // previous poll.
                    Draw();
                    if (!base.HandleInput())
                    {
                        return false;
                    }

                    if (Input.Check(Key.Accept))
                    {
                        return false;
                    }

                    if (Input.Check(Key.Quit) || Input.Check(Key.Cancel))
                    {
                        if (Cancelable)
                        {
                            Cancel = true;
                            return false;
                        }
                    }

                    // South or West steps toward nearer targets and North or East toward farther
                    // ones, each wrapping at the ends of the list.
                    if (Input.Check(Key.South) || Input.Check(Key.West))
                    {
                        if (Selection == 0)
                        {
                            Selection = Targets.Length - 1;
                        }
                        else
                        {
                            Selection--;
                        }
                    }

                    if (Input.Check(Key.North) || Input.Check(Key.East))
                    {
                        if (Selection == Targets.Length - 1)
                        {
                            Selection = 0;
                        }
                        else
                        {
                            Selection++;
                        }
                    }
                    return true;
                }

                public override Entity Process()
                {
                    // Computes the field of view with different arguments just for this target
                    // scan. The UpdateFOV call after the scan restores the normal field of view.
                    Game.Player.UpdateFOV(false, true);
                    Queue<Entity> TargetQueue = new Queue<Entity>();
                    SortedList<double, Entity> TargetsByDistance = new SortedList<double, Entity>();
                    double DistanceToPlayer;
                    foreach (Creature Creature in Creature.List)
                    {
                        // A candidate must lie in the field of view, must not be the player, and
                        // must be drawable.
                        if (Game.Player.CheckTileFOV(Creature.x, Creature.y) && Creature != Game.Player && Creature.ShouldDraw())
                        {
                            DistanceToPlayer = Game.Player.DistanceTo(Creature);
                            // SortedList rejects duplicate keys, so a tied distance is raised by
                            // 0.1 until it is unique; two creatures at 3.0 are stored at 3.0 and
                            // 3.1, in Creature.List order.
                            while (TargetsByDistance.ContainsKey(DistanceToPlayer))
                            {
                                DistanceToPlayer += 0.1;
                            }
                            TargetsByDistance.Add(DistanceToPlayer, Creature);
                        }
                    }
                    Game.Player.UpdateFOV();

                    // Values come out in ascending key order, so index 0 is the nearest target and
                    // Selection starts on it.
                    foreach (Entity Target in TargetsByDistance.Values)
                    {
                        TargetQueue.Enqueue(Target);
                    }

                    this.Targets = TargetQueue.ToArray();

                    Draw();
                    do { } while (HandleInput());
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        rc.ForegroundColor = ColorPresets.White;
                    }
                    // With no candidates the selection loop still runs until a key ends it, and
                    // null is returned.
                    if (Cancel || Targets.Length == 0)
                    {
                        return null;
                    }
                    return Targets[Selection];
                }

                public override void Draw()
                {
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        base.BeginDraw(rc);
                        World.Draw(rc);
                        Console.Draw(rc);
                        GUI.Draw(rc);
                        if (Highlight && Targets.Length > 0)
                        {
                            rc.BackgroundColor = ColorPresets.Green;
                            // The panel covers rows 10 to 13, from one column right of the map
                            // window to the console's second-to-last column.
                            rc.DrawRect(GUI.Window.Width + 1, 10, RootConsole.Width - GUI.Window.Width - 2, 4, true);
                            rc.BackgroundColor = ColorPresets.Black;
                            foreach (Entity t in Targets)
                            {
                                // Map coordinates become screen cells by subtracting the window's
                                // x and y and adding its Left and Top; with Left 1 and x 20, a
                                // creature at x 25 lands in column 6.
                                rc.SetCharBackground(GUI.Window.Left - GUI.Window.x + t.x, GUI.Window.Top - GUI.Window.y + t.y, ColorPresets.LightBlue);
                            }
                            rc.SetCharBackground(GUI.Window.Left - GUI.Window.x + Targets[Selection].x, GUI.Window.Top - GUI.Window.y + Targets[Selection].y, ColorPresets.Yellow);
                            rc.PrintLine(Targets[Selection].ToString(), GUI.Window.Width + 1, 10, LineAlignment.Left);
                            // The distance is printed in red when the target is within one tile.
                            if (Game.Player.DistanceTo(Targets[Selection]) <= 1)
                            {
                                rc.ForegroundColor = ColorPresets.Red;
                            }
                            // Row 11 shows the distance converted by World.Measure; row 12 shows
                            // HP only for targets with a positive MaxHP.
                            rc.PrintLine(Convert.ToString(World.Measure(Game.Player.DistanceTo(Targets[Selection]))), GUI.Window.Width + 1, 11, LineAlignment.Left);
                            rc.ForegroundColor = ColorPresets.White;
                            if (Targets[Selection].MaxHP > 0)
                            {
                                rc.PrintLine("HP:" + Targets[Selection].HP + "/" + Targets[Selection].MaxHP, GUI.Window.Width + 1, 12, LineAlignment.Left);
                            }
                        }
                        base.EndDraw(rc);
                    }
                }
            }
        }
    }
}
