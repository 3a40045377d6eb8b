/*
 * Waits for a direction key and returns it as an angle in degrees, counterclockwise from east in
 * steps of 45, or -1 when cancelled. Process polls input until HandleInput returns false, which
 * happens on a direction key, Cancel, Quit or a force-quit, then resets the foreground colour and
 * returns the angle.
 */
using libtcodWrapper;

namespace ZDay
{
    partial class Game
    {
        public static partial class State
        {
            public class SelectDirection: GameState<int>
            {
                /// <summary>
                /// Stays -1 unless a direction key is read, so Cancel, Quit and a force-quit all
                /// yield -1.
                /// </summary>
                private int Direction = -1;

                public static int Run()
                {
                    return (new SelectDirection()).Process();
                }

                public override bool HandleInput()
                {
                    if (!base.HandleInput())
                    {
                        return false;
                    }

                    // East is 0, north 90, west 180 and south 270, with the diagonals halfway
                    // between.
                    if (Input.Check(Key.East))
                    {
                        Direction = 0;
                    }
                    if (Input.Check(Key.Northeast))
                    {
                        Direction = 45;
                    }
                    if (Input.Check(Key.North))
                    {
                        Direction = 90;
                    }
                    if (Input.Check(Key.Northwest))
                    {
                        Direction = 135;
                    }
                    if (Input.Check(Key.West))
                    {
                        Direction = 180;
                    }
                    if (Input.Check(Key.Southwest))
                    {
                        Direction = 225;
                    }
                    if (Input.Check(Key.South))
                    {
                        Direction = 270;
                    }
                    if (Input.Check(Key.Southeast))
                    {
                        Direction = 315;
                    }

                    if (Input.Check(Key.Cancel) || Input.Check(Key.Quit))
                    {
                        return false;
                    }

                    // Ends the prompt as soon as any direction key has been pressed.
                    if (Input.Check(Key.East) || Input.Check(Key.Northeast) || Input.Check(Key.North) || Input.Check(Key.Northwest) || Input.Check(Key.West) || Input.Check(Key.Southwest) || Input.Check(Key.South) || Input.Check(Key.Southeast))
                    {
                        return false;
                    }
                    return true;
                }

                public override int Process()
                {
                    do { } while (HandleInput());
                    using (RootConsole rc = RootConsole.GetInstance())
                    {
                        // Resets the console's foreground colour to white before returning.
                        rc.ForegroundColor = ColorPresets.White;
                    }
                    return Direction;
                }

                public override void Draw()
                {
                    base.Draw();
                }
            }
        }
    }
}
