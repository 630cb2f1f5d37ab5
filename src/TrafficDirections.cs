using UnityEngine;

// Direction of the traffic: a game mode (MenuManager.SelectGameMode parses these names) and the way
// each traffic car drives. NormalWay is a car going the player's way, as OneWay.
public enum TrafficDirections
{
    OneWay, TwoWay, WrongWay, NormalWay = OneWay
}
