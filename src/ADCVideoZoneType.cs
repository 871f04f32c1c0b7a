/// <summary>
/// Explicit values fix each zone type's number.
/// </summary>
public enum ADCVideoZoneType
{
	/// <summary>
	/// No zone type.
	/// </summary>
	None = 0,
	
    /// <summary>
    /// This is a video/interstitial zone type.
    /// </summary>
    Interstitial = 1,

    /// <summary>
    /// This is a v4vc zone type.
    /// </summary>
    V4VC = 2,
}
