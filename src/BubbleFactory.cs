/*
 * Acts as a scene-wide singleton that instantiates repair-request bubble prefabs and their
 * highlight overlays for repairable entities. Awake stores the most recently woken instance, so
 * Create and CreateBubbleForeground are reached through Instance only after a factory has woken.
 */
using UnityEngine;

public class BubbleFactory : MonoBehaviour
{
    public RepairCondition PrefabPressurValue;
    public RepairCondition PrefabTape;
    public RepairCondition PrefabAxe;
    public RepairCondition PrefabTentacleRepellant;
    public RepairCondition PrefabWD41;
    public Transform BubbleBackground;

    private static BubbleFactory _instance;

    public static BubbleFactory Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Maps a tool type to a fresh copy of its bubble prefab; Nothing and any unlisted type yield
    /// null, which RepairableEntityBase treats as no request.
    /// </summary>
    public RepairCondition Create(eToolType toolType)
    {
        switch (toolType)
        {
            case eToolType.PressureValve:
                return Instantiate(PrefabPressurValue);
            case eToolType.Tape:
                return Instantiate(PrefabTape);
            case eToolType.Axe:
                return Instantiate(PrefabAxe);
            case eToolType.TentacleRepellant:
                return Instantiate(PrefabTentacleRepellant);
            case eToolType.WD41:
                return Instantiate(PrefabWD41);
            case eToolType.Nothing:
                return null;
            default:
                return null;
        }
    }

    public Transform CreateBubbleForeground(Transform parent)
    {
        return Instantiate(BubbleBackground, parent);
    }
}
