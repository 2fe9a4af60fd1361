using System;

[Serializable]
public enum eToolType
{
	/// <summary>
	/// Zero is the enum's default, so an unassigned field reads as Nothing.
	/// </summary>
	Nothing = 0,
	PressureValve = 1,
	Tape = 2,
	Axe = 3,
	TentacleRepellant = 4,
	WD41 = 5
}
