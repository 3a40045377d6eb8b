/*
 * Base type for things placed on the world grid, holding display glyph, colours, position, hit
 * points, an optional attached light and descriptive adjectives. Draw translates world coordinates
 * into the GUI window and hides anything outside the player's view unless Config.ShowAll is set.
 * Step keeps an attached light on the entity, recomputing its view only after a move. Inventory
 * and Kill find owned items by scanning the global item list for Owner matching this entity.
 */
using System.Collections.Generic;

namespace ZDay
{
    public class Entity
    {
        public char Symbol = '?';
        public string Class = "thing";
        public string Name = "";
        public Stack<string> Adjectives = new Stack<string>();
        public libtcodWrapper.Color ForegroundColor = libtcodWrapper.ColorPresets.White;
        public libtcodWrapper.Color BackgroundColor = libtcodWrapper.ColorPresets.Black;

        public int x, y;

        public int HP, MaxHP;

        public bool Disabled = false;

        public Light AttachedLight = null;

        public Entity(int x, int y)
        {
        }

        public void Draw() {
            if (!ShouldDraw()) return;
            using (var rc = libtcodWrapper.RootConsole.GetInstance())
            {
                // Converts world position to screen position by offsetting by the window's screen
                // origin and subtracting its scroll position.
                int WindowX = GUI.Window.Left - GUI.Window.x + x;
                int WindowY = GUI.Window.Top - GUI.Window.y + y;
                if (Game.Player.CheckTileFOV(x, y) || Config.ShowAll)
                {
                    rc.PutChar(WindowX, WindowY, Symbol);
                    rc.SetCharForeground(WindowX, WindowY, ForegroundColor);
                    rc.SetCharBackground(WindowX, WindowY, BackgroundColor);
                } else {
                    // Out of view, the cell is painted black in both colours, hiding whatever
                    // glyph was there.
                    rc.SetCharForeground(WindowX, WindowY, libtcodWrapper.ColorPresets.Black);
                    rc.SetCharBackground(WindowX, WindowY, libtcodWrapper.ColorPresets.Black);
                }
            }
        }

        public bool ShouldDraw() {
            // True only when the entity lies inside the rectangle the window currently scrolls
            // over.
            return x >= GUI.Window.x && x < GUI.Window.x + GUI.Window.Width && y >= GUI.Window.y && y < GUI.Window.y + GUI.Window.Height;
        }

        public void Step() {
            if (AttachedLight != null)
            {
                // Recomputing a light's view scans all terrain and items, so it only happens when
                // the entity has actually moved.
                if (AttachedLight.x != x || AttachedLight.y != y)
                {
                    AttachedLight.x = x;
                    AttachedLight.y = y;
                    AttachedLight.UpdateFOV();
                }
            }
        }

        public override string ToString() {
            string Description = "";
            if (Adjectives.Count != 0)
            {
                System.Collections.Generic.Queue<string> Queue = new Queue<string>(Adjectives.ToArray());
                int QL = Queue.Count;
                for (int i = 0; i < QL; i++)
                {
                    // Adjectives come out newest first, and a comma follows only the first one
                    // when there are more than two: pushing old, big, red yields "red, big old
                    // thing", while two give "big old thing".
                    Description += Queue.Dequeue() + (i < 1 && QL > 2 ? ", " : " ");
                }
            }
            return Description + Class;
        }

        public Point ToPoint() {
            return new Point(x, y);
        }

        public string Pronoun() {
            return "a";
        }

        public List<Item> Inventory() {
            List<Item> Items = new List<Item>();
            foreach (Item I in Item.List)
                if (I.Owner == this)
                    Items.Add(I);
            return Items;
        }

        public bool Lit() {
            return World.Lit(x, y);
        }

        /// <summary>
        /// Drops each owned item onto the entity's current tile and clears its owner.
        /// </summary>
        protected void Kill()
        {
            foreach (Item I in Item.List)
            {
                if (I.Owner == this)
                {
                    I.Owner = null;
                    I.x = x;
                    I.y = y;
                }
            }
        }

        protected void Cleanup()
        {
            Adjectives.Clear();
            // Adjectives is null afterwards, so ToString must not be called after Cleanup.
            Adjectives = null;
        }
    }
}
