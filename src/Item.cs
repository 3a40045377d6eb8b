/*
 * Items are map objects such as corpses, crates, barrels and pickups, and each one joins the
 * static List when built. SetType fills in symbol, color, blocking, transparency and breakability,
 * plus HP or a light for some types. Removal is deferred: Remove or Kill disables the item and
 * queues it in DeadList, and it stays in List until CleanupDead disposes it. Step also lets a
 * corpse rise as a zombie once its Timer has passed.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ZDay
{
    public class Item : Entity, IDisposable
    {
        public static List<Item> List = new List<Item>();
        public static Queue<Item> DeadList = new Queue<Item>();

        public ItemType Type;
        public bool Solid = false;
        public bool Transparent = true;
        public bool Breakable = false;

        public Entity Owner;
        /// <summary>
        /// Game-time second after which a corpse rises, compared against Time.Seconds in Step; 0
        /// means the corpse never rises.
        /// </summary>
        public int Timer = 0;

        public Item (int x, int y, ItemType Type) : base (x, y)
        {
            this.x = x;
            this.y = y;
            // SetType reads x and y for the burning barrel's light, so they are assigned first.
            SetType (Type);

            List.Add (this);
        }

        ~Item ()
        {
            System.Console.WriteLine ("Destructing creature");
            List.Remove (this);
            Dispose (false);
        }

        public void SetType (ItemType Type)
        {
            this.Type = Type;

            // Types without a case keep the field defaults: not solid, transparent and not
            // breakable.
            switch (Type)
            {
                case ItemType.Corpse:
                    Class = "corpse";
                    Symbol = '%';
                    ForegroundColor = libtcodWrapper.ColorPresets.Red;
                    Solid = false;
                    Transparent = true;
                    Breakable = false;
                    break;
                case ItemType.Crate:
                    Class = "crate";
                    Symbol = '=';
                    ForegroundColor = libtcodWrapper.ColorPresets.SaddleBrown;
                    Solid = true;
                    Transparent = true;
                    Breakable = true;
                    HP = 10;
                    break;
                case ItemType.TallCrate:
                    Class = "crate";
                    Symbol = '=';
                    ForegroundColor = libtcodWrapper.ColorPresets.Brown;
                    Solid = true;
                    Transparent = false;
                    Breakable = true;
                    HP = 20;
                    break;
                case ItemType.BurningBarrel:
                    Class = "barrel";
                    Symbol = '8';
                    ForegroundColor = libtcodWrapper.ColorPresets.Yellow;
                    Solid = true;
                    Transparent = true;
                    Breakable = false;
                    // The light is placed at the position the item has when its type is set.
                    AttachedLight = new Light (x, y, 10);
                    break;
                case ItemType.ShinyObject:
                    Class = "shiny object";
                    Symbol = '!';
                    ForegroundColor = libtcodWrapper.ColorPresets.Blue;
                    Solid = false;
                    Transparent = true;
                    Breakable = false;
                    break;
            }
        }

        public void Step ()
        {
            base.Step ();

            // Zombify!
            if (Type == ItemType.Corpse && Time.Seconds > Timer && Timer != 0)
            {
                if (Game.Player.Map.CheckTileFOV (x, y))
                {
                    Console.WriteLine ("The " + ToString () + " rises up, undead!");
                }
                new Creature (x, y, CreatureType.Zombie);
                // The corpse is only queued here, so it stays in List until CleanupDead runs.
                Remove ();
            }
        }

        public void Kill ()
        {
            base.Kill ();

            Remove ();
        }

        public void Remove ()
        {
            Disabled = true;

            // The Contains check keeps an item queued at most once, even if it is removed
            // repeatedly.
            if (!DeadList.Contains (this))
            {
                DeadList.Enqueue (this);
            }
        }

        /// <summary>
        /// Linear scan returning the first item on the tile in List order, or null; disabled items
        /// waiting for cleanup still match.
        /// </summary>
        public static Item At (int x, int y)
        {
            foreach (Item i in List)
            {
                if (i.x == x && i.y == y)
                {
                    return i;
                }
            }
            return null;
        }

        public static Item At (int x, int y, ItemType Type)
        {
            foreach (Item i in List)
            {
                if (i.x == x && i.y == y && i.Type == Type)
                {
                    return i;
                }
            }
            return null;
        }

        public static void CleanupDead ()
        {
            while (DeadList.Count > 0)
            {
                // The using block disposes again on exit; the Disposed flag makes that second call
                // do nothing.
                using (Item i = DeadList.Dequeue ())
                {
                    i.Dispose ();
                    if (List.Remove (i))
                    {
                        throw new Exception ("Oh noes! An item couldn't be removed from the Dead Item List!");
                    }
                }
            }
        }

        private bool Disposed;

        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }

        protected void Dispose (bool Disposing)
        {
            // Disposed makes Cleanup run at most once, whether it is reached from Dispose or from
            // the finalizer.
            if (!Disposed)
            {
                if (Disposing)
                {
                    // Disposing of managed resources
                    Console.WriteDebugLine ("Disposing of managed item");
                }
                else
                {
                    // Disposing of unmanaged resources
                    Console.WriteDebugLine ("Disposing of unmanaged item");
                }

                Cleanup ();

                // Done
                List.Remove (this);
            }
            Disposed = true;
        }
    }
}
