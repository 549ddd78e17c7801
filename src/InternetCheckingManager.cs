/*
 * Keeps one object alive across scene loads and, in Start, gets a ConnectionTester on that object
 * pointed at a fixed host.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InternetCheckingManager : MonoBehaviour
{
    public static InternetCheckingManager Instance;

    public ConnectionTester _connectionTester;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Duplicates from later scene loads are destroyed, keeping the first instance.
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        _connectionTester = ConnectionTester.GetInstance(gameObject).ipToTest("www.google.com");
    }
}
