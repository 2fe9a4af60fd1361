using System;

/// <summary>
/// Unity saves these as integers, so reordering members changes stored values.
/// </summary>
[Serializable]
public enum eToolType
{
	PressureValve,
	Tape,
	Axe,
	TentacleRepellant,
	WD41,
	Nothing
}
