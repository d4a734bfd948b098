using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Aardvark
{
    /// <summary>
    /// The levels of the game being played, kept as SerialBoards so that every GetBoard hands out
    /// a whole, unbroken board.
    /// </summary>
    public static class Levels
    {
        public const int gridWidth = 16;
        public const int gridHeight = 12;

        /// <summary>
        /// How many arcade levels ship with the game, under Content/Levels.
        /// </summary>
        public const int ARCADE_LEVEL_COUNT = 10;

        static List<SerialBoard> boards = new List<SerialBoard>();

        public static int Count
        {
            get { return boards.Count; }
        }

        /// <summary>
        /// A new Board built from the stored level.
        /// </summary>
        public static Board GetBoard(int levelNumber)
        {
            Board board = new Board();
            board.populateBricksFromSerialBoard(boards[levelNumber]);
            return board;
        }

        public static void AddBoard(SerialBoard serialBoard)
        {
            boards.Add(serialBoard);
        }

        public static void ClearBoards()
        {
            boards.Clear();
        }

        /// <summary>
        /// Replaces the levels with the arcade levels, arcade-0.xml to arcade-9.xml.
        /// </summary>
        public static void LoadArcadeBoards()
        {
            ClearBoards();
            XmlSerializer xmlSer = new XmlSerializer(typeof(SerialBoard));
            for (int levelNumber = 0; levelNumber < ARCADE_LEVEL_COUNT; levelNumber++)
            {
                using (Stream stream = TitleContainer.OpenStream(string.Format("Content/Levels/arcade-{0}.xml", levelNumber)))
                {
                    AddBoard((SerialBoard)xmlSer.Deserialize(stream));
                }
            }
        }
    }
}
