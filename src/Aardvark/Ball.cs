/*
 * Models one ball in a brick-breaking game. It keeps a position, a velocity and a speed
 * multiplier, and it rides its launching paddle during a spawn countdown. After that, each Update
 * moves it first vertically and then horizontally in steps of at most 2 units, bouncing off
 * safe-area borders, bricks and paddles. Brick hits go through brickCollisionCheck, which reads
 * the shared board grid or, while the ball is encased, a small local grid built around the
 * encasing cell. The ball reads shared state from GameObjects and GameTasks, and it sets dead and
 * ballLostOnLevel when it falls past the bottom.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
	public class Ball
	{
		/// <summary>
		/// Multiplier on velocity. Each brick hit raises it by BallIncrementSpeed and clamps it to
		/// [0.85, MaxBallSpeed], and then enforceMinBallSpeed may raise it further.
		/// </summary>
		public float speed = 1f;
		/// <summary>
		/// When true, Update skips all movement and runs the spawn branch, just as it does while
		/// spawnCounter is positive or the ball is dead.
		/// </summary>
		public bool inactive;
		public Vector2 position;
		public Vector2 velocity;
		public bool dead;
        private bool _powerBall;

        /// <summary>
        /// While set, each axis moves a fixed 0.5 per frame and collisions are tested against a
        /// local grid around cell (encasedX, encasedY). brickCollisionCheck clears it once the ball
        /// no longer overlaps the case-coloured cell.
        /// </summary>
        public bool encased;
        public int encasedX;
        public int encasedY;

        /// <summary>
        /// Frames left before the ball starts moving: 300 with a spawn delay, otherwise 0. It is
        /// decremented on every inactive Update.
        /// </summary>
        public int spawnCounter;
		private float _velocityYadjustment;
		private float _depth;

        /// <summary>
        /// Paddle the ball rides during the spawn delay. initialX holds that paddle's last
        /// vector.X, so each frame can shift the ball by the paddle's movement since the previous
        /// frame.
        /// </summary>
        public Players.Player launchPlayer;
        private float initialX;

		// --------------------------------------------------------------------
        // constructors
		// --------------------------------------------------------------------
		public Ball()
		{
			init(new Vector2(500, 500), true, null);
		}

		public Ball(Vector2 position)
		{
			init(position, true, null);
		}

		public Ball(Vector2 position, bool spawnDelay, Players.Player launchPlayer)
		{
			init(position, spawnDelay, launchPlayer);
		}

		/// <summary>
		/// Copies motion, power and encasing state, but leaves launchPlayer null and initialX 0, so
		/// the copy never rides a paddle. It also forces inactive to false.
		/// </summary>
		public Ball(Ball ball)
		{
            initialX = 0;
			this.position = ball.position;
			this.velocity = ball.velocity;
            this.speed = ball.speed;
            this.dead = ball.dead;
            this._powerBall = ball.powerBall;
            this.encased = ball.encased;
            this.encasedX = ball.encasedX;
            this.encasedY = ball.encasedY;
            this.spawnCounter = ball.spawnCounter;
			this._velocityYadjustment = ball._velocityYadjustment;
			// The copy draws a fresh random depth instead of sharing the source ball's value.
			this._depth = Utility.Randomizer.Float(0.001f, 0.0000001f);
			this.inactive = false;
		}

		/// <summary>
		/// Resets every per-ball field, so it can also be called on an existing instance to respawn
		/// it.
		/// </summary>
		public void init(Vector2 position, bool spawnDelay, Players.Player launchPlayer)
		{
            this.launchPlayer = launchPlayer;

            if (launchPlayer != null)
            {
                // With a launching paddle, X is centred on it (paddle centerX minus the ball
                // radius) and the passed X is ignored; Y still comes from position.
                this.position = new Vector2(launchPlayer.centerX - centerOfBall, position.Y);
                this.initialX = launchPlayer.vector.X;
            }
            else
            {
                this.position = position;
            }

			// Starts moving down and right at 65% of MaxBallSpeed on each axis.
			velocity = new Vector2(GameTasks.MaxBallSpeed * 0.65f, GameTasks.MaxBallSpeed * 0.65f);
			speed = 1f;
			dead = false;
            this._powerBall = false;

            this.encased = false;
            this.encasedX = 0;
            this.encasedY = 0;

			if (spawnDelay == true)
			{
				this.spawnCounter = 300;
			}
			else
			{
				this.spawnCounter = 0;
			}
			_velocityYadjustment = 0f;
			_depth = Utility.Randomizer.Float(0.001f, 0.0000001f);
			this.inactive = false;
		}

		/// <summary>
		/// The getter scales velocity.Y by 2/|vx| + 1, with |vx| clamped to [1, MaxBallSpeed], so
		/// slower horizontal motion gives faster vertical travel. For example, vx = 1 gives a
		/// factor of 3 and vx = 4 gives 1.5. Because the getter overwrites the backing field, any
		/// value set here is lost on the next read.
		/// </summary>
		public float velocityYadjustment
		{
			get
			{
				float xVel = Utility.Limit.Float(Math.Abs(this.velocity.X), 1f, GameTasks.MaxBallSpeed);
				_velocityYadjustment = 2 / xVel + 1f;

                return velocity.Y * _velocityYadjustment;
			}
            set { this._velocityYadjustment = value; }
		}

		public Rectangle rectangle
		{
			// 20×20 box at the truncated position, the same 20 used by the border and paddle-clamp
			// checks below.
			get { return Resources.Textures.DrawingRectangle((int)position.X, (int)position.Y, 20, 20); }
		}

		// --------------------------------------------------------------------
        // Update:
		// --------------------------------------------------------------------
		public void Update()
		{
            // Records a side-wall bounce so its sound plays once after all movement, and only when
            // not encased.
            bool xBallWallCollide = false;
            if (isActive == true)
            {
                // move the ball
                int dir = 1;
                float movingSpeed;
                if (velocity.Y < 0) { dir = -1; } else { dir = 1; }
                // Vertical distance for this frame. For example, speed 1, vy 3 and vx 2 give a
                // factor of 2 and a distance of 6.
                movingSpeed = speed * velocityYadjustment;
                // Encased balls creep 0.5 per axis; dir still follows the sign of the velocity.
                if (encased == true) { movingSpeed = 0.5f; }

                float absMovingSpeed = Math.Abs(movingSpeed);
                // Moves in slices of at most 2 units, checking borders and bricks after each one,
                // so a fast ball cannot pass through a brick in one jump. For example, a distance
                // of 5 runs as 2, 2, 1.
                while (absMovingSpeed != 0)
                {
                    float tempMax = absMovingSpeed;
                    if (tempMax >= 2) { tempMax = 2; }
                    moveY(tempMax * dir);

                    // take the amount off the top of unsigned speed
                    if (absMovingSpeed >= 2) { absMovingSpeed -= 2; } else { absMovingSpeed = 0; }

                    // game borders
                    if (position.Y < Utility.SafeArea.safeArea.Top - 20)
                    {
                        // The top limit lies 20 units above the safe area. The ball reflects only
                        // if it is heading up; otherwise continue keeps stepping after the clamp.
                        position.Y = Utility.SafeArea.safeArea.Top - 20;
                        if (velocity.Y < 0)
                        {
                            velocity.Y = -velocity.Y;
                            Resources.Audio.Play(SoundEffects.ballHitWall, GameTasks.GetPanFromX(this.position.X));
                            break;
                        }
                        continue;
                    }
                    else if (position.Y + 20 > Utility.SafeArea.safeArea.Bottom + 75)
                    {
                        // if the level has been beaten, don't kill the balls!
                        if (GameObjects.levelBeat == true) { continue; }
                        // Falling 75 units past the safe-area bottom kills the ball and flags the
                        // level. After levelBeat the loop continues instead, and no clamp is
                        // applied.
                        this.dead = true;
                        GameObjects.ballLostOnLevel = true;
                        break;
                    }
                    if (brickCollisionCheck() == true)
                    {
                        // Reflects with a random jitter of up to ±0.1, then undoes the last slice
                        // to leave the brick. The break drops the rest of this axis's distance for
                        // the frame.
                        velocity.Y = -velocity.Y;
                        velocity.Y += Utility.Randomizer.Float(-0.1f, 0.1f);
                        moveY(tempMax * -dir);
                        break;
                    }
                }

                // move the ball horizontally
                if (velocity.X < 0) { dir = -1; } else { dir = 1; }
                // Horizontal distance uses velocity.X directly, with no adjustment factor.
                movingSpeed = speed * velocity.X;
                if (encased == true) { movingSpeed = 0.5f; }

                absMovingSpeed = Math.Abs(movingSpeed);
                while (absMovingSpeed != 0)
                {
                    float tempMax = absMovingSpeed;
                    if (tempMax >= 2) { tempMax = 2; }
                    moveX(tempMax * dir);

                    // take the amount off the top of unsigned speed
                    if (absMovingSpeed >= 2) { absMovingSpeed -= 2; } else { absMovingSpeed = 0; }

                    // game borders
                    if (position.X < Utility.SafeArea.safeArea.Left)
                    {
                        // Clamps to the side walls; the ball reflects only if it is moving toward
                        // that wall.
                        position.X = Utility.SafeArea.safeArea.Left;
                        if (velocity.X < 0)
                        {
                            velocity.X = -velocity.X;
                            xBallWallCollide = true;
                            break;
                        }
                        continue;
                    }
                    else if (position.X + 20 > Utility.SafeArea.safeArea.Right)
                    {
                        position.X = Utility.SafeArea.safeArea.Right - 20;
                        if (velocity.X > 0)
                        {
                            velocity.X = -velocity.X;
                            xBallWallCollide = true;
                            break;
                        }
                        continue;
                    }
                    if (brickCollisionCheck() == true)
                    {
                        velocity.X = -velocity.X;
                        velocity.X += Utility.Randomizer.Float(-0.1f, 0.1f);
                        moveX(tempMax * -dir);
                        break;
                    }
                }

                // check player collide
                foreach (Players.Player player in GameObjects.players)
                {
                    // Only a descending ball bounces, so a ball still overlapping the paddle after
                    // reflecting is not flipped back down.
                    if (rectangle.Intersects(player.destinationRectangle) &&
                        velocity.Y > 0f)
                    {
                        velocity.Y = -velocity.Y;
                        int paddleHalfWidth = player.size.Width / 2;
                        // Horizontal offset of the ball's centre from the paddle's centre sets the
                        // new X velocity. For example, with a paddle width of 100 and the centre
                        // 25 to the right, pan = 25 × 1.5 / 50 = 0.75, so vx = 0.75 ×
                        // MaxBallSpeed. A hit at the very edge gives ±1.5×.
                        int distanceFromCenter = centerOfBallX - (player.destinationRectangle.X + paddleHalfWidth);
                        float pan = (distanceFromCenter * 1.5f) / paddleHalfWidth;
                        velocity.X = pan * GameTasks.MaxBallSpeed;

                        // vibration
                        float leftStrength = 0;
                        float rightStrength = 0;
                        // Maps the hit point to 0..1 across the paddle (0.5 at its centre). The
                        // left motor gets 1 − that value and the right motor gets the value. This
                        // local shadows the position field, so the sound call below uses
                        // this.position.
                        float position = (float)distanceFromCenter / player.size.Width + 0.5f;
                        leftStrength = 1.0f - position;
                        rightStrength = position;
                        VibratorManager.Add(player.PlayerIndex, leftStrength, rightStrength, 10, false);

                        Resources.Audio.Play(SoundEffects.paddleBonk, GameTasks.GetPanFromX(this.position.X));
                    }
                }

                if (xBallWallCollide == true && encased == false)
                {
                    Resources.Audio.Play(SoundEffects.ballHitWall, GameTasks.GetPanFromX(this.position.X));
                }

                // protect ball from getting stuck going vertical or horizontal
                if (velocity.X == 0)
                {
                    // A zero component is replaced by ±MinBallSpeed with a random sign, so the
                    // ball never travels purely along one axis.
                    if (Utility.Randomizer.Int(1) == 0)
                    {
                        velocity.X = GameTasks.MinBallSpeed;
                    }
                    else
                    {
                        velocity.X = -GameTasks.MinBallSpeed;
                    }
                }
                if (velocity.Y == 0)
                {
                    if (Utility.Randomizer.Int(1) == 0)
                    {
                        velocity.Y = GameTasks.MinBallSpeed;
                    }
                    else
                    {
                        velocity.Y = -GameTasks.MinBallSpeed;
                    }
                }

                // enforce min slope to prevent balls being too fast horizontally
                if (velocity.Y < 0)
                {
                    // Each component keeps its sign but is raised to a magnitude of at least
                    // MinBallSpeed.
                    if (velocity.Y > -GameTasks.MinBallSpeed) { velocity.Y = -GameTasks.MinBallSpeed; }
                }
                else if (velocity.Y > 0)
                {
                    if (velocity.Y < GameTasks.MinBallSpeed) { velocity.Y = GameTasks.MinBallSpeed; }
                }
                if (velocity.X < 0)
                {
                    if (velocity.X > -GameTasks.MinBallSpeed) { velocity.X = -GameTasks.MinBallSpeed; }
                }
                else if (velocity.X > 0)
                {
                    if (velocity.X < GameTasks.MinBallSpeed) { velocity.X = GameTasks.MinBallSpeed; }
                }
            }
            else
            {
                // Counts down on every inactive frame; once the count reaches zero, the ball is
                // released from the paddle.
                this.spawnCounter--;
                if (this.spawnCounter <= 0 && this.launchPlayer != null)
                {
                    this.launchPlayer = null;
                }

                if (this.launchPlayer != null)
                {
                    // Moves with the paddle by its displacement since last frame, then clamps
                    // between the left end cap (plus END_WIDTH) and the right end minus the ball's
                    // 20-unit width.
                    this.position.X += (this.launchPlayer.vector.X - this.initialX);
                    this.initialX = this.launchPlayer.vector.X;
                    if (this.position.X < this.launchPlayer.destinationRectangleLeftEndOfPaddle(0).X + Players.Player.END_WIDTH)
                    {
                        this.position.X = this.launchPlayer.destinationRectangleLeftEndOfPaddle(0).X + Players.Player.END_WIDTH;
                    }
                    else if (position.X > this.launchPlayer.destinationRectangleRightEndOfPaddle(0).X - 20)
                    {
                        this.position.X = this.launchPlayer.destinationRectangleRightEndOfPaddle(0).X - 20;
                    }
                }
            }
		}

		// --------------------------------------------------------------------
		// center of ball:
		// --------------------------------------------------------------------
		public int centerOfBall
        {
			// The radius, added to the top-left position to get the centre.
			get { return Constants.BALL_RADIUS; }
		}

		public int centerOfBallX
        {
            get { return (int)this.position.X + centerOfBall; }
        }

		public int centerOfBallY
        {
            get { return (int)this.position.Y + centerOfBall; }
        }

		// --------------------------------------------------------------------
		// ActivatePowerBall:
		// --------------------------------------------------------------------
        public void ActivatePowerBall()
        {
            // Ignored while encased; the powerBall setter bypasses this check.
            if (encased == false)
            {
                _powerBall = true;
            }
        }

        public bool powerBall 
	    { 
		    get
            {
                return _powerBall;
            }
            set
            {
                _powerBall = value;
            }
        }

		// --------------------------------------------------------------------
        // isActive:
		// --------------------------------------------------------------------
		private bool isActive
		{
			// Active only when the spawn count has run out and the ball is neither dead nor
			// inactive.
			get { if (spawnCounter > 0 || this.dead == true || this.inactive == true) { return false; } return true; }
		}

		// --------------------------------------------------------------------
        // moveX:
		// --------------------------------------------------------------------
		private void moveX(float amountToMove)
		{
			position.X += amountToMove;
		}

		// --------------------------------------------------------------------
        // moveY:
		// --------------------------------------------------------------------
		private void moveY(float amountToMove)
		{
			position.Y += amountToMove;
		}

		/// <summary>
		/// Returns true when the ball overlaps a solid cell. In normal play it reads the live board
		/// and triggers GameTasks.BrickCollide; while encased it tests a local grid and clears
		/// encased if the case cell is no longer overlapped.
		/// </summary>
		private bool brickCollisionCheck()
		{
			// In normal play this new array is replaced by a reference to the board array itself.
			int[,] brickValues = new int[Levels.gridWidth, Levels.gridHeight];

            if (encased == true)
            {
                int minX, maxX, minY, maxY;
                // Neighbourhood clamped to columns 0..15 and rows 0..11. The centre keeps the case
                // value only if the board still holds it, otherwise it becomes -1; neighbours
                // become Gold.
                minX = Utility.Limit.Int(encasedX - 1, 0, 15);
                maxX = Utility.Limit.Int(encasedX + 1, 0, 15);
                minY = Utility.Limit.Int(encasedY - 1, 0, 11);
                maxY = Utility.Limit.Int(encasedY + 1, 0, 11);

                for (int x = minX; x <= maxX; x++)
                {
                    for (int y = minY; y <= maxY; y++)
                    {
                        if (x == encasedX && y == encasedY)
                        {
                            if (GameObjects.board.bricks[x, y] == GameObjects.BlockValue(GameObjects.ballCaseColor))
                            {
                                brickValues[x, y] = GameObjects.BlockValue(GameObjects.ballCaseColor);
                            }
                            else
                            {
                                brickValues[x, y] = -1;
                            }
                        }
                        else
                        {
                            brickValues[x, y] = GameObjects.BlockValue(Color.Gold);
                        }
                    }
                }
            }
            else
            {
                brickValues = GameObjects.board.bricks;
            }

			bool alwaysCollide = false;
            bool neverCollide = false;
			// Scans every cell under the ball's box widened by one unit on each side (X−1 to X+20,
			// Y−1 to Y+20).
			for (int x = GameTasks.GetBoardBlockX((int)this.position.X - 1); x <= GameTasks.GetBoardBlockX((int)this.position.X + 20); x++)
			{
				for (int y = GameTasks.GetBoardBlockY((int)this.position.Y - 1); y <= GameTasks.GetBoardBlockY((int)this.position.Y + 20); y++)
				{

				    if (encased == false)
                    {
                        // Skips -1 cells, switch-off blocks, switch-on blocks while
                        // switchCountDown is nonzero, and regen blocks whose regen counter is
                        // nonzero.
                        if (brickValues[x, y] == -1)
                        {
                            continue;
                        }
                        if (brickValues[x, y] == GameObjects.switchBlockOff)
                        {
                            continue;
                        }
                        if (GameObjects.switchCountDown != 0 && brickValues[x, y] == GameObjects.switchBlockOn)
                        {
                            continue;
                        }
                        if (GameObjects.board.bricks[x, y] == GameObjects.BlockValue(GameObjects.regenBlockOnColor))
                        {
                            if (Regen.regenBricks[x, y] != 0)
                            {
                                continue;
                            }
                        }

                        Rectangle brickRectangle = GameObjects.bricktangle(x, y);
                        if (brickRectangle.Intersects(rectangle))
                        {
                            // BrickCollide gets powerBall and its negation. The break leaves only
                            // the y loop, so later columns can still register more hits in the
                            // same check.
                            GameTasks.BrickCollide((int)this.position.X, x, y, this.powerBall, !this.powerBall);

                            this.speed += GameTasks.BallIncrementSpeed;
                            this.speed = Utility.Limit.Float(speed, 0.85f, GameTasks.MaxBallSpeed);
                            enforceMinBallSpeed();

                            alwaysCollide = true;

                            break;
                        }
                    }
                    else
                    {
                        // While encased, being above row 0 or below the bottom of row 11 counts as
                        // a collision.
                        if (this.position.Y < GameTasks.GetBoardDrawY(0) || this.position.Y + 20 > GameTasks.GetBoardDrawY(11) + Constants.BLOCK_HEIGHT)
                        {
                            alwaysCollide = true;
                        }

                        Rectangle encasedRectangle = GameObjects.bricktangleEncased(x, y);
                        if (encasedRectangle.Intersects(rectangle))
                        {
                            // Overlapping any non-case cell collides; overlapping the case cell
                            // marks it as still held.
                            if (brickValues[x, y] != GameObjects.BlockValue(GameObjects.ballCaseColor))
                            {
                                alwaysCollide = true;
                            }
                            else
                            {
                                neverCollide = true;
                            }
                        }
                    }
				}
			}
            
            // Encasing ends as soon as a check finds no overlap with the case cell.
            if (encased == true)
            {
                if (neverCollide == false)
                {
                    this.encased = false;
                }
            }
			return alwaysCollide;
		}

		public Texture2D texture
		{
			get
			{
                if (powerBall == true)
                {
                    // Power balls use the bomb texture.
                    return Resources.Textures.bombBall;
                }
                else
                {
                    return Resources.Textures.ball;
                }
			}
		}

		public float depth
		{
			get { return _depth; }
			set { _depth = value; }
		}

		/// <summary>
		/// Raises speed in steps of 0.1 until |velocity| × speed ≥ 2.55. For example, |v| = 2 and
		/// speed 1 step to 1.3, giving 2.6. It runs after the clamp, so it can push speed above
		/// MaxBallSpeed.
		/// </summary>
		private void enforceMinBallSpeed()
		{
			double velocityLength = Math.Sqrt((velocity.Y * velocity.Y)
				+ (velocity.X * velocity.X));

			// min speed 2.55
			while ((velocityLength * speed) < 2.55f)
			{
				speed += 0.1f;
			}
		}
	}
}
