/*
 * A usable object: OnUsed runs Action, which notifies defaultListeners, then sends OnUsedDone back
 * to the user. useMessage holds the prompt text.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
    public string useMessage = string.Empty;
    public Sender defaultListeners = new Sender();

    public virtual void Action()
    {
        defaultListeners.Send(this);
    }

    public virtual void OnUsed(MonoBehaviour user)
    {
        Action();
        user.SendMessage("OnUsedDone");
    }

    public string GetMessage()
    {
        return useMessage;
    }

    public void SetMessage(string message)
    {
        useMessage = message;
    }
}
