/*
 * Stores two flags and a server type in an asset created through the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "TCG/Project Config", fileName = "Project Config")]
public class ProjectConfig : ScriptableObject{
    public bool forceJapanese = false;
    public bool IsTestnet = false;
    public ServerType ServerStatus;
}
