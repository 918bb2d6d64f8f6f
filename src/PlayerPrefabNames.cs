/// <summary>
/// String keys for the music and sound volume settings.
/// </summary>
public class PlayerPrefabNames {
    public const string musicVol = "musicVol";
    public const string soundVol = "soundVol";
}
