/*
 * Snaps this transform to target's position in LateUpdate, after that frame's Update movement.
 */
using UnityEngine;

public class StormVFXTerrainDemoFollowTargetPosition : MonoBehaviour
{
    public Transform target;
    
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void LateUpdate()
    {
        transform.position = target.position;
    }
}
