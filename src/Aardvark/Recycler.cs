/*
 * Object pools for balls, explosions, delayed explosions, PewPewPew objects and power-ups. Each
 * new method takes the first instance in its list, removes it and reinitializes it through init,
 * or constructs a new object when the list is empty. The lists are public, and this class only
 * ever removes from them.
 */
namespace Aardvark
{
    #region using
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Aardvark.Players;
    #endregion

    public static class Recycler
    {
        /// <summary>
        /// Instances are taken from index 0, so RemoveAt shifts the rest down and they are reused
        /// oldest first.
        /// </summary>
        public static List<Ball> balls = new List<Ball>();
        public static List<Explosion> explosions = new List<Explosion>();
        public static List<ExplosionDelay> explosionDelays = new List<ExplosionDelay>();
        public static List<PewPewPew> pewPewPews = new List<PewPewPew>();
        public static List<PowerUp> powerUps = new List<PowerUp>();

        #region Ball
        /// <summary>
        /// Defaults to position (500, 500) with a spawn delay and no launching player.
        /// </summary>
        public static Ball newBall()
        {
            return getBall(new Vector2(500, 500), true, null);
        }

        /// <summary>
        /// Uses the given position, still with a spawn delay and no launching player.
        /// </summary>
        public static Ball newBall(Vector2 position)
        {
            return getBall(position, true, null);
        }

        public static Ball newBall(Vector2 position, bool spawnDelay, Player launchPlayer)
        {
            return getBall(position, spawnDelay, launchPlayer);
        }

        /// <summary>
        /// Makes a copy of an existing ball. A pooled instance gets the position, motion, dead,
        /// power, encasing, spawn and Y-adjustment fields copied, plus a fresh random depth. With
        /// an empty pool the Ball(Ball) constructor is used instead.
        /// </summary>
        public static Ball newBall(Ball ball)
        {
            if (balls.Count > 0)
            {
                Ball returnBall = balls[0];
                balls.RemoveAt(0);
                returnBall.position = ball.position;
                returnBall.velocity = ball.velocity;
                returnBall.speed = ball.speed;
                returnBall.dead = ball.dead;
                returnBall.powerBall = ball.powerBall;
                returnBall.encased = ball.encased;
                returnBall.encasedX = ball.encasedX;
                returnBall.encasedY = ball.encasedY;
                returnBall.spawnCounter = ball.spawnCounter;
                returnBall.velocityYadjustment = ball.velocityYadjustment;
                returnBall.depth = Utility.Randomizer.Float(.001f, .0000001f);
                return returnBall;
            }
            else
            {
                return new Ball(ball);
            }
        }

        /// <summary>
        /// The shared path for the three non-copy overloads. A reused ball goes through init with
        /// the same arguments a new one is constructed with.
        /// </summary>
        private static Ball getBall(Vector2 position, bool spawnDelay, Player launchPlayer)
        {
            if (balls.Count > 0)
            {
                Ball returnBall = balls[0];
                balls.RemoveAt(0);
                returnBall.init(position, spawnDelay, launchPlayer);
                return returnBall;
            }
            else
            {
                return new Ball(position, spawnDelay, launchPlayer);
            }
        }
        #endregion

        #region Explosion
        /// <summary>
        /// A reused explosion resets its frame, position, rotation and destroy flag in init and
        /// plays its sound again, just as a new one does.
        /// </summary>
        public static Explosion newExplosion(int x, int y, int width, int height)
        {
            if (explosions.Count > 0)
            {
                Explosion returnExplosion = explosions[0];
                explosions.RemoveAt(0);
                returnExplosion.init(x, y, width, height);
                return returnExplosion;
            }
            else
            {
                return new Explosion(x, y, width, height);
            }
        }
        #endregion

        #region ExplosionDelay
        /// <summary>
        /// Same reuse rule, passing the position and the byte timeout through to init.
        /// </summary>
        public static ExplosionDelay newExplosionDelay(int x, int y, byte timeout)
        {
            if (explosionDelays.Count > 0)
            {
                ExplosionDelay returnExplosionDelay = explosionDelays[0];
                explosionDelays.RemoveAt(0);
                returnExplosionDelay.init(x, y, timeout);
                return returnExplosionDelay;
            }
            else
            {
                return new ExplosionDelay(x, y, timeout);
            }
        }
        #endregion

        #region PewPewPew
        /// <summary>
        /// Same reuse rule, passing only the horizontal position.
        /// </summary>
        public static PewPewPew newPewPewPew(float x)
        {
            if (pewPewPews.Count > 0)
            {
                PewPewPew returnPewPewPew = pewPewPews[0];
                pewPewPews.RemoveAt(0);
                returnPewPewPew.init(x);
                return returnPewPewPew;
            }
            else
            {
                return new PewPewPew(x);
            }
        }
        #endregion

        #region powerUp
        /// <summary>
        /// Same reuse rule, passing the cell position and the power-up type.
        /// </summary>
        public static PowerUp newPowerUp(int x, int y, PowerUps type)
        {
            if (powerUps.Count > 0)
            {
                PowerUp returnPowerUp = powerUps[0];
                powerUps.RemoveAt(0);
                returnPowerUp.init(x, y, type);
                return returnPowerUp;
            }
            else
            {
                return new PowerUp(x, y, type);
            }
        }
        #endregion
    }
}
