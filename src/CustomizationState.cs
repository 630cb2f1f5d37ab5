/*
 * Enumerates the car parts that customization can target, body through tire.
 */
using UnityEngine;

public enum CustomizationState
{
    Body, Glass, Rim, Engine, Steering, Tire
}
