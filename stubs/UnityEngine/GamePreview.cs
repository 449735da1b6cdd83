// Stand-in for the game's preview renderer: there is no renderer here, so the texture stays blank.
using UnityEngine;

public static class GamePreview
{
    public static void RenderVehiclePreview(GameObject prefab, int variant, Texture2D target) { }

    public static void RenderSkinPreview(GameObject actors, Texture2D target) { }
}
