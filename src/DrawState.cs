/*
 * Names an inactive state plus background, sprite and polygon drawing passes.
 */
namespace Physics {
    public enum DrawState {
        Inactive,
        BackgroundPass,
        SpritePass,
        PolygonPass
    }
}
