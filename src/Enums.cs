/*
 * Names the game's fixed categories: creature presets and kinds, debris, item kinds, input keys,
 * personality traits and terrain kinds.
 */
using System;

namespace ZDay
{
	public enum CreaturePresets
	{
		Player,
		Zombie,
		Survivor
	}
	
	public enum CreatureType
	{
		Player,
		Survivor,
		Zombie,
		Military
	}

	public enum DebrisType
	{
		Blood
	}
	
	public enum ItemType
	{
		Corpse,
		Crate,
		TallCrate,
		BurningBarrel,
		ShinyObject
	}
	
	public enum Key
	{
		None, Accept, Cancel, Quit, ScrollConsoleUp, ScrollConsoleDown, Any, Fullscreen, ForceQuit, East, Northeast, North, Northwest, West, Southwest, South, Southeast, Drop, Fire, Inventory, Pickup, Throw, Wait
	}
	
	/// <summary>
	/// Each trait is a distinct power of two, so several can be combined with bitwise OR and tested
	/// with AND.
	/// </summary>
	[Flags]
	public enum PersonalityType
	{
		None = 0,
		Courageous = 1,
		Psychotic = 2,
		Fearless = 4,
		Selfless = 8,
		Leader = 16,
		Rogue = 32,
		Squeamish = 64,
		Greedy = 128
	}
	
	public enum TerrainType
	{
		None, Floor, Wall
	}
}
