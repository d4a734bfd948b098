using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark.Players
{
    /// <summary>
    /// One player's paddle at the foot of the board. It moves left and right within the safe
    /// area, launches the ball waiting on it, grows with the wide-paddle pickup and fires from both
    /// ends while it has guns.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// The paddle's top edge; shots start here.
        /// </summary>
        public const int TOP = 600;
        public const int HEIGHT = 20;
        /// <summary>
        /// The width of each end piece; a waiting ball is held between them.
        /// </summary>
        public const int END_WIDTH = 15;
        public const int START_WIDTH = 100;
        public const int GROW_WIDTH = 20;
        public const int MAX_GROW_LEVEL = 5;
        /// <summary>
        /// Frames that the guns last.
        /// </summary>
        public const int GUN_TIME = 600;
        /// <summary>
        /// Pixels moved per frame with a key, the D-pad or a stick pushed all the way.
        /// </summary>
        public const float SPEED = 10f;

        public string name;
        public int id;
        public bool guest = true;
        public Texture2D gamerPicture;
        public bool moveWithRightStick;
        public bool dead;
        public bool hasGuns;
        public int gunCounter;
        public int growLevel;
        /// <summary>
        /// Only the width and height are used; the position is vector.
        /// </summary>
        public Rectangle size;
        /// <summary>
        /// The paddle's top-left corner.
        /// </summary>
        public Vector2 vector;

        PlayerIndex playerIndex;

        public Player(string name, PlayerIndex index, int id)
        {
            this.name = name;
            this.playerIndex = index;
            this.id = id;
            Initialize();
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
            set { playerIndex = value; }
        }

        public int centerX
        {
            get { return (int)vector.X + size.Width / 2; }
        }

        public Rectangle destinationRectangle
        {
            get { return new Rectangle((int)vector.X, (int)vector.Y, size.Width, size.Height); }
        }

        /// <summary>
        /// The left end piece, moved right and down by offset (for a shadow; 0 is in place).
        /// </summary>
        public Rectangle destinationRectangleLeftEndOfPaddle(int offset)
        {
            return new Rectangle((int)vector.X + offset, (int)vector.Y + offset, END_WIDTH, size.Height);
        }

        /// <summary>
        /// The right end piece, moved right and down by offset (for a shadow; 0 is in place).
        /// </summary>
        public Rectangle destinationRectangleRightEndOfPaddle(int offset)
        {
            return new Rectangle((int)vector.X + size.Width - END_WIDTH + offset, (int)vector.Y + offset, END_WIDTH, size.Height);
        }

        /// <summary>
        /// Readies the paddle for a new game.
        /// </summary>
        public void Initialize()
        {
            dead = false;
            ResetPaddle();
        }

        /// <summary>
        /// Puts the paddle back in its place at its first size, without guns, with one new ball
        /// waiting on it.
        /// </summary>
        public void ResetForNewLife()
        {
            ResetPaddle();
            GameObjects.balls.Add(Recycler.newBall(new Vector2(0, TOP - 20), true, this));
        }

        /// <summary>
        /// One paddle sits in the middle; two share the width, one third from each side.
        /// </summary>
        void ResetPaddle()
        {
            growLevel = 0;
            hasGuns = false;
            gunCounter = 0;
            size = new Rectangle(0, 0, START_WIDTH, HEIGHT);
            Rectangle safeArea = Utility.SafeArea.safeArea;
            int players = Utility.Limit.Int(GameObjects.players.Count, 1, 2);
            int slot = Utility.Limit.Int(id, 0, players - 1);
            vector = new Vector2(safeArea.Left + safeArea.Width * (slot + 1) / (players + 1) - START_WIDTH / 2, TOP);
        }

        /// <summary>
        /// Widens the paddle about its centre. Returns false once it is as wide as it gets.
        /// </summary>
        public bool Grow()
        {
            if (growLevel >= MAX_GROW_LEVEL)
                return false;

            growLevel++;
            size.Width += GROW_WIDTH;
            Move(-GROW_WIDTH / 2);
            return true;
        }

        /// <summary>
        /// Moves the paddle and launches or fires, for this player's controller (and the keyboard
        /// for player one).
        /// </summary>
        public void HandleInput(InputState input)
        {
            PlayerIndex index;
            GamePadState gamePad = input.CurrentGamePadStates[(int)playerIndex];
            Vector2 stick = moveWithRightStick ? gamePad.ThumbSticks.Right : gamePad.ThumbSticks.Left;
            float move = stick.X * SPEED;

            if (input.IsButtonDown(Buttons.DPadLeft, playerIndex, out index) || input.IsKeyDown(Keys.Left, playerIndex, out index))
                move = -SPEED;
            else if (input.IsButtonDown(Buttons.DPadRight, playerIndex, out index) || input.IsKeyDown(Keys.Right, playerIndex, out index))
                move = SPEED;
            Move(move);

            if (!GameObjects.waitToReleaseButton &&
                (input.IsNewButtonPress(Buttons.A, playerIndex, out index) || input.IsNewKeyPress(Keys.Space, playerIndex, out index)))
            {
                foreach (Ball ball in GameObjects.balls)
                {
                    if (ball.launchPlayer == this && ball.spawnCounter > 0)
                    {
                        ball.spawnCounter = 0;
                        ball.launchPlayer = null;
                    }
                }

                if (hasGuns)
                {
                    GameObjects.pewPewPews.Add(Recycler.newPewPewPew(destinationRectangleLeftEndOfPaddle(0).Center.X));
                    GameObjects.pewPewPews.Add(Recycler.newPewPewPew(destinationRectangleRightEndOfPaddle(0).Center.X));
                }
            }
        }

        /// <summary>
        /// Counts down the guns.
        /// </summary>
        public void Update()
        {
            if (hasGuns)
            {
                gunCounter++;
                if (gunCounter >= GUN_TIME)
                {
                    hasGuns = false;
                    gunCounter = 0;
                }
            }
        }

        void Move(float amount)
        {
            Rectangle safeArea = Utility.SafeArea.safeArea;
            vector.X = Utility.Limit.Float(vector.X + amount, safeArea.Left, safeArea.Right - size.Width);
        }

        /// <summary>
        /// Draws the two ends and the middle between them, with shadows like the bricks, and the
        /// guns on the ends while armed.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            Rectangle left = destinationRectangleLeftEndOfPaddle(0);
            Rectangle right = destinationRectangleRightEndOfPaddle(0);
            Rectangle middle = new Rectangle(left.Right, left.Y, right.Left - left.Right, size.Height);

            GameTasks.DrawWithShadow(spriteBatch, Resources.Textures.paddleLeft, left, Color.White, .6f);
            GameTasks.DrawWithShadow(spriteBatch, Resources.Textures.paddle, middle, Color.White, .6f);
            GameTasks.DrawWithShadow(spriteBatch, Resources.Textures.paddleRight, right, Color.White, .6f);

            if (hasGuns)
            {
                Texture2D gun = Resources.Textures.paddleGun;
                GameTasks.Draw(spriteBatch, gun, new Rectangle(left.Center.X - gun.Width / 2, left.Y - gun.Height, gun.Width, gun.Height), Color.White, .61f);
                GameTasks.Draw(spriteBatch, gun, new Rectangle(right.Center.X - gun.Width / 2, right.Y - gun.Height, gun.Width, gun.Height), Color.White, .61f);
            }
        }
    }
}
