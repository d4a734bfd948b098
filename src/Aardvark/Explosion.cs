/*
 * A short-lived animated explosion. init centres a rectangle of the given size on the point, picks
 * a random rotation and plays a sound panned by x. Update then advances one of 16 sprite-sheet
 * frames every third call until the last one, when destroy turns true. Calling init again reuses
 * an instance.
 */
namespace Aardvark
{
    #region using
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;
    #endregion

    public class Explosion
    {
        private byte frame;
        private int count;
        private bool _destroy;
        private float _rotation;
        public Rectangle rectangle = new Rectangle();


        public Explosion(int x, int y, int width, int height)
        {
            init(x, y, width, height);
        }


        public void init(int x, int y, int width, int height)
        {
            rectangle = new Rectangle();
            rectangle.X = x - (width / 2);
            rectangle.Y = y - (height / 2);
            rectangle.Width = width;
            rectangle.Height = height;
            frame = 0;
            count = 0;
            _destroy = false;
            _rotation = Utility.Randomizer.Float(0, MathHelper.ToRadians(359));
            Resources.Audio.Play(SoundEffects.explosion, GameTasks.GetPanFromX(x));
        }


        /// <summary>
        /// frame rises on calls 3, 6, 9 and so on, reaching 15 on the 45th call. There it is held
        /// and destroy is set.
        /// </summary>
        public void Update()
        {
            count ++;
            if (count % 3 == 0)
            {
                frame++;
            }

            if (frame >= 15)
            {
                frame = 15;
                _destroy = true;
            }
        }

        public bool destroy { get { return _destroy; } }
        /// <summary>
        /// Columns are one sixteenth of the sheet's width, so frame 15 selects the last column.
        /// </summary>
        public Rectangle sourceRectangle { get { return Resources.Textures.DrawingRectangle(frameWidth * frame, 0, frameWidth, Resources.Textures.explosion.Height); } }
        public int frameWidth{get { return Resources.Textures.explosion.Width / 16; }}
        public float rotation { get { return _rotation; } }
    }
}
