/*
 * Tool subclass whose only behaviour is reporting the Tape type.
 */
using UnityEngine;

public class Tape : ToolBase
{
    public override eToolType Type { get { return eToolType.Tape; } }
}
