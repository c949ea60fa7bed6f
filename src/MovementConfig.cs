using UnityEngine;

/// <summary>
/// Creates asset instances from the editor menu; the speeds are public fields, so Unity serializes
/// them into the asset.
/// </summary>
[CreateAssetMenu(fileName = "MovementConfig", menuName = "GameConfiguration/PlayerMovement", order = 1)]
public class MovementConfig : ScriptableObject
{
    public float SpeedMoving;
    public float SpeedRunning;

}
