/*
 * Tool subclass whose only behaviour is reporting the WD41 type.
 */
using UnityEngine;

public class WD41 : ToolBase
{
    public override eToolType Type { get { return eToolType.WD41; } }
}
