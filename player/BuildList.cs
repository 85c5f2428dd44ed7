/*
 * Registers every scene of the game with Host by name, paired with the component types its root
 * objects get; Program calls Register before Host.SetPaths and Host.LoadFirstScene.
 */
using UnityEngine;

/// <summary>
/// The scenes of the build, in build order, each with the component types of its root objects.
/// </summary>
public static class BuildList
{
    public static void Register()
    {
        Host.RegisterScene("LaunchPage", typeof(LaunchPageManager));
        // HomePage is the only scene with two types, so its root gets both a HomePageManager and a
        // LogoController.
        Host.RegisterScene("HomePage", typeof(HomePageManager), typeof(LogoController));
        Host.RegisterScene("LoadingPage", typeof(LoadingPageManager));
        Host.RegisterScene("StoryPage", typeof(StoryPageManager));
        Host.RegisterScene("MapPage", typeof(MapPageManager));
        // Level scene names are lower case, unlike the page scenes, so Loading.Create and other
        // scene loads must use this exact spelling.
        Host.RegisterScene("level1", typeof(Level1PageManager));
        Host.RegisterScene("level2", typeof(Level2PageManager));
        Host.RegisterScene("level3", typeof(Level3PageManager));
        Host.RegisterScene("level4", typeof(Level4PageManager));
        Host.RegisterScene("level5", typeof(Level5PageManager));
        Host.RegisterScene("level6", typeof(Level6PageManager));
        Host.RegisterScene("level7", typeof(Level7PageManager));
        Host.RegisterScene("level8", typeof(Level8PageManager));
        Host.RegisterScene("EndPage", typeof(EndPageManager));
    }
}
