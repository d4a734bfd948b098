/*
 * Falling pickup that moves down on each Update. When it overlaps a living paddle, it is consumed
 * and changes the shared state in GameObjects: score, lives, the ball list, or the paddle's width
 * or guns. Effects that need a ball act through one chosen ball, found by scanning the live balls
 * for the lowest one heading up or, failing that, the highest one heading down. A random pickup
 * re-rolls its type on each active Update, so its type at the moment of the catch decides the
 * effect. init places the pickup, activates it and sets its type and color, and the rectangle and
 * depth getters feed collision and drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Linq;
using Utility;

namespace Aardvark
{
    public class PowerUp
    {
        /// <summary>
        /// Top-left draw position in pixels; Y grows on each Update as the pickup falls.
        /// </summary>
        public Vector2 vector;
        public Color color;
        public PowerUps type;
        public bool active;
        /// <summary>
        /// Set by setColor for a random pickup and not cleared by later re-rolls, so texture keeps
        /// showing the random image while type changes underneath.
        /// </summary>
        bool random;

        /// <summary>
        /// Layer depth taken from Randomizer.Float(.001f, .00001f) at init and read through the
        /// depth getter.
        /// </summary>
        float _depth;
        Rectangle _rectangle = new Rectangle();



        public PowerUp(int x, int y, PowerUps type)
        {
            init(x, y, type);

        }

        public void init(int x, int y, PowerUps type)
        {
            active = true;
            this.type = type;

            vector = new Vector2();

            // x and y are board cells converted to pixels, and X is shifted right by 32 - 16 = 16
            // pixels.
            vector.X = GameTasks.GetBoardDrawX(x) + 32 - 16;
            vector.Y = GameTasks.GetBoardDrawY(y);


            // 32 by 32 hit box; its position is filled in from vector by the rectangle getter.
            _rectangle = new Rectangle();
            _rectangle.Width = 32;
            _rectangle.Height = 32;
            _depth = Randomizer.Float(.001f, .00001f);

            setColor();

        }

        void setColor()
        {

            // A type with no case here keeps whatever color it already had.
            switch (type)
            {
                case PowerUps.points:
                    color = new Color(120, 120, 120);
                    break;
                case PowerUps.threeBall:
                    color = new Color(120, 250, 250);
                    break;
                case PowerUps.fiveBall:
                    color = new Color(30, 180, 250);
                    break;
                case PowerUps.nineBall:
                    color = new Color(190, 220, 220);
                    break;
                case PowerUps.gunPaddle:
                    color = new Color(120, 250, 200);
                    break;
                case PowerUps.powerBall:
                    color = new Color(250, 120, 120);
                    break;
                case PowerUps.slowBall:
                    color = new Color(250, 250, 100);
                    break;
                case PowerUps.widePaddle:
                    color = new Color(120, 120, 250);
                    break;
                case PowerUps.xtraLife:
                    color = new Color(250, 120, 250);
                    break;
                case PowerUps.random:
                    color = new Color(250, 250, 250);
                    random = true;
                    break;
            }
        }

        public void Update()
        {
            if (active)
            {
                if (random)
                {
                    // Type and color are rolled again on every active Update; only values from
                    // Randomizer.Int(0, 8) cast to PowerUps come up.
                    type = (PowerUps)Randomizer.Int(0, 8);
                    setColor();
                }

                // The fall step is in pixels per Update, and only difficulty is cast to int before
                // halving, so difficulty 3 gives 2 + 1.5 = 3.5.
                vector.Y += 2 + (int)GameObjects.difficulty * .5f;

                foreach (Players.Player player in GameObjects.players)
                {
                    // Dead players cannot catch pickups.
                    if (!player.dead)
                    {
                        if (this.rectangle.Intersects(player.destinationRectangle))
                        {
                            // Deactivated before the effect runs, so the pickup is used once and
                            // stops falling; every catch scores 100 on top of its effect.
                            active = false;
                            GameObjects.score += 100;

                            // With no balls this break leaves the player loop, so the pickup is
                            // spent for the 100 points alone and none of the effects below run.
                            if (GameObjects.balls.Count == 0)
                                break;

                            // The scan starts from the last ball. Encased or inactive balls are
                            // skipped, but the starting ball stays the pick, even if it is encased
                            // or inactive, when no other ball qualifies.
                            Ball recentBall = GameObjects.balls.Last();
                            int ballCount = GameObjects.balls.Count;

                            foreach (Ball ball in GameObjects.balls)
                            {
                                if (!ball.encased && !ball.inactive)
                                {
                                    // For a power-ball pickup, a ball that is not yet a power ball
                                    // replaces a starting pick that already is one.
                                    if (type == PowerUps.powerBall && !ball.powerBall && recentBall.powerBall)
                                        recentBall = ball;


                                    // Screen Y grows downward. These tests switch to a ball that
                                    // is below the pick and moving up, to a higher ball when both
                                    // move down, or to any rising ball when the pick is falling.
                                    // The result leans toward the lowest rising ball, else the
                                    // highest falling one.
                                    if ((ball.position.Y > recentBall.position.Y && ball.velocity.Y < 0) ||
                                        (recentBall.velocity.Y > 0 && ball.velocity.Y > 0 && ball.position.Y < recentBall.position.Y) ||
                                        (recentBall.velocity.Y > 0 && ball.velocity.Y < 0))
                                    {
                                        if (type == PowerUps.powerBall)
                                        {
                                            // A power-ball pickup never swaps a plain target for
                                            // one that already has the power.
                                            if (!ball.powerBall || recentBall.powerBall)
                                                recentBall = ball;
                                        }
                                        else
                                            recentBall = ball;
                                    }
                                }
                            }


                            switch (type)
                            {
                                case PowerUps.points:
                                    GameObjects.score += 500;
                                    Resources.Audio.Play(SoundEffects.v_Points);
                                    Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));
                                    break;
                                case PowerUps.threeBall:
                                case PowerUps.fiveBall:
                                case PowerUps.nineBall:
                                    switch (type)
                                    {
                                        case PowerUps.threeBall:
                                            Resources.Audio.Play(SoundEffects.v_3ball);
                                            break;
                                        case PowerUps.fiveBall:
                                            Resources.Audio.Play(SoundEffects.v_5ball);
                                            break;
                                        case PowerUps.nineBall:
                                            Resources.Audio.Play(SoundEffects.v_9ball);
                                            break;
                                    }

                                    List<Ball> newBalls = new List<Ball>();

                                    Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));

                                    // The pick can still be encased or inactive when no other ball
                                    // qualified; then no balls are split off, though the voice
                                    // line and pickup sound above have already played.
                                    if (!recentBall.encased && !recentBall.inactive)
                                    {
                                        // Each split copies the pick's position and rotates its
                                        // velocity. Three-ball uses +4 and -4, five-ball adds +2
                                        // and -2, and nine-ball further adds +3, -3, +1 and -1,
                                        // giving 2, 4 or 8 new balls.
                                        Ball newBall = Recycler.newBall(recentBall.position, false, null);
                                        newBall.velocity = GameTasks.RotateVector(recentBall.velocity, 4f);
                                        newBalls.Add(newBall);
                                        ballCount++;
                                        // ballCount includes the balls already in play. With 78 in
                                        // play, a nine-ball pickup stops after the -4 split brings
                                        // the count to 80, so only two balls are added.
                                        if (ballCount >= 80)
                                            goto addNewBalls;

                                        newBall = Recycler.newBall(recentBall.position, false, null);
                                        newBall.velocity = GameTasks.RotateVector(recentBall.velocity, -4f);
                                        newBalls.Add(newBall);
                                        ballCount++;
                                        if (ballCount >= 80)
                                            goto addNewBalls;

                                        // Five-ball and nine-ball both continue here, and
                                        // nine-ball adds four more below.
                                        if (type != PowerUps.threeBall)
                                        {

                                            newBall = Recycler.newBall(recentBall.position, false, null);
                                            newBall.velocity = GameTasks.RotateVector(recentBall.velocity, 2);
                                            newBalls.Add(newBall);
                                            ballCount++;
                                            if (ballCount >= 80)
                                                goto addNewBalls;

                                            newBall = Recycler.newBall(recentBall.position, false, null);
                                            newBall.velocity = GameTasks.RotateVector(recentBall.velocity, -2);
                                            newBalls.Add(newBall);
                                            ballCount++;
                                            if (ballCount >= 80)
                                                goto addNewBalls;

                                        }
                                        if (type == PowerUps.nineBall)
                                        {

                                            newBall = Recycler.newBall(recentBall.position, false, null);
                                            newBall.velocity = GameTasks.RotateVector(recentBall.velocity, 3);
                                            newBalls.Add(newBall);
                                            ballCount++;
                                            if (ballCount >= 80)
                                                goto addNewBalls;

                                            newBall = Recycler.newBall(recentBall.position, false, null);
                                            newBall.velocity = GameTasks.RotateVector(recentBall.velocity, -3);
                                            newBalls.Add(newBall);
                                            ballCount++;
                                            if (ballCount >= 80)
                                                goto addNewBalls;

                                            newBall = Recycler.newBall(recentBall.position, false, null);
                                            newBall.velocity = GameTasks.RotateVector(recentBall.velocity, 1);
                                            newBalls.Add(newBall);
                                            ballCount++;
                                            if (ballCount >= 80)
                                                goto addNewBalls;

                                            newBall = Recycler.newBall(recentBall.position, false, null);
                                            newBall.velocity = GameTasks.RotateVector(recentBall.velocity, -1);
                                            newBalls.Add(newBall);
                                            ballCount++;
                                            if (ballCount >= 80)
                                                goto addNewBalls;

                                        }
                                    }

                                    // At 80 balls the splitting stops, and the balls made so far
                                    // are still added.
                                    addNewBalls:
                                    foreach (Ball ball in newBalls)
                                    {
                                        // New balls join the shared list only after all splits are
                                        // made.
                                        GameObjects.balls.Add(ball);

                                    }

                                    newBalls.Clear();

                                    break;

                                case PowerUps.gunPaddle:
                                    // gunCounter is reset to 0 on every catch, including one while
                                    // guns are already on.
                                    player.hasGuns = true;
                                    player.gunCounter = 0;

                                    Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));
                                    Resources.Audio.Play(SoundEffects.v_Guns);
                                    break;

                                case PowerUps.powerBall:

                                    // An encased pick gets no power ball, but the pickup sound
                                    // below plays either way.
                                    if (!recentBall.encased)
                                    {
                                        Resources.Audio.Play(SoundEffects.v_BombBall);
                                        recentBall.ActivatePowerBall();
                                    }

                                    Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));

                                    break;

                                case PowerUps.slowBall:

                                    foreach (Ball ball in GameObjects.balls)
                                    {
                                        // Sets speed to .85 on every ball, including encased and
                                        // inactive ones, rather than scaling the current value.
                                        ball.speed = .85f;
                                    }
                                    Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));
                                    Resources.Audio.Play(SoundEffects.v_SlowBall);
                                    break;

                                case PowerUps.widePaddle:

                                    // The pitch is taken before Grow, from the level held before
                                    // this catch; growLevel 2 gives 0.4.
                                    float pitch = player.growLevel / 5f;
                                    // When Grow returns false, only the plain pickup sound plays.
                                    if (player.Grow())
                                    {
                                        Resources.Audio.Play(SoundEffects.paddleGrow, pitch, GameTasks.GetPanFromX(player.centerX));
                                        Resources.Audio.Play(SoundEffects.v_WidePaddle);
                                    }
                                    else
                                        Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));
                                    break;

                                case PowerUps.xtraLife:

                                    // Lives stop at 99, and a catch at the cap only plays the
                                    // plain sound.
                                    if (GameObjects.lives < 99)
                                    {
                                        GameObjects.lives += 1;
                                        Resources.Audio.Play(SoundEffects.extraLife, GameTasks.GetPanFromX(player.centerX));
                                        Resources.Audio.Play(SoundEffects.v_ExtraLife);
                                    }
                                    else
                                        Resources.Audio.Play(SoundEffects.powerUp, GameTasks.GetPanFromX(player.centerX));
                                    break;

                                // Types with no case here get only the base 100 points.
                                default:

                                    break;

                            }
                            // Only the first paddle that overlaps catches the pickup.
                            break;

                        }

                    }

                }
            }
        }


        /// <summary>
        /// A random pickup always shows the random texture, whatever its current type. Other types
        /// return null when the texture table has no entry for them.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (!random)
                {
                    if (Resources.Textures.powerUps.ContainsKey(type))
                        return Resources.Textures.powerUps[type];
                }
                else
                    return Resources.Textures.powerUps[PowerUps.random];

                return null;

            }
        }

        /// <summary>
        /// Position is rebuilt from vector, truncated to int. Rectangle is a struct, so callers get
        /// a copy and cannot move the stored box.
        /// </summary>
        public Rectangle rectangle
        {
            get
            {

                _rectangle.X = (int)vector.X;
                _rectangle.Y = (int)vector.Y;

                return _rectangle;
            }
        }


        public float depth
        {
            get
            {
                return _depth;
            }
        }


    }
}
