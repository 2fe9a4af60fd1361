using UnityEngine;

/// <summary>
/// Tentacle that requests a bubble when activated and switches itself off when repaired; OnDisable
/// destroys any leftover bubble so each activation starts with a fresh request.
/// </summary>
public class Tentaclearm : RepairableEntityBase
{
    public override void Repair()
    {
        base.Repair();
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (RepairCondition == null) AddRepairCondition(GetNextNeededTool());
    }

    private void OnDisable()
    {
        if (RepairCondition != null)
        {
            Destroy(RepairCondition.gameObject);
            RepairCondition = null;
        }
    }
}
