namespace Aardvark
{
    /// <summary>
    /// The kinds of game.
    /// </summary>
    public enum GameMode { arcade, coOp, custom, customCoOp, playTest }

    /// <summary>
    /// The level-end bonus multiplies by the value plus one, and power-ups fall 0.5 px a frame
    /// faster for each step.
    /// </summary>
    public enum Difficulty { Easy, Normal, Hard }

    /// <summary>
    /// One high score table for each arcade and co-op difficulty.
    /// </summary>
    public enum HighScoreMode { arcadeEasy, arcadeNormal, arcadeHard, coOpEasy, coOpNormal, coOpHard }

    /// <summary>
    /// Pickup kinds. A random pickup rolls 0 to 8, so random must stay last and xtraLife at 8.
    /// </summary>
    public enum PowerUps { points, threeBall, fiveBall, nineBall, gunPaddle, powerBall, slowBall, widePaddle, xtraLife, random }

    /// <summary>
    /// Every sound effect that Resources.Audio loads. Names starting "v_" are voice lines.
    /// </summary>
    public enum SoundEffects
    {
        paddleBonk, paddleWarp, paddleGrow, ballHitBlock, ballHitMetal, ballHitWall, ballHitGlass,
        switchBlock, explosion, pew, powerUp, extraLife, menu, select, cancel, error, cursor, erase, undo,
        v_3ball, v_5ball, v_9ball, v_Begin, v_BombBall, v_ExtraLife, v_Guns, v_InvalidLevel,
        v_LevelComplete, v_MegaBeam, v_Perfect, v_Points, v_SlowBall, v_WidePaddle, v_Welcome
    }

    /// <summary>
    /// The loudest setting of the music, sound and voice volumes.
    /// </summary>
    public enum SoundEffectVolume { max = 4 }

    /// <summary>
    /// The menus that MainMenuScreen can show.
    /// </summary>
    public enum MenuType { main, arcade, custom, arcadeSingle, arcadeCoOp, customSingle, customCoOp }

    /// <summary>
    /// Whether the file menu saves the editor's level into a slot or loads one from it.
    /// </summary>
    public enum FileSelectMode { save, load }

    /// <summary>
    /// Describes the screen transition state.
    /// </summary>
    public enum ScreenState { TransitionOn, Active, TransitionOff, Hidden }

    /// <summary>
    /// A shot fired by a boss. Nothing fires one yet; the list of them is only cleared.
    /// </summary>
    public class BossShot
    {
    }
}
