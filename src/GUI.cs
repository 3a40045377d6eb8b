/*
 * Draws the status panel beside the map view and keeps the map viewport centred on the player.
 * Window holds the viewport's size, its screen offset and its top-left world coordinates, which
 * Recalculate updates from the player's position. Draw then frames the panel to the right of the
 * viewport and prints name, level, XP, HP, stamina, day, clock and kill count. Clear and Flush
 * only pass through to the root console.
 */
using System;
using libtcodWrapper;

namespace ZDay
{
    public class GUI
    {
        public class Window
        {
            public static int Width = 64;
            public static int Height = 40;

            public static int x = 0;
            public static int y = 0;

            public static int Left = 0;
            public static int Top = 10;

            public static void Recalculate ()
            {
                // Centres the view on the player and clamps it inside the world: with Width 64,
                // player x 10 gives 10 - 32 = -22, raised to 0; player x 200 in a 220-wide world
                // gives 168, lowered to 220 - 64 = 156.
                x = Math.Min (Math.Max (Game.Player.x - (Width / 2), 0), World.Width - Width);
                y = Math.Min (Math.Max (Game.Player.y - (Height / 2), 0), World.Height - Height);
            }
        }

        public static void Clear (RootConsole rc)
        {
            rc.Clear ();
        }

        public static void Flush (RootConsole rc)
        {
            rc.Flush ();
        }

        public static void Draw (RootConsole rc)
        {
            rc.ForegroundColor = ColorPresets.White;
            rc.BackgroundColor = ColorPresets.Black;

            int i = 0;
            // The bottom edge of the panel runs from just right of the viewport to one column
            // short of the console's right edge.
            for (i = GUI.Window.Width + 1; i < RootConsole.Width - 1; i++)
            {
                rc.PutChar (i, RootConsole.Height - 1, Convert.ToChar (205));
            }

            int j = 0;
            for (j = 10; j < RootConsole.Height - 1; j++)
            {
                rc.PutChar (RootConsole.Width - 1, j, Convert.ToChar (186));
                rc.PutChar (GUI.Window.Width, j, Convert.ToChar (186));
            }
            
            rc.PutChar (RootConsole.Width - 1, 9, Convert.ToChar (185));
            rc.PutChar (RootConsole.Width - 1, RootConsole.Height - 1, Convert.ToChar (188));

            rc.PutChar (GUI.Window.Width, 9, Convert.ToChar (203));
            rc.PutChar (GUI.Window.Width, RootConsole.Height - 1, Convert.ToChar (200));

            rc.PrintLine (Game.Player.Name, GUI.Window.Width + 1, 10, LineAlignment.Left);

            rc.PrintLine ("LV:" + Convert.ToString (Game.Player.Level), GUI.Window.Width + 1, 11, LineAlignment.Left);
            rc.PrintLine ("XP:" + Convert.ToString (Game.Player.XP), GUI.Window.Width + 1, 12, LineAlignment.Left);
            rc.PrintLine ("HP:" + Convert.ToString (Game.Player.HP) + "/" + Convert.ToString (Game.Player.MaxHP), GUI.Window.Width + 1, 13, LineAlignment.Left);
            // Stamina is shown as a rounded percentage using decimal math, e.g. 37 of 50 gives
            // 74%; a MaxStamina of zero makes the division throw.
            rc.PrintLine ("ST:" + Convert.ToString ((int) Math.Round ((Decimal) Game.Player.Stamina / (Decimal) Game.Player.MaxStamina * 100)) + "%", GUI.Window.Width + 1, 14, LineAlignment.Left);

            rc.PrintLine ("DAY " + Convert.ToString (Time.Days ()), RootConsole.Width - 2, RootConsole.Height - 4, LineAlignment.Right);
            rc.PrintLine (Time.Format (), RootConsole.Width - 2, RootConsole.Height - 3, LineAlignment.Right);

            // The "#,#" format turns zero into an empty string, hence the explicit "0"; larger
            // counts get group separators, e.g. 1234567 becomes "1,234,567".
            string KilledString = Game.Player.Kills == 0 ? "0" : Game.Player.Kills.ToString("#,#");
            rc.PrintLine (KilledString + " KILLED", RootConsole.Width - 2, RootConsole.Height - 2, LineAlignment.Right);

            // Counts longer than seven characters widen the box around the kill line to the left,
            // one fill column per character beyond eight, so a ten-character count adds two
            // columns and puts the left edge at Width - 19.
            if (KilledString.Length > 7)
            {
                rc.PutChar (RootConsole.Width - 16, RootConsole.Height - 3, Convert.ToChar (188));
                rc.PutChar (RootConsole.Width - 16, RootConsole.Height - 1, Convert.ToChar (205));
                
                for (int j2 = 0; j2 < KilledString.Length - 8; j2++)
                {
                    rc.PutChar (RootConsole.Width - 17 - j2, RootConsole.Height - 1, Convert.ToChar (205));
                    rc.PutChar (RootConsole.Width - 17 - j2, RootConsole.Height - 3, Convert.ToChar (205));
                }

                rc.PutChar (RootConsole.Width - 17 - (KilledString.Length - 8), RootConsole.Height - 3, Convert.ToChar (201));
                rc.PutChar (RootConsole.Width - 17 - (KilledString.Length - 8), RootConsole.Height - 2, Convert.ToChar (186));
                rc.PutChar (RootConsole.Width - 17 - (KilledString.Length - 8), RootConsole.Height - 1, Convert.ToChar (200));
            }
            
            rc.BackgroundColor = ColorPresets.Black;
            rc.DrawRect (GUI.Window.Width, 8, RootConsole.Width - GUI.Window.Width, RootConsole.Height - 8, false);
        }
    }
}
