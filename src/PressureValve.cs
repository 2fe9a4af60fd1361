/*
 * Tool subclass whose only behaviour is reporting the PressureValve type.
 */
using UnityEngine;

public class PressureValve : ToolBase
{
    public override eToolType Type { get { return eToolType.PressureValve; } }
}
