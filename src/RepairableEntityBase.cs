/*
 * Holds at most one pending repair request, shown as a bubble child, plus health fields used by
 * subclasses. AddRepairCondition creates the bubble through BubbleFactory, IsToolNeeded and
 * SetBubbleHighlight read it, and Repair destroys it, freeing the slot for the next request.
 */
using UnityEngine;

public class RepairableEntityBase : MonoBehaviour
{
    public eToolType[] NeededRepairTools;
    public RepairCondition RepairCondition;

    public float maxHp;
    public float currentHp;

    public Vector3 BubblePosition = new Vector3(0, 1.5f, 0);
    private Transform BubbleHighlight;

    private void Start()
    {
        currentHp = maxHp;
    }

    public void AddRepairCondition(eToolType neededTool)
    {
        // An existing request is never replaced, and a null from the factory, as for Nothing,
        // leaves the slot empty.
        if (RepairCondition != null) return;

        var condition = BubbleFactory.Instance.Create(neededTool);
        if (condition == null) return;

        RepairCondition = condition;

        condition.transform.parent = transform;
        condition.transform.localPosition = BubblePosition;

       
    }

    public void SetBubbleHighlight(bool enable)
    {
        if (RepairCondition == null) return;

        if (enable)
        {
            // The old overlay goes first so at most one exists; the new one is a child of the
            // bubble.
            if (BubbleHighlight != null) Destroy(BubbleHighlight.gameObject);

            BubbleHighlight = BubbleFactory.Instance.CreateBubbleForeground(RepairCondition.transform);
            BubbleHighlight.position = RepairCondition.transform.position;
        }
        else
        {
            if (BubbleHighlight != null)
            {
                Destroy(BubbleHighlight.gameObject);
                BubbleHighlight = null;
            }
        }
    }

    public bool IsToolNeeded(eToolType tool)
    {
        return RepairCondition != null && RepairCondition.ToolType == tool;
    }

    public virtual void Repair()
    {
        Destroy(RepairCondition.gameObject);

        RepairCondition = null;
    }

    public eToolType GetNextNeededTool()
    {
        int length = NeededRepairTools.Length;
        if (length == 0) return eToolType.Nothing;

        // Integer Random.Range excludes its upper bound, so indices 0 to length - 1 can come up.
        int index = Random.Range(0, length);
        return NeededRepairTools[index];
    }
}
