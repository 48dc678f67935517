/*
 * Names six game modes, among them play, pause, menu, edit and cut scene.
 */
namespace Physics
{
    enum GameState
    {
        Play,
        Pause,
        Menu,
        Edit,
        LevelSelect,
        CutScene
    }
}
