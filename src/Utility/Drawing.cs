using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Microsoft.Xna.Framework.Audio;



namespace Utility {
	public static class Drawing {
		public static float CenterStringX(SpriteFont font, String text) {
			//returns the x position of the string to print if it was horizontally centered

			return SafeArea.centerX - (font.MeasureString(text) / 2).X;
		}

		public static Vector2 CenterString(SpriteFont font, String text) {
			//returns the position of the string to print if it was centered
			Vector2 textSize = font.MeasureString(text);
			// Subtracting half the text size puts the text's middle on the screen centre.
			return CenterOfScreen() - (textSize / 2.0f);
		}

		public static Vector2 CenterOfScreen() {
			//returns the center position of the screen
			Vector2 screenSize = new Vector2(SafeArea.fullScreen.Width, SafeArea.fullScreen.Height);
			return (screenSize / 2.0f);
		}

	}
}
