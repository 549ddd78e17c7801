using UnityEngine;

public class PhotonNetworkManager : MonoBehaviour
{
    public static PhotonNetworkManager Instance;

    // True in a game against the AI.
    public bool AI;

    private void Awake()
    {
        Instance = this;
    }
}
