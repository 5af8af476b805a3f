/*
 * Trigger zone that passes an entering transform to its PhysicalWalker's ladder handlers, releases
 * it on exit and tracks this in inUse. The entering object must carry a PhysicalWalker.
 */
using UnityEngine;

public class Ladder : TriggerableObject
{
    bool inUse;

    protected override void OnEnter(Transform other)
    {
        Attach(other.transform);
    }

    protected override void OnExit(Transform other)
    {
        Detach(other.transform);
    }

    void Attach(Transform player)
    {
        player.GetComponent<PhysicalWalker>().OnLadderEnter(transform);
        inUse = true;
    }

    void Detach(Transform player)
    {
        player.GetComponent<PhysicalWalker>().OnLadderExit();
        inUse = false;
    }
}
