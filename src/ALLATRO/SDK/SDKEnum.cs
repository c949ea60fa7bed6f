namespace ALLATRO.SDK
{
    public class SDKEnum
    {
        /// <summary>
        /// The platform that a player signs in with; its number is what the server receives.
        /// </summary>
        public enum Provider
        {
            Google,
            Facebook
        }
    }
}
