/*
 * On the first trigger entry with a non-empty Event, plays the pickup sound, hides the item, adds
 * the Event item to the entering object's PlayerLogic, and marks itself used.
 */
using UnityEngine;

public class ItemPickup : TriggerableObject
{
    public GameObject item;
    public AudioClip pickupSound;
    public string Event = string.Empty;
    protected bool used;

    protected override void OnEnter(Transform other) 
    {
        if (used == false)
        {
            if (Event != string.Empty)
            {
                HandleItem(other, Event);
            }
        }
    }

    protected override void OnExit(Transform other) { }

    private void HandleItem(Transform player, string name)
    {
        Sound.PlaySound(this.gameObject, pickupSound);
        this.item.SetActiveRecursively(false);
        player.GetComponent<PlayerLogic>().AddItem(Event);
        used = true;
    }
}
