/*
 * Steps through a list of environment stages as the run's distance grows. A switch happens when
 * the distance covered since the last switch exceeds the next stage's AfterDistance; that stage
 * becomes Current, and the list wraps to the first entry after the last. Other code reaches the
 * component through the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnvironmentChange
{
    public int StartTrackPrefebIndex;
    public int EndTrackPrefebIndex;
    public float AfterDistance = 10000;
    public ObstacleModes ObstacleMode;
    public int ObstaclesDensity = 1;
    public int StartObstacleIndex;
    public int EndObstacleIndex;
}

public class EnvironmentManager : MonoBehaviour 
{
    [HideInInspector]
    public static EnvironmentManager Instance;
    public List<EnvironmentChange> EnvironmentChanges;

    private int currentIndex = 0;
    private int nextIndex = 0;

    private float startDistance = 0;
    private Overtake_GameManager gameManager;

    public EnvironmentChange Current
    {
        get
        {
           return EnvironmentChanges[currentIndex];
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        gameManager = Overtake_GameManager.GetInstance();
    }


    void Update()
    {
        if (EnvironmentChanges == null)
        {
            return;
        }
        if (EnvironmentChanges.Count == 0)
        {
            return;
        }
        // nextIndex starts at 0, so the first entry's AfterDistance (default 10000) gates the
        // first switch, which reselects entry 0 and only then advances.
        if ((gameManager.TotalDistance - startDistance) > EnvironmentChanges[nextIndex].AfterDistance)
        {
            currentIndex = nextIndex;
            nextIndex = currentIndex + 1;
            if (nextIndex == EnvironmentChanges.Count)
            {
                nextIndex = 0;
            }
            startDistance = gameManager.TotalDistance;
        }
    }
}
