/*
 * Bubble component naming the tool type that clears a repairable's request.
 */
using UnityEngine;

[System.Serializable]
public class RepairCondition : MonoBehaviour
{
    public eToolType ToolType;
    public int Amount = 1;
}
