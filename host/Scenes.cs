// The scenes in build order, as the host registers them (tests build the same scenes through this class).
using UnityEngine;

public static class Scenes
{
    public const string Opening = "Vuforia-1-About", Loading = "Vuforia-2-Loading", Main = "Vuforia-3-Main";

    public static void Register()
    {
        Engine.RegisterScene(0, Opening, BuildOpening);
        Engine.RegisterScene(1, Loading, BuildLoading);
        Engine.RegisterScene(2, Main, BuildMain);
    }

    // the opening screen: its start button calls AboutScreen.OnStartAR
    public static void BuildOpening()
    {
        new GameObject("AboutScreen").AddComponent<AboutScreen>();
    }

    // the loading screen: its spinner, ad_mat and bak_plane come as placeholders
    public static void BuildLoading()
    {
        new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
    }

    // the main scene: see MainScene
    public static void BuildMain()
    {
        MainScene.Build();
    }
}
