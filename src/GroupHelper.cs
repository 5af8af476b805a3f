/*
 * Builds hidden groups of transforms. Group makes a new parent at the last transform's pose, moves
 * all given transforms under it, and adds a GroupHelper that hides and locks the whole subtree.
 * Open and Close toggle those flags on every descendant, and Attach and Detach move single
 * children in or out with matching flags.
 */
using UnityEngine;

public class GroupHelper : MonoBehaviour
{
    static public void Group(Transform[] transforms)
    {
        // The last array element supplies the group's position, rotation and parent, so an empty
        // array throws here.
        Transform parent = transforms[transforms.Length - 1];
        GameObject group = new GameObject();
        group.transform.position = parent.position;
        group.transform.rotation = parent.rotation;
        group.transform.parent = parent.parent;
        group.name = "Group";

        foreach (Transform t in transforms)
        {
            t.parent = group.transform;
        }

        GroupHelper helper = group.AddComponent<GroupHelper>();
        helper.Close();
    }

    public void Close()
    {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms)
        {
            t.gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
        }
    }

    public void Open()
    {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms)
        {
            t.gameObject.hideFlags = HideFlags.None;
        }
    }

    public void Attach(Transform child)
    {
        child.parent = transform;
        child.gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
    }

    public void Detach(Transform child)
    {
        child.gameObject.hideFlags = HideFlags.None;
        child.parent = null;
    }
}
