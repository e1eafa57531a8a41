/// <summary>
/// Static shared state, filled by GameLoop: the loop and manifesto in Awake, the time steps each
/// Update.
/// </summary>
public static class StateDispatcher
{
    public static float timeStep;
    public static float scaledtimeStep;
    public static GameLoop gameLoop;
    public static WorldObjectManifesto worldObjectManifesto;
}
