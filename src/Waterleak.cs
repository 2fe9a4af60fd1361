using UnityEngine;

/// <summary>
/// Uses only the base repairable behaviour. Nothing here changes its health after Start sets it
/// to max.
/// </summary>
public class Waterleak : RepairableEntityBase
{
    // Start is called before the first frame update
    void Start()
    {
        currentHp = maxHp;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
