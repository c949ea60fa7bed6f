using UnityEngine;

/// <summary>
/// Creates asset instances from the editor menu; the values are properties, not fields, so Unity
/// does not serialize them into the asset.
/// </summary>
[CreateAssetMenu(fileName = "MovementConfig", menuName = "GameConfiguration/PlayerMovement", order = 1)]
public class MovementConfig : ScriptableObject
{
    public float SpeedMoving { get; set; }
    public float SpeedRunning { get; set; }

}
