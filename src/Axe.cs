using UnityEngine;

/// <summary>
/// Axe tool. Type is compared with a condition's ToolType.
/// </summary>
public class Axe : ToolBase
{
    public override eToolType Type{ get { return eToolType.Axe; } }
    // Start is called before the first frame update
    void Start()
    {
        
    }

}
