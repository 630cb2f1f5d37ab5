using UnityEngine;

// What TrafficBuilder puts on the track: traffic cars, or road blocks (AddRoadBlocks).
public enum ObstacleModes
{
    NPCTraffic, RoadBlocks
}
