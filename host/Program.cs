// The start: registers the scenes, puts the expiry check into the main scene and runs frames at a device's pace until Application.Quit.
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Servers.Register();
        Scenes.Register(() => new GameObject("LaunchAppRestriction").AddComponent<LaunchAppRestriction>());
        Engine.LoadScene(ProductInfo.Instance.mainScene);
        var clock = Stopwatch.StartNew();
        for (long frame = 1; !Engine.QuitRequested; frame++)
        {
            Engine.Step();
            long ahead = (long)(frame * Engine.FrameTime * 1000) - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
    }
}
