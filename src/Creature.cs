/*
 * Models every actor in the game (player, zombies and other survivors) and runs their turns,
 * fights, sight and deaths. Each creature adds itself to the static List on construction; a step
 * runs BeforeStep to pick a Target, Step to path toward it, flee or wander, and AfterStep for
 * healing and blood. Moves and attacks add ticks to ActionTimer, and Step only acts again once
 * that timer has counted back down to zero. Sight and path distances both read the per-creature
 * Map that UpdateFOV rebuilds from terrain, items and creatures. Killed creatures are disabled and
 * queued in DeadList, then disposed in bulk by CleanupDead.
 */
using System;
using System.Collections.Generic;

using libtcodWrapper;

namespace ZDay {
    public class Creature : Entity,IDisposable {
        /// <summary>
        /// Alignment decides how AttitudeTowards treats another creature, so a new alignment falls
        /// into the Neutral default unless it gets its own cases there.
        /// </summary>
        public enum Alignments { None, Survivor, Undead, Military };
        public enum Behaviors { None, Player, Zombie, Survivor };
        public enum Genders { None, Male, Female };
        public enum Attitude { None, Hate, Neutral, Love, Fear };

        public Alignments Alignment;

        public class Ability {
            public int Value;
            public int Bonus;

            /// <summary>
            /// Integer division truncates toward zero, so Value 13 gives (3)/2 = 1, Value 9 gives
            /// (-1)/2 = 0 and Value 7 gives (-3)/2 = -1, with Bonus added after.
            /// </summary>
            public int Modifier() {
                return (Value - 10) / 2 + Bonus;
            }
            /// <summary>
            /// Passing false leaves Bonus out, giving the bare score modifier; true matches the
            /// parameterless overload.
            /// </summary>
            public int Modifier(bool Bonuses) {
                if (Bonuses) {
                    return (Value - 10) / 2 + Bonus;
                } else {
                    return (Value - 10) / 2;
                }
            }

            public Ability(int value) {
                Value = value;
            }
        }

        /// <summary>
        /// Chosen once in the constructor, it picks the starting stats there and the AI branch used
        /// by BeforeStep and Step.
        /// </summary>
        public CreatureType Type;

        public int Level = 1;
        /// <summary>
        /// DoAction() charges 10 - Speed ticks, so the player's 8 costs 2 ticks per move and the
        /// default 1 costs 9.
        /// </summary>
        public int Speed = 1;

        public int ArmorClass = 10;
        public int WeaponRoll = 2;
        /// <summary>
        /// Registry of every constructed creature; At, UpdateFOV and NearestCreature all scan it,
        /// and a killed creature stays in it until CleanupDead disposes it.
        /// </summary>
        public static List<Creature> List = new List<Creature>();
        /// <summary>
        /// Filled by Remove and drained by CleanupDead, so a creature killed mid-turn is not
        /// removed from List while List may be in use.
        /// </summary>
        public static Queue<Creature> DeadList = new Queue<Creature>();
        public Behaviors Behavior;

        /// <summary>
        /// Ticks left before the creature may act again; Step decrements it once per call and only
        /// runs the AI when it is zero.
        /// </summary>
        public int ActionTimer;

        /// <summary>
        /// Counts down once per player step in AfterStep; on reaching zero the player heals 1 HP
        /// and the countdown restarts from MaxHealTimeout.
        /// </summary>
        public int HealTimeout;
        public int MaxHealTimeout = 60;

        public int XP;
        public int Kills;

        public int MaxStamina = 300;
        public int Stamina = 300;
        public Ability Str = new Ability(10);
        public Ability Dex = new Ability(10);
        public Ability Con = new Ability(10);
        public Ability Int = new Ability(10);
        public Genders Gender;

        /// <summary>
        /// Zero means no own limit: CheckTileFOV then falls back to World.Visibility, and UpdateFOV
        /// passes 0 on to the libtcod field-of-view radius.
        /// </summary>
        public int SightRadius = 0;
        public bool TrackStamina = false;
        public bool TrackXP = false;
        /// <summary>
        /// When set, lit tiles beyond the sight limit no longer count as seen in CheckTileFOV.
        /// </summary>
        public bool Nearsighted = false;
        /// <summary>
        /// Compared as bit flags; a Survivor gains the Courageous flag once it has a kill, which
        /// switches its behaviour from fleeing to hunting.
        /// </summary>
        public PersonalityType Personality;
        public bool CanPush = false;

        /// <summary>
        /// Cell the creature paths toward; it starts on the creature's own cell, and BeforeStep,
        /// Attack and MoveToUntargeted move it.
        /// </summary>
        public Point Target;

