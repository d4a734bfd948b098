using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    /// <summary>
    /// The game itself: the board, the paddles, the balls and everything that falls or flies,
    /// from the first level until the game is over, won or, in a play-test, back to the editor.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        ContentManager content;
        /// <summary>
        /// Whether the game goes on from a saved game that LoadGame has read.
        /// </summary>
        bool saveGame;

        public GameplayScreen(bool saveGame)
        {
            this.saveGame = saveGame;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads the graphics and the mode's levels, then starts the game and its first round.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Resources.Textures.Load(content);

            switch (GameObjects.gameMode)
            {
                case GameMode.arcade:
                case GameMode.coOp:
                    Levels.LoadArcadeBoards();
                    break;
                case GameMode.custom:
                case GameMode.customCoOp:
                    Levels.ClearBoards();
                    for (int slot = 0; slot < 10; slot++)
                    {
                        SerialBoard customBoard = GameTasks.LoadBoard(slot, false);
                        if (customBoard != null && customBoard.bricks.Count > 0)
                            Levels.AddBoard(customBoard);
                    }
                    break;
            }

            GameTasks.NewGame(saveGame);
            // A play-test keeps the editor's board; a resumed game got its board from NewGame.
            if (!saveGame && GameObjects.gameMode != GameMode.playTest)
                GameObjects.board = Levels.GetBoard(0);
            GameTasks.NewRound();

            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            int i = (int)ControllingPlayer;
            bool gamePadDisconnected = !input.CurrentGamePadStates[i].IsConnected && input.GamePadWasConnected[i];

            // Pauses on the pause button, or when the pad that was playing is unplugged.
            if (input.IsPauseGame(null) || gamePadDisconnected)
            {
                if (!ScreenManager.ContainsScreen("Aardvark.PauseMenuScreen"))
                    ScreenManager.AddScreen(new PauseMenuScreen(false, gamePadDisconnected));
                return;
            }

            if (GameObjects.levelBeat)
            {
                GameTasks.LevelEnd(input);
                return;
            }

            PlayerIndex playerIndex;
            if (!input.IsButtonDown(Buttons.A, null, out playerIndex) && !input.IsKeyDown(Keys.Space, null, out playerIndex))
                GameObjects.waitToReleaseButton = false;

            foreach (Players.Player player in GameObjects.players)
                player.HandleInput(input);
        }

        /// <summary>
        /// Runs one frame of play while no other screen has the focus.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsActive)
                return;

            foreach (Players.Player player in GameObjects.players)
                player.Update();

            foreach (Ball ball in GameObjects.balls.ToArray())
                ball.Update();
            Recycle(GameObjects.balls, Recycler.balls, ball => ball.dead);

            foreach (PowerUp powerUp in GameObjects.powerUps.ToArray())
                powerUp.Update();
            Recycle(GameObjects.powerUps, Recycler.powerUps,
                powerUp => !powerUp.active || powerUp.rectangle.Top > Utility.SafeArea.fullScreen.Bottom);

            foreach (PewPewPew pewPewPew in GameObjects.pewPewPews.ToArray())
                pewPewPew.Update();
            Recycle(GameObjects.pewPewPews, Recycler.pewPewPews, pewPewPew => pewPewPew.dead);

            foreach (Explosion explosion in GameObjects.explosions.ToArray())
                explosion.Update();
            Recycle(GameObjects.explosions, Recycler.explosions, explosion => explosion.destroy);

            foreach (ExplosionDelay explosionDelay in GameObjects.explosionDelays.ToArray())
            {
                explosionDelay.Update();
                if (explosionDelay.done)
                    GameTasks.BrickCollide(GameTasks.GetBoardDrawX(explosionDelay.x), explosionDelay.x, explosionDelay.y, false, false);
            }
            Recycle(GameObjects.explosionDelays, Recycler.explosionDelays, explosionDelay => explosionDelay.done);

            // The switch blocks change places when the countdown that a hit started runs out.
            if (GameObjects.switchCountDown > 0)
            {
                GameObjects.switchCountDown--;
                if (GameObjects.switchCountDown == 0)
                    GameObjects.switchBlocks = !GameObjects.switchBlocks;
            }

            Regen.update();
            VibratorManager.Update();

            if (GameObjects.score > GameObjects.nextScore)
            {
                GameObjects.powerUps.Add(Recycler.newPowerUp(Utility.Randomizer.Int(Levels.gridWidth - 1), 0, PowerUps.xtraLife));
                GameObjects.nextScore += Constants.BONUS_ITEM_INCREMENT;
            }

            // A life is lost when every ball is gone, apart from those still in their cases.
            if (!GameObjects.levelBeat && !GameObjects.gameOverMan &&
                !GameObjects.balls.Exists(ball => !ball.dead && !ball.encased))
            {
                GameObjects.diedOnLevel = true;
                Regen.reset();
                GameTasks.KillPlayer();
            }

            if (GameObjects.gameOverMan)
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new HighScoreScreen());
            else if (GameObjects.returnToEditor)
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new EditorScreen());
        }

        /// <summary>
        /// Moves the finished objects from a live list back to their Recycler pool.
        /// </summary>
        static void Recycle<T>(List<T> live, List<T> pool, Predicate<T> finished)
        {
            pool.AddRange(live.FindAll(finished));
            live.RemoveAll(finished);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);

            GameTasks.TileFill(spriteBatch, Resources.Textures.background);
            // Drawing the board also decides whether the level is beaten, so it runs every frame.
            GameTasks.DrawBoard(spriteBatch);

            foreach (Ball ball in GameObjects.balls)
            {
                if (!ball.dead && !ball.inactive)
                    GameTasks.DrawWithShadow(spriteBatch, ball.texture, ball.rectangle, Color.White, .7f + ball.depth);
            }

            foreach (Players.Player player in GameObjects.players)
                player.Draw(spriteBatch);

            foreach (PowerUp powerUp in GameObjects.powerUps)
                GameTasks.DrawWithShadow(spriteBatch, powerUp.texture, powerUp.rectangle, powerUp.color, .8f + powerUp.depth);

            foreach (PewPewPew pewPewPew in GameObjects.pewPewPews)
                GameTasks.Draw(spriteBatch, Resources.Textures.pewPewPew, pewPewPew.rectangle, Color.White, .65f);

            foreach (Explosion explosion in GameObjects.explosions)
                GameTasks.Draw(spriteBatch, Resources.Textures.explosion, explosion.sourceRectangle, explosion.rectangle, Color.White, .95f, explosion.rotation);

            GameTasks.DrawScoreBoard(spriteBatch);

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
