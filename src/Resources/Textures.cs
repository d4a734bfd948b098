using System;
using System.Collections.Generic;
using Aardvark;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Resources
{
    /// <summary>
    /// Static class to provide access to Texture and Sprite Fonts.
    /// </summary>
    public static class Textures
    {
        public static SpriteFont gameFont;
        /// <summary>
        /// Each field stays null until the Load method that assigns it has run.
        /// </summary>
        public static Texture2D title, controller, xboxControllerButtonA, editorController, border,
                                 menuBackground, editorBackground, fadeout, box, brick,
                                 dynamiteBlockOutline, dynamiteBlockFill,
                                 switchBlock, switchBlockWhite, switchBlockScrew,
                                 ballCase, ball, bombBall,
                                 paddleFull, paddle, paddleLeft, paddleRight,
                                 meter, glow, paddleGun, pewPewPew, explosion, powerUpShine,
                                 bossOutline, quadaVoLogo;

        /// <summary>
        /// One Rectangle reused by DrawingRectangle; Rectangle is a struct, so each caller receives
        /// its own copy and later calls do not change it.
        /// </summary>
        static Rectangle _drawingRectangle = new Rectangle();
        
        /// <summary>
        /// Loads the logo and gameFont.
        /// </summary>
        /// <param name="content">The content manager.</param>
        public static void LoadLogo(ContentManager content)
        {
            // gameFont is set here rather than in Load, so any text drawing needs LoadLogo to have
            // run first.
            quadaVoLogo = content.Load<Texture2D>("logo");
            gameFont = content.Load<SpriteFont>("Pericles");
            
        }

        /// <summary>
        /// Loads the title and accompanying graphics.
        /// </summary>
        /// <param name="content">The content manager.</param>
        public static void LoadTitle(ContentManager content)
        {
            title = content.Load<Texture2D>("title");
            menuBackground = content.Load<Texture2D>("menuBackground");
        }

        /// <summary>
        /// Loads the controller and accompanying graphics.
        /// </summary>
        /// <param name="content">The content manager.</param>
        public static void LoadController(ContentManager content)
        {
            controller = content.Load<Texture2D>("controls");
            xboxControllerButtonA = content.Load<Texture2D>("xboxControllerButtonA");
        }

        /// <summary>
        /// Loads all remaining graphics.
        /// </summary>
        /// <param name="content">The content manager.</param>
        public static void Load(ContentManager content)
        {
            editorController = content.Load<Texture2D>("editorControls");
            border = content.Load<Texture2D>("border");
            editorBackground = content.Load<Texture2D>("editorBG");
            fadeout = content.Load<Texture2D>("fadeout");

            box = content.Load<Texture2D>("box");
            brick = content.Load<Texture2D>("brick");
            dynamiteBlockFill = content.Load<Texture2D>("dynamiteBlockFill");
            dynamiteBlockOutline = content.Load<Texture2D>("dynamiteBlockOutline");
            switchBlock = content.Load<Texture2D>("switchBlock");
            switchBlockWhite = content.Load<Texture2D>("switchBlockWhite");
            switchBlockScrew = content.Load<Texture2D>("switchBlockScrew");

            ballCase = content.Load<Texture2D>("case");
            ball = content.Load<Texture2D>("ball");
            bombBall = content.Load<Texture2D>("bombBall");

            paddleFull = content.Load<Texture2D>("paddleFull");
            paddle = content.Load<Texture2D>("paddle");
            paddleLeft = content.Load<Texture2D>("paddle-left");
            paddleRight = content.Load<Texture2D>("paddle-right");
            meter = content.Load<Texture2D>("meter");

            glow = content.Load<Texture2D>("glow");

            paddleGun = content.Load<Texture2D>("paddleGun");
            pewPewPew = content.Load<Texture2D>("pewpew");

            explosion = content.Load<Texture2D>("explosion");
            powerUpShine = content.Load<Texture2D>("PowerUP-shine");

            bossOutline = content.Load<Texture2D>("boss-outline");

            // Cleared before refilling so a repeated Load does not append duplicates; the order
            // added is the order levels cycle through.
            backgrounds.Clear();
            backgrounds.Add(content.Load<Texture2D>("background"));
            backgrounds.Add(content.Load<Texture2D>("background2"));
            backgrounds.Add(content.Load<Texture2D>("background3"));
            backgrounds.Add(content.Load<Texture2D>("background4"));
            backgrounds.Add(content.Load<Texture2D>("background5"));
            backgrounds.Add(content.Load<Texture2D>("background6"));
            backgrounds.Add(content.Load<Texture2D>("background7"));

            // Clear is required because Dictionary.Add throws ArgumentException on a duplicate
            // key, so a second Load would fail without it.
            powerUps.Clear();
            // Only the keys added here have icons; indexing powerUps with any other PowerUps value
            // throws KeyNotFoundException.
            powerUps.Add(PowerUps.threeBall, content.Load<Texture2D>("PowerUP-3"));
            powerUps.Add(PowerUps.fiveBall, content.Load<Texture2D>("PowerUP-5"));
            powerUps.Add(PowerUps.nineBall, content.Load<Texture2D>("PowerUP-9"));
            powerUps.Add(PowerUps.gunPaddle, content.Load<Texture2D>("PowerUP-G"));
            powerUps.Add(PowerUps.powerBall, content.Load<Texture2D>("PowerUP-P"));
            powerUps.Add(PowerUps.slowBall, content.Load<Texture2D>("PowerUP-S"));
            powerUps.Add(PowerUps.widePaddle, content.Load<Texture2D>("PowerUP-W"));
            powerUps.Add(PowerUps.xtraLife, content.Load<Texture2D>("PowerUP-X"));
            powerUps.Add(PowerUps.random, content.Load<Texture2D>("PowerUP-Random"));
            powerUps.Add(PowerUps.points, content.Load<Texture2D>("PowerUP-Pts"));
            
        }

        /// <summary>
        /// Utility method to return a Rectangle.
        /// </summary>
        /// <param name="x">The x-origin of the rectangle.</param>
        /// <param name="y">The y-origin of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        /// <returns>The requested Rectangle.</returns>
        public static Rectangle DrawingRectangle(int x, int y, int width, int height)
        {
            _drawingRectangle.X = x;
            _drawingRectangle.Y = y;
            _drawingRectangle.Width = width;
            _drawingRectangle.Height = height;
            return _drawingRectangle;
        }

        /// <summary>
        /// Utility method to return a Rectangle for a given Texture2D.
        /// </summary>
        /// <param name="texture">The Texture2D to use as a basis for the Rectangle.</param>
        /// <param name="x">The x-origin of the rectangle.</param>
        /// <param name="y">The y-origin of the rectangle.</param>
        /// <returns>The requested Rectangle.</returns>
        public static Rectangle TextureRectangle(Texture2D texture, int x, int y)
        {
            // texture must be loaded; the rectangle takes the texture's full pixel width and
            // height.
            return DrawingRectangle(x, y, texture.Width, texture.Height);
        }

        /// <summary>
        /// Empty until Load runs.
        /// </summary>
        public static Dictionary<PowerUps, Texture2D> powerUps = new Dictionary<PowerUps, Texture2D>();

        /// <summary>
        /// Empty until Load runs, and the background getter needs at least one entry.
        /// </summary>
        private static List<Texture2D> backgrounds = new List<Texture2D>();

        /// <summary>
        /// The current background. Every five levels, the background changes.
        /// </summary>
        public static Texture2D background
        {
            get
            {
                // Groups levels in blocks of five and wraps with modulo: level 12 gives 12 / 5 =
                // 2.4, floored to 2, the third image; level 37 gives 7 % 7 = 0, back to the first.
                // With an empty list the integer modulo by zero throws DivideByZeroException, and
                // a negative level gives a negative index that throws ArgumentOutOfRangeException.
                return backgrounds[(int)Math.Floor((double)Aardvark.GameObjects.currentLevel / 5.0f) % backgrounds.Count];
            }
        }
    }
}
