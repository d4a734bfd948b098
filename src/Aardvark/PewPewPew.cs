/*
 * Models one upward shot. It starts centred on an x position with its bottom edge at y = 600,
 * rises 8 pixels per Update, and is marked dead once above y = -100 or when it strikes a brick.
 * While level with the board, it converts its pixel bounds to grid cells, skips cells that can't
 * be hit, and hands an overlapping brick to GameTasks.BrickCollide.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    public class PewPewPew
    {
        public bool dead;
        public Vector2 position = Vector2.Zero;

        public PewPewPew(float x)
        {
            init(x);
        }

        public void init(float x)
        {
            dead = false;
            // Subtracting half the sprite width centres the shot on x, and subtracting the height
            // puts its bottom edge at y = 600.
            position.X = x - (Resources.Textures.pewPewPew.Width / 2);
            position.Y = 600f - Resources.Textures.pewPewPew.Height;

            // The sound is panned by the shot's x position.
            Resources.Audio.Play(SoundEffects.pew, GameTasks.GetPanFromX(x));
        }

        public void Update()
        {
            // For a sprite 20 pixels tall, Y starts at 580 and first drops below -100 on update
            // 86, since 580 - 8 × 86 = -108.
            position.Y -= 8;

            if(position.Y < -100)
            {
                dead = true;
            }

            // Brick checks run only while the shot overlaps the rows of the board, give or take
            // one brick height.
            if (position.Y < (GameTasks.GetBoardDrawY(11) + Constants.BLOCK_HEIGHT) &&
                position.Y > (GameTasks.GetBoardDrawY(0) - Constants.BLOCK_HEIGHT)
                )
            {
                // Grid columns from one pixel left of the shot to its right edge, and rows from
                // one pixel above it to its bottom edge, so bricks touching its border are
                // included.
                for (int i = GameTasks.GetBoardBlockX((int)position.X - 1); i <= GameTasks.GetBoardBlockX((int)position.X + Resources.Textures.pewPewPew.Width); i++)
                {
                    for (int j = GameTasks.GetBoardBlockY((int)position.Y - 1); j <= GameTasks.GetBoardBlockY((int)position.Y + Resources.Textures.pewPewPew.Height); j++)
                    {
                        // -1 is an empty cell, and the switch-off color is never solid.
                        if (GameObjects.board.bricks[i, j] != -1
                                && GameObjects.board.bricks[i, j] != GameObjects.switchBlockOff)
                        {
                            // The switch-on color is solid only while switchCountDown is zero.
                            if (GameObjects.switchCountDown == 0 || GameObjects.board.bricks[i, j] != GameObjects.switchBlockOn)
                            {
                                // A regen-on brick can be hit only once its Regen.regenBricks
                                // timer is 0.
                                if (GameObjects.board.bricks[i, j] != GameObjects.BlockValue(GameObjects.regenBlockOnColor) || Regen.regenBricks[i, j] == 0)
                                {
                                    // Final pixel test against the offset brick hit box.
                                    if (GameObjects.bricktangle(i, j).Intersects(rectangle))
                                    {
                                        GameTasks.BrickCollide((int)position.X, i, j, false, true);
                                        dead = true;
                                        // The break leaves only the row loop, so a brick in the
                                        // next column can still be hit during the same update.
                                        break;
                                    }
                                }
                            }
                        }
                    }//end for
                }//end outter for
            }
        }

        /// <summary>
        /// The current pixel bounds at the sprite's size, recomputed on every read.
        /// </summary>
        public Rectangle rectangle { get { return Resources.Textures.DrawingRectangle((int)position.X, (int)position.Y, Resources.Textures.pewPewPew.Width, Resources.Textures.pewPewPew.Height); } }
    }
}
