/*
 * Tool subclass whose only behaviour is reporting the TentacleRepellant type.
 */
using UnityEngine;

public class TentacleRepellant : ToolBase
{
    public override eToolType Type { get { return eToolType.TentacleRepellant; } }
}
