/*
 * Names texture categories: ground, avatar, enemy, spike, thorn, decor, goal, balloon, other.
 */
namespace Physics.Platform
{
    enum TextureState
    {
        Ground,
        Avatar,
        Enemy,
        Spike,
        Thorn,
        Decor,
        Goal,
        Balloon,
        Other
    }
}
