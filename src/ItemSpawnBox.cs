/*
 * Hands out a new instance of its tool prefab on every Activate.
 */
using UnityEngine;

public class ItemSpawnBox : MonoBehaviour
{
    public ToolBase ToolPrefab;

    public ToolBase Activate()
    {
        return Instantiate(ToolPrefab);
    }
}
