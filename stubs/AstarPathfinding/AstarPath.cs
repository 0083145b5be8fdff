// Stand-in for A* Pathfinding Project (AstarPath): the scene's pathfinding object; Scan builds no graph and only raises OnPostScan.
using System;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public static Action<AstarPath> OnPostScan;

    private void Awake()
    {
        active = this;
    }

    public void Scan()
    {
        OnPostScan?.Invoke(this);
    }
}
