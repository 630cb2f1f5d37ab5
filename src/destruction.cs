using UnityEngine;

// The road block that TrafficBuilder.AddRoadBlocks looks for first: the same road block as ObstacleController.
public class destruction : ObstacleController
{
}
