/*
 * Adds a private Vector3 velocity field to the partial StormVFXTerrainDemoCamera class.
 */
using UnityEngine;

public partial class StormVFXTerrainDemoCamera
{
    Vector3 velocity;
}
