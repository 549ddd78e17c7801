using System;
using UnityEngine;

public partial class StormVFXTerrainDemoCamera : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float height = 2f;
    [Space] public float acceleration = 10f;
    public float deceleration = 5f;

    void Start()
    {
        
    }

    /// <summary>
    /// Hover camera: moves on the arrow axes, easing toward moveSpeed, while staying height above
    /// the ground.
    /// </summary>
    void Update()
    {
        //Get the horizontal and vertical axis.
        //By default they are mapped to the arrow keys.
        //The value is in the range -1 to 1
        Vector2 input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        bool hasInput = input != Vector2.zero;

        //Calculate target velocity
        Vector3 targetVelocity = Vector3.zero;

        //Get ground height at current position
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit))
        {
            // Vertical correction to reach ground plus height. Ground at 10, height 2, camera at
            // 11 gives +1. If the ray misses, y stays 0.
            targetVelocity.y = hit.point.y + height - transform.position.y;
        }

        if (hasInput)
        {
            targetVelocity += transform.right * input.x;
            targetVelocity += transform.forward * input.y;

            // Normalizing includes the vertical correction, so climbing shares the moveSpeed
            // budget with horizontal travel.
            targetVelocity.Normalize();
            targetVelocity *= moveSpeed;

            // MoveTowards limits change to acceleration per second; with 10 and a 0.02 s frame,
            // that is 0.2 per frame.
            velocity = Vector3.MoveTowards(velocity, targetVelocity, Time.deltaTime * acceleration);
        }
        else
        {
            velocity = Vector3.MoveTowards(velocity, targetVelocity, Time.deltaTime * deceleration);
        }

        Vector3 frameMovement = velocity * Time.deltaTime;
        transform.position += frameMovement;
    }
}
