/*
 * Alternates between two states on each use. Each use swaps the prompt text and, through the
 * overridden Action, changes which listener set is notified.
 */
using UnityEngine;

public class InteractiveObjectToggle : InteractiveObject
{
    private bool toggle = false;
    public string defaultUseMessage = string.Empty;
    public string secondaryUseMessage = string.Empty;
    public Sender secondaryListeners = new Sender();

    public override void OnUsed(MonoBehaviour user)
    {
        if (toggle == false)
        {
            useMessage = secondaryUseMessage;
            
        }
        else
        {
            useMessage = defaultUseMessage;
        }

        // toggle flips before Action runs, so the first use notifies defaultListeners and shows
        // secondaryUseMessage.
        toggle = !toggle;
        base.OnUsed(user);
    }

    public override void Action()
    {
        if (toggle == true)
        {
            defaultListeners.Send(this);
        }
        else
        {
            secondaryListeners.Send(this);
        }
    }
}
