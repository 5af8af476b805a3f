using UnityEngine;

/// <summary>
/// No instance fields; checkpoint lives on the type, not on any component instance.
/// </summary>
public class StatsObject : MonoBehaviour
{

    //Static value, so we can be sure every "level" reads the same checkpoint
    public static int checkpoint = 0;

}
