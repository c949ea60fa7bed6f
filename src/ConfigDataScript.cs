/// <summary>
/// Static, writable tuning values for turn and offset angles, camera and brain size, fake distance
/// and effect size.
/// </summary>
public class ConfigDataScript {

	#region ConfigData
	public static float TURN_ANGLE = 230.0f;
	public static float OFFSET_ANGLE = 0.03f;
	public static float DEFAULT_SIZE_CAMERA = 4.05f;
	public static float DEFAULT_SIZE_BRAIN = 0.5f;
	public static float RATIO_ANGLE = 0.2f;
	public static double DISTANCE_FAKE = 0.15;
	public static float SIZE_EFFECT = 2.0f;

	#endregion

}