        /// <summary>
        /// Types without a case here keep the field defaults and whatever MaxHP the base class
        /// sets; HP is then filled to MaxHP for all types.
        /// </summary>
        public Creature(int x, int y, CreatureType Type) : base(x, y) {
            this.x = x;
            this.y = y;
            // Starting the target on the creature's own cell makes Step treat it as already
            // arrived, so it meanders until BeforeStep finds an enemy.
            Target = new Point(x, y);

            this.Type = Type;
            switch (Type) {
                case CreatureType.Player:
                    Symbol = '@';
                    Class = "human";
                    Speed = 8;
                    Alignment = Alignments.Survivor;
                    SightRadius = 0;
                    Str.Value = 13;
                    Dex.Value = 10;
                    MaxHP = 10;

                    CanPush = true;
                    break;
                case CreatureType.Zombie:
                    Symbol = 'z';
                    Class = "zombie";
                    Alignment = Alignments.Undead;
                    ForegroundColor = ColorPresets.Green;
                    SightRadius = 8;
                    MaxHP = 10;

                    Nearsighted = true;
                    break;
                case CreatureType.Survivor:
                    Symbol = '@';
                    Class = "human";
                    Alignment = Alignments.Survivor;
                    ForegroundColor = ColorPresets.LightBlue;
                    SightRadius = 8;
                    MaxHP = 10;

                    Nearsighted = false;
                    break;
            }
            HP = MaxHP;

            // Registration in List is what makes the creature visible to At, UpdateFOV,
            // NearestCreature and the game loop.
            List.Add(this);
        }
        ~Creature() {
            System.Console.WriteLine("Destructing creature");
            List.Remove(this);
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The Disposed flag makes repeat calls do nothing, so CleanupDead's explicit Dispose
        /// inside its using block releases Map and calls Cleanup only once.
        /// </summary>
        protected void Dispose(bool Disposing) {
            if (!Disposed) {
                if (Disposing) {
                    Console.WriteDebugLine("Disposing of managed creature");
                }
                else {
                    Console.WriteDebugLine("Disposing of unmanaged creature");
                }
                if (Map != null) {
                    Map.Dispose();
                }
                Map = null;
                Cleanup();
                List.Remove(this);
            }
            Disposed = true;
        }

        private bool Disposed = false;

        public TCODFov Map = null;

        public bool MoveTo(int x, int y) {
            return MoveTo(x, y, true);
        }
        /// <summary>
        /// Counts controls whether a blocked or successful move charges action time; fleeing and
        /// pushing pass false so the caller can charge its own amount.
        /// </summary>
        public bool MoveTo(int x, int y, bool Counts) {
            // With MaxStamina 300 the floor is 15, so a non-zombie with 14 stamina loses a tick
            // and stays put; zombies never tire out.
            if (Stamina < (MaxStamina * .05) && Type != CreatureType.Zombie) {
                DoAction(1);
                return false;
            }
            if (World.ImpassableAt(x, y)) {
                if (Counts) {
                    DoAction(1);
                }
                return false;
            }
            // Bumping into a creature is the melee attack: hated targets are attacked, others just
            // block, and either way the move costs 2 stamina and fails.
            if (At(x, y) != null) {
                if (AttitudeTowards(At(x, y)) == Attitude.Hate) {
                    Attack(At(x, y));
                }
                Fatigue(2);
                if (Counts) {
                    DoAction(1);
                }
                return false;
            }
            // A solid item blocks movement; breakable ones are attacked and others pushed by
            // creatures that may push, both for 2 stamina.
            if (Item.At(x, y) != null) {
                if (Item.At(x, y).Solid) {
                    Fatigue(2);
                    if (Item.At(x, y).Breakable) {
                        Attack(Item.At(x, y));
                    } else if (CanPush) {
                        Push(Item.At(x, y));
                    }
                    return false;
                }
            }
            // The bounds check excludes column 0 and row 0 as well as the far edges, so those
            // border cells can never be entered.
            if (x > 0 && x < World.Width && y > 0 && y < World.Height) {
                int oldx = this.x, oldy = this.y;
                this.x = x;
                this.y = y;
                Fatigue(1);
                if (Counts) {
                    DoAction();
                }
                // Only the player inspects the tile it lands on, and only when its position
                // actually changed.
                if (this == Game.Player) {
                    if (this.x != oldx || this.y != oldy) {
                        World.Inspect(this.x, this.y);
                    }
                }

                return true;
            }
            return false;
        }

        public void Fatigue(int Amount) {
            Stamina = Math.Max(Stamina - Amount, 0);
        }

        public void Relax() {
            Relax(1, true);
        }
        public void Relax(int Amount) {
            Relax(Amount, true);
        }
        public void Relax(int Amount, bool Scale) {
            // The gain scales with health: Amount 1 at 5 of 10 HP gives round(1 * 0.5 * 5) =
            // round(2.5), which rounds to even as 2; full health gives 5; the floor of 1 keeps a
            // dying creature recovering.
            int amount = Math.Max((int)Math.Round(Amount * ((float)HP / (float)MaxHP) * 5), 1);
            Stamina = Math.Min(Stamina + amount, MaxStamina);
        }

        /// <summary>
        /// Only a successful move moves Target along, so after wandering the creature still sees
        /// itself as standing on its target.
        /// </summary>
        public bool MoveToUntargeted(int x, int y) {
            if (MoveTo(x, y)) {
                Target.x = x;
                Target.y = y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chooses this step's Target; non-player creatures refresh their Map first because
        /// NearestCreature and DistanceTo read it.
        /// </summary>
        public void BeforeStep() {
            if (Disabled) {
                return;
            }
            if (this != Game.Player) {
                UpdateFOV();
            }
            switch (Type) {
                case CreatureType.Zombie:
                    Creature hater = NearestCreature(Attitude.Hate);
                    if (hater != null) {
                        if (hater != Game.Player || !Config.NoTarget) {
                            // A zombie switches to the nearest hated creature when it is closer
                            // than the current target, when the zombie has reached its target, or
                            // when no creature stands on the target cell any more.
                            if (DistanceTo(hater) < DistanceTo(Target.x, Target.y) || (x == Target.x && y == Target.y) || At(Target.x, Target.y) == null) {
                                Target.x = hater.x;
                                Target.y = hater.y;
                            }
                        }
                    }
                    break;
                case CreatureType.Survivor:
                    // Courageous survivors pick targets like zombies do; the others keep no target
                    // and flee in Step instead.
                    if ((Personality & PersonalityType.Courageous) == PersonalityType.Courageous) {
                        Creature enemy = NearestCreature(Attitude.Hate);
                        if (enemy != null && (enemy != Game.Player || !Config.NoTarget)
                            && (DistanceTo(enemy) < DistanceTo(Target.x, Target.y) || (x == Target.x && y == Target.y) || At(Target.x, Target.y) == null)) {
                            Target.x = enemy.x;
                            Target.y = enemy.y;
                        }
                    }
                    else if (Kills > 0 && (Personality & PersonalityType.Courageous) != PersonalityType.Courageous) {
                        Personality |= PersonalityType.Courageous;
                        if (Game.Player.Map.CheckTileFOV(x, y)) {
                            Console.WriteLine("The " + Class + " looks more courageous!");
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs one game tick for the creature; disabled creatures skip all three phases, and
        /// BeforeStep always runs before the timer check.
        /// </summary>
        public void Step() {
            if (Disabled) {
                return;
            }
            BeforeStep();
            if (ActionTimer == 0) {
                switch (Type) {
                    case CreatureType.Zombie:
                        int tx1, ty1;
                        // A fresh path finder is built per step with diagonal cost 1.41 and
                        // CalculateWalkCost as the cell cost, and disposed at the end of the
                        // block.
                        using (TCODPathFinding path = new TCODPathFinding(World.Width, World.Height, 1.41, CalculateWalkCost)) {
                            if (x != Target.x || y != Target.y) {
                                path.ComputePath(x, y, Target.x, Target.y);
                                if (path.GetPathSize() > 0) {
                                    // Only the first point of the path is taken, so the creature
                                    // moves one cell per action and recomputes next time.
                                    path.GetPointOnPath(0, out tx1, out ty1);
                                    MoveTo(tx1, ty1);
                                } else {
                                    // No path to the target: the zombie waits one tick instead of
                                    // moving.
                                    DoAction(1);
                                }
                            } else {
                                // On its target the zombie wanders on one step in three.
                                Meander(3);
                            }
                        }
                        break;
                    case CreatureType.Survivor:
                        int tx, ty;
                        if ((Personality & PersonalityType.Courageous) == PersonalityType.Courageous) {
                            using (TCODPathFinding path = new TCODPathFinding(World.Width, World.Height, 1.41, CalculateWalkCost)) {
                                if (x != Target.x || y != Target.y) {
                                    path.ComputePath(x, y, Target.x, Target.y);
                                    if (path.GetPathSize() > 0) {
                                        path.GetPointOnPath(0, out tx, out ty);
                                        MoveTo(tx, ty);
                                    } else {
                                        DoAction(1);
                                    }
                                } else {
                                    Meander(1);
                                }
                            }
                        } else {
                            // A survivor that is not courageous runs from the nearest feared
                            // creature, which for survivors means undead.
                            Creature other = NearestCreature(Attitude.Fear);
                            if (other != null) {
                                // The angle points from the threat to this creature, so stepping
                                // along it moves away; for a threat at (x-1, y) it is atan2(0, 1)
                                // = 0 and the step is cx = 1.
                                double angle = 180 / Math.PI * Math.Atan2(y - other.y, x - other.x);
                                int cx = 0, cy = 0;
                                // Only exact multiples of 45 degrees match; a threat two cells
                                // left and one up gives about 26.6, rounded to 27, so cx and cy
                                // stay 0 and the move goes to the creature's own cell.
                                switch (Convert.ToInt16(angle)) {
                                    case -135:
                                        cx = -1;
                                        cy = -1;
                                        break;
                                    case -90:
                                        cx = 0;
                                        cy = -1;
                                        break;
                                    case -45:
                                        cx = 1;
                                        cy = -1;
                                        break;
                                    case 0:
                                        cx = 1;
                                        cy = 0;
                                        break;
                                    case 45:
                                        cx = 1;
                                        cy = 1;
                                        break;
                                    case 90:
                                        cx = 0;
                                        cy = 1;
                                        break;
                                    case 135:
                                        cx = -1;
                                        cy = 1;
                                        break;
                                    case 180:
                                        cx = -1;
                                        cy = 0;
                                        break;
                                }
                                // A flight that succeeds costs one tick; a blocked one costs
                                // three, and a threat still adjacent gets attacked first.
                                if (MoveTo(x + cx, y + cy, false)) {
                                    DoAction(1);
                                } else {
                                    if (DistanceTo(other.x, other.y) < 2) {
                                        Attack(other);
                                    }
                                    DoAction(3);
                                }
                            } else {
                                Meander(1);
                            }
                        }
                        break;
                }
            } else {
                // Every step the creature is busy counts one tick off its action time.
                ActionTimer--;
            }
            AfterStep();
        }

        public void AfterStep() {
            if (Disabled) {
                return;
            }
            // Only the player heals over time: 1 HP every MaxHealTimeout steps, capped at MaxHP.
            if (this == Game.Player) {
                HealTimeout = Math.Max(HealTimeout - 1, 0);
                if (HealTimeout == 0) {
                    HP = Math.Min(HP + 1, MaxHP);
                    HealTimeout = MaxHealTimeout;
                }
            }
            // A wounded creature leaves a blood trail on about one step in three.
            if (Bloodied()) {
                if (Game.Randomizer.GetRandomInt(1, 3) == 1)
                    Debris.Create(x, y, DebrisType.Blood);
            }
        }

        /// <summary>
        /// Draws the creature, then for zombies away from their target optionally overlays the full
        /// path in lime and the target cell in yellow.
        /// </summary>
        public new void Draw() {
            base.Draw();
            if (Type == CreatureType.Zombie) {
                if (x != Target.x || y != Target.y) {
                    int tx, ty;
                    if (Config.ShowPaths) {
                        using (RootConsole console = RootConsole.GetInstance()) {
                            using (TCODPathFinding path = new TCODPathFinding(World.Width, World.Height, 1.0, CalculateWalkCost)) {
                                path.ComputePath(x, y, Target.x, Target.y);
                                for (int i = 0; i < path.GetPathSize(); i++) {
                                    path.GetPointOnPath(i, out tx, out ty);
                                    // World coordinates become screen coordinates by subtracting
                                    // the view origin GUI.Window.x/y and adding the window's
                                    // screen offset Left/Top.
                                    console.SetCharBackground(GUI.Window.Left - GUI.Window.x + tx, GUI.Window.Top - GUI.Window.y + ty, ColorPresets.Lime);
                                }
                            }
                        }
                    }
                    if (Config.ShowTargets) {
                        using (RootConsole console = RootConsole.GetInstance()) {
                            console.SetCharBackground(GUI.Window.Left - GUI.Window.x + Target.x, GUI.Window.Top - GUI.Window.y + Target.y, ColorPresets.Yellow, new Background(BackgroundFlag.Screen));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves one melee swing: a natural 20 deals fixed maximum damage, a roll above the
        /// target's ArmorClass deals rolled damage, and anything else misses; death is checked
        /// afterwards in every case.
        /// </summary>
        public void Attack(Creature other) {
            int Roll = AttackRoll();
            if (Roll == -1) {
                XP += 3;
                if (this == Game.Player) {
                    Console.WriteLine("Critical hit! You hit the " + other.Class + " for " + Convert.ToString(WeaponRoll + Str.Modifier()) + " damage!");
                } else if (other == Game.Player) {
                    Console.WriteLine("The " + Class + " hits you for " + Convert.ToString(WeaponRoll + Str.Modifier()) + " damage!");
                } else {
                    // Fights between two non-player creatures are reported only if the player sees
                    // either of them, with unseen parties named as "Something".
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " hits " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + "!");
                    }
                }
                // Critical damage is WeaponRoll plus the Str modifier: 2 + 1 = 3 for the player's
                // Str 13.
                other.HP -= (WeaponRoll + Str.Modifier());
                if (TrackXP) {
                    // With TrackXP a critical also grants 1.5 times its damage, rounded to even: 3
                    // damage gives 4.5 and adds 4.
                    XP += Convert.ToInt16((WeaponRoll + Str.Modifier()) * 1.5);
                }
            }
            else if (Roll > other.ArmorClass) {
                int Damage = DamageRoll();
                XP++;
                if (this == Game.Player) {
                    Console.WriteLine("You hit the " + other.Class + " for " + Damage + " damage!");
                } else if (other == Game.Player) {
                    Console.WriteLine("The " + Class + " hits you for " + Damage + " damage!");
                } else {
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " hits " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + "!");
                    }
                }
                other.HP -= Damage;
                // Ordinary hits spill blood on the attacker's cell; criticals do not.
                Debris.Create(x, y, DebrisType.Blood);
                if (other != Game.Player) {
                    // A creature that takes damage turns toward its attacker when the attacker
                    // is closer than its current target, or that target is reached or unreachable.
                    int AttackerDistance = other.DistanceTo(this), TargetDistance = other.DistanceTo(other.Target.x, other.Target.y);
                    if (AttackerDistance < TargetDistance || TargetDistance == 0) {
                        other.Target.x = x;
                        other.Target.y = y;
                    }
                }
                if (TrackXP) {
                    XP += Damage;
                }
            }
            else {
                if (this == Game.Player) {
                    Console.WriteLine("You miss the " + other.Class + ".");
                } else if (other == Game.Player) {
                    Console.WriteLine("The " + Class + " swings and misses you!");
                } else {
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " swings at " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + ", but misses!");
                    }
                }
            }
            // HP below 1 ends the target; the attacker gains 5 XP and a kill, which is also what
            // later makes a survivor courageous.
            if (other.HP < 1) {
                XP += 5;
                Kills++;
                if (other != Game.Player) {
                    if (this == Game.Player) {
                        Console.WriteLine("You kill the " + other.Class + "!");
                    } else if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " kills " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + "!");
                    }
                    if (TrackXP) {
                        XP += other.Level * 2;
                    }
                    // Other creatures are killed, which disables them and queues them for
                    // CleanupDead; the player's death ends the game unless GodMode is set.
                    other.Kill();
                } else {
                    if (!Config.GodMode) Game.Over();
                }
            }
        }

        /// <summary>
        /// Same roll scheme as against creatures, but an item's defence is a fixed 10 and there is
        /// no XP except on criticals with TrackXP.
        /// </summary>
        public void Attack(Item other) {
            int Roll = AttackRoll();
            if (Roll == -1) {
                if (this == Game.Player) {
                    Console.WriteLine("Critical hit! You hit the " + other.Class + " for " + Convert.ToString(WeaponRoll + Str.Modifier()) + " damage!");
                } else {
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " hits " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + "!");
                    }
                }
                other.HP -= (WeaponRoll + Str.Modifier());
                if (TrackXP) {
                    XP += Convert.ToInt16((WeaponRoll + Str.Modifier()) * 1.5);
                }
            }
            else if (Roll > 10) {
                int Damage = DamageRoll();
                if (this == Game.Player) {
                    Console.WriteLine("You hit the " + other.Class + " for " + Damage + " damage!");
                } else {
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " hits " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + "!");
                    }
                }
                other.HP -= Damage;
            }
            else {
                if (this == Game.Player) {
                    Console.WriteLine("You hit the " + other.Class + ", but fail to damage it!");
                } else {
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " swings at " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + ", but fails to damage it!");
                    }
                }
            }
            if (other.HP < 1) {
                if (this == Game.Player) {
                    Console.WriteLine("You destroy the " + other.Class + "!");
                } else {
                    if (Game.Player.Map.CheckTileFOV(x, y) || Game.Player.Map.CheckTileFOV(other.x, other.y)) {
                        Console.WriteLine((Game.Player.Map.CheckTileFOV(x, y) ? "The " + Class : "Something") + " destroys " + (Game.Player.Map.CheckTileFOV(other.x, other.y) ? "the " + other.Class : "something") + "!");
                    }
                }
                other.Kill();
            }
        }

        /// <summary>
        /// A raw 20 returns -1 as the critical marker before any modifier applies; otherwise the
        /// result is never below 0, so e.g. a roll of 10 with Str 13 gives 11.
        /// </summary>
        public int AttackRoll() {
            int RawRoll = Game.Randomizer.GetRandomInt(1, 20);
            if (RawRoll == 20) {
                return -1;
            }
            return Math.Max(RawRoll + Str.Modifier(), 0);
        }
        public int DamageRoll() {
            // The die runs from 1 to WeaponRoll plus the Str modifier, and at least 1 damage is
            // always dealt.
            return Math.Max(Game.Randomizer.GetRandomInt(1, WeaponRoll) + Str.Modifier(), 1);
        }
        /// <summary>
        /// The critical form returns the fixed maximum, and neither form clamps the result at 1 the
        /// way DamageRoll() does.
        /// </summary>
        public int DamageRoll(bool Critical) {
            if (Critical) {
                return WeaponRoll + Str.Modifier();
            }
            return Game.Randomizer.GetRandomInt(1, WeaponRoll) + Str.Modifier();
        }

        /// <summary>
        /// Leaves a corpse item and a plus-shaped spatter of blood covering the cell and its four
        /// neighbours, then disables and queues the creature.
        /// </summary>
        public new void Kill() {
            base.Kill();
            if (this == Game.Player) {
                Console.WriteLine("You die...");
            }
            Item Corpse = new Item(x, y, ItemType.Corpse);
            if (Type == CreatureType.Survivor) {
                // A survivor corpse carries a timer that ends Config.ZombificationTime seconds
                // from now.
                Corpse.Timer = Time.Seconds + Config.ZombificationTime;
                // The adjectives go onto a stack, so the last one pushed ("fresh" or "zombified")
                // ends up on top.
                Corpse.Adjectives.Push("human");
                Corpse.Adjectives.Push("fresh");
            }
            if (Type == CreatureType.Zombie) {
                Corpse.Adjectives.Push("human");
                Corpse.Adjectives.Push("zombified");
            }
            Debris.Create(x, y, DebrisType.Blood);
            Debris.Create(x + 1, y, DebrisType.Blood);
            Debris.Create(x - 1, y, DebrisType.Blood);
            Debris.Create(x, y + 1, DebrisType.Blood);
            Debris.Create(x, y - 1, DebrisType.Blood);

            Remove();
        }

        /// <summary>
        /// Meant to run outside creature iteration: it empties DeadList, disposing each creature so
        /// its Map is freed and it leaves List.
        /// </summary>
        public static void CleanupDead() {
            while (DeadList.Count > 0) {
                using (Creature victim = DeadList.Dequeue()) {

                    victim.Dispose();

                    // Dispose has already taken the victim out of List, so a true result here
                    // means it was still listed and the loop throws.
                    if (List.Remove(victim)) {
                        throw new Exception("Something went wrong with removing zombies or something, idk.");
                    }
                }
            }
        }

        /// <summary>
        /// Killing is deferred: the creature is only disabled here, and the Contains check keeps it
        /// from being queued twice.
        /// </summary>
        public void Remove() {
            Disabled = true;

            if (!DeadList.Contains(this)) {
                DeadList.Enqueue(this);
            }
        }

        /// <summary>
        /// A tile counts as seen when Map has it in view and it is either within SightRadius
        /// (World.Visibility when that is 0) or lit while the creature is not nearsighted.
        /// </summary>
        public bool CheckTileFOV(int x, int y) {
            return Map.CheckTileFOV(x, y) && (((Calculate.Distance(ToPoint(), new Point(x, y)) <= (SightRadius == 0 ? World.Visibility : Math.Min(SightRadius, World.Visibility)))) || World.Lit(x, y) && !Nearsighted);                
        }

        public void UpdateFOV() {
            UpdateFOV(true, false);
        }
        public void UpdateFOV(bool SolidCreatures) {
            UpdateFOV(true, SolidCreatures);
        }
        /// <summary>
        /// Rebuilds Map from scratch each call: floors open, items by their own flags, the
        /// creature's own cell and its Target cell open, other creatures blocking movement.
        /// </summary>
        public void UpdateFOV(bool TransparentCreatures, bool SolidCreatures) {
            // The map is created lazily at world size and then reused until Dispose frees it.
            if (Map == null) {
                Map = new TCODFov(World.Width, World.Height);
            }
            Map.ClearMap();
            foreach (Terrain terrain in Terrain.List) {
                if (terrain.Type == TerrainType.Floor) {
                    Map.SetCell(terrain.x, terrain.y, true, true);
                }
            }
            foreach (Item item in Item.List) {
                Map.SetCell(item.x, item.y, item.Transparent, item.Solid);
            }
            foreach (Creature critter in Creature.List) {
                if (critter == this) {
                    Map.SetCell(critter.x, critter.y, true, true);
                } else if (AttitudeTowards(critter) == Attitude.Hate) {
                    Map.SetCell(critter.x, critter.y, TransparentCreatures, false);
                } else {
                    Map.SetCell(critter.x, critter.y, TransparentCreatures, SolidCreatures);
                }
            }
            // The target cell is forced open so paths and sight can reach it even if a creature or
            // item stands there.
            Map.SetCell(Target.x, Target.y, true, true);
            // A radius of 0, the player's SightRadius, asks libtcod for unlimited range;
            // CheckTileFOV applies the real limit.
            Map.CalculateFOV(x, y, SightRadius, true, FovAlgorithm.Shadow);
        }

        /// <summary>
        /// Survivors fear the undead unless they are the player or courageous, in which case they
        /// hate them; undead hate survivors; every other pairing, and null, is Neutral or None.
        /// </summary>
        public Attitude AttitudeTowards(Creature other) {
            if (other == null) return Attitude.None;
            switch (Alignment) {
                case Alignments.Survivor:
                    switch (other.Alignment) {
                        case Alignments.Survivor:
                            return Attitude.Neutral;
                        case Alignments.Undead:
                            if (this == Game.Player || (Personality & PersonalityType.Courageous) == PersonalityType.Courageous) {
                                return Attitude.Hate;
                            }
                            return Attitude.Fear;
                        default:
                            return Attitude.Neutral;
                    }
                case Alignments.Undead:
                    switch (other.Alignment) {
                        case Alignments.Survivor:
                            return Attitude.Hate;
                        case Alignments.Undead:
                            return Attitude.Neutral;
                        default:
                            return Attitude.Neutral;
                    }
                default:
                    return Attitude.Neutral;
            }
        }

        /// <summary>
        /// Returns the closest creature this one holds the given attitude toward and can see on its
        /// Map, by path length, or null if there is none; the player is left out when
        /// Config.NoTarget is set.
        /// </summary>
        public Creature NearestCreature(Attitude Attitude) {
            SortedDictionary<int, Creature> critters = new SortedDictionary<int,Creature>();
            foreach (Creature critter in Creature.List) {
                if (AttitudeTowards(critter) == Attitude && Map.CheckTileFOV(critter.x, critter.y) && !critter.Disabled) {
                    if (critter == Game.Player && !Config.NoTarget || critter != Game.Player) {
                        // Keys are path distances, so a second creature at the same distance
                        // throws on Add and is dropped. The first one found at that distance wins.
                        // No path gives 0, so an unreachable creature goes last instead of first.
                        int Distance = DistanceTo(critter);
                        try { critters.Add(Distance > 0 ? Distance : int.MaxValue, critter); } catch (ArgumentException) { }
                    }
                }
            }
            {
                // The SortedDictionary keeps distances in ascending order, so the first value
                // copied out is the nearest creature.
                Creature[] res = new Creature[critters.Count];
                critters.Values.CopyTo(res, 0);
                if (res.Length > 0) {
                    return res[0];
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the first creature in List order on the cell, which may be a disabled one still
        /// waiting for CleanupDead.
        /// </summary>
        public static Creature At(int x, int y) {
            foreach (Creature critter in List) {
                if (critter.x == x && critter.y == y) {
                    return critter;
                }
            }
            return null;
        }
        public static Creature At(int x, int y, CreatureType Type) {
            foreach (Creature critter in List) {
                if (critter.x == x && critter.y == y && critter.Type == Type) {
                    return critter;
                }
            }
            return null;
        }

        /// <summary>
        /// Path length in steps from this creature to the entity, or 0 if there is no path; it
        /// rebuilds Map first, so every call costs a full UpdateFOV.
        /// </summary>
        public int DistanceTo(Entity entity) {
            UpdateFOV();

            bool Transparent, Passable;
            Map.GetCell(entity.x, entity.y, out Transparent, out Passable);
            // The goal cell is made walkable for the search, because the entity standing on it
            // would otherwise block its own path; its old flags are put back afterwards.
            Map.SetCell(entity.x, entity.y, false, true);

            using (TCODPathFinding path = new TCODPathFinding(Map, 1.41)) {
                path.ComputePath(x, y, entity.x, entity.y);

                int result = path.GetPathSize();

                Map.SetCell(entity.x, entity.y, Transparent, Passable);
                return result;
            }
        }
        /// <summary>
        /// Unlike the entity form this does not rebuild Map, so it measures against the map left by
        /// the last UpdateFOV, and Map must already exist.
        /// </summary>
        public int DistanceTo(int x, int y) {
            bool Transparent, Passable;
            Map.GetCell(x, y, out Transparent, out Passable);
            Map.SetCell(x, y, false, true);

            using (TCODPathFinding path = new TCODPathFinding(Map, 1.41)) {
                path.ComputePath(this.x, this.y, x, y);

                int result = path.GetPathSize();

                Map.SetCell(x, y, Transparent, Passable);
                return result;
            }
        }

        /// <summary>
        /// Charges the standard move cost of 10 - Speed ticks, so Speed 10 or more costs nothing
        /// extra.
        /// </summary>
        public void DoAction() {
            DoAction(10 - Speed);
        }
        public void DoAction(int time) {
            ActionTimer += time;
        }

        public void Exert() {
            Exert(1);
        }
        public void Exert(int amount) {
            // Stamina drains for every non-player creature, and for the player only when
            // TrackStamina is on and GodMode is off.
            if (TrackStamina && this == Game.Player && !Config.GodMode || this != Game.Player) {
                Stamina = Math.Max(Stamina - amount, 0);
            }
        }

        public void Rest() {
            Rest(1);
        }
        public void Rest(int amount) {
            Stamina = Math.Min(Stamina + amount, MaxStamina);
        }

        public void Meander() {
            MoveToUntargeted(x - 1 + Game.Randomizer.GetRandomInt(0, 2), y - 1 + Game.Randomizer.GetRandomInt(0, 2));
            DoAction();
        }
        /// <summary>
        /// On one call in Chance the creature tries a random cell in the surrounding 3 by 3, which
        /// can be its own; MoveToUntargeted already charges its own move cost, and the DoAction
        /// here comes on top of it.
        /// </summary>
        public void Meander(int Chance) {
            if (Game.Randomizer.GetRandomInt(1, Chance) == 1) {
                MoveToUntargeted(x - 1 + Game.Randomizer.GetRandomInt(0, 2), y - 1 + Game.Randomizer.GetRandomInt(0, 2));
                DoAction();
            } else {
                DoAction();
            }
        }

        /// <summary>
        /// Cost callback for the path finder: breakable items cost 5, floor costs 1, and everything
        /// else returns 0, which libtcod treats as not walkable.
        /// </summary>
        public float CalculateWalkCost(int to_x, int to_y, int from_x, int from_y) {
            if (Item.At(to_x, to_y) != null && Item.At(to_x, to_y).Breakable) {
                return 5.0f;
            } else if (Terrain.At(to_x, to_y, TerrainType.Floor) != null) {
                return 1.0f;
            } else if (At(to_x, to_y) != null && to_x != Target.x && to_y != Target.y) {
                return 0.0f;
            } else {
                return 0.0f;
            }
        }

        public bool PickUp(Item item) {
            if (this == Game.Player) {
                Console.WriteLine("You pick up the " + item.ToString() + ".");
            } else {
                if (Game.Player.Map.CheckTileFOV(x, y)) {
                    Console.WriteLine("The " + Class + " picks up the " + item.Class + ".");
                }
            }
            // Picking up only sets the item's Owner; the item keeps its map position until Drop
            // places it again.
            item.Owner = this;
            return true;
        }
        /// <summary>
        /// Moves the item one cell directly away from the pusher and lets the pusher follow into
        /// the vacated cell; it always returns true, even when the item could not move.
        /// </summary>
        public bool Push(Item item) {
            // The angle points from the item to the pusher, so the offsets below are reversed: an
            // item at (x+1, y) gives 180 degrees and moves to x+2, with the pusher stepping to
            // x+1.
            double angle = 180 / Math.PI * Math.Atan2(y - item.y, x - item.x);
            int cx = 0, cy = 0;
            switch (Convert.ToInt16(angle)) {
                case -135:
                    cx = 1;
                    cy = 1;
                    break;
                case -90:
                    cx = 0;
                    cy = 1;
                    break;
                case -45:
                    cx = -1;
                    cy = 1;
                    break;
                case 0:
                    cx = -1;
                    cy = 0;
                    break;
                case 45:
                    cx = -1;
                    cy = -1;
                    break;
                case 90:
                    cx = 0;
                    cy = -1;
                    break;
                case 135:
                    cx = 1;
                    cy = -1;
                    break;
                case 180:
                    cx = 1;
                    cy = 0;
                    break;
            }
            // The item only moves if the cell beyond it is free and passable; diagonals off the
            // eight exact angles give a zero offset and leave everything in place.
            if (World.PlaceFree(item.x + cx, item.y + cy) && !World.ImpassableAt(item.x + cx, item.y + cy)) {
                item.x += cx;
                item.y += cy;
                MoveTo(x + cx, y + cy, false);
            }
            return true;
        }
        public bool Drop(Item item) {
            if (this == Game.Player) {
                Console.WriteLine("You drop the " + item.ToString() + ".");
            } else {
                if (Game.Player.Map.CheckTileFOV(x, y)) {
                    Console.WriteLine("The " + Class + " drops up the " + item.Class + ".");
                }
            }
            // Clearing Owner and copying the creature's position puts the item back on the map
            // under the dropper.
            item.Owner = null;
            item.x = x;
            item.y = y;
            return true;
        }

        public bool Bloodied() {
            // Integer halving means MaxHP 10 counts as bloodied at 5 HP or less, and MaxHP 9 at 4
            // or less.
            return HP <= MaxHP / 2;
        }
    }
}
