// Stand-in for the Kamcord video plug-in: never recording.
public static class Kamcord
{
    public static bool IsRecording()
    {
        return false;
    }
}
