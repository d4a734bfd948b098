/*
 * Stores one level as a grid of brick codes with a name and a tested flag, and converts it to and
 * from SerialBoard, whose list of int rows is the serializable form. SerialBoard(Board) writes one
 * array per grid row, top row first. populateBricksFromSerialBoard reads the rows back in that
 * order, so a round trip restores every cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Utility;

namespace Aardvark
{
    public class Board //Aardvark levels
    {
        public bool tested = false;
        public int[,] bricks = new int[Levels.gridWidth, Levels.gridHeight];
        public String name = "Unnamed Level";


        public Board()
        {
            GameTasks.InitializeBoard(this);
        }

        /// <summary>
        /// Spans from the draw position of cell (0, 0); the last two arguments are the draw
        /// positions of column gridWidth-2 and row gridHeight-2.
        /// </summary>
        public Rectangle boardtangle
        {
            get
            {
                return Resources.Textures.DrawingRectangle(
                    GameTasks.GetBoardDrawX(0), GameTasks.GetBoardDrawY(0),
                    GameTasks.GetBoardDrawX(Levels.gridWidth - 2), GameTasks.GetBoardDrawY(Levels.gridHeight - 2)
                );
            }
        }

        public void populateBricksFromSerialBoard(SerialBoard serialBoard)
        {
            // Resetting first means that cells the serial rows don't reach keep their initialized
            // values.
            GameTasks.InitializeBoard(this);


            name = serialBoard.name;
            tested = serialBoard.tested;

            int y = 0;
            int x;
            foreach (int[] row in serialBoard.bricks)
            {
                for(x = 0; x <= row.GetUpperBound(0); x++)
                {
                    // Column 15 and row 11 are hard limits here. A value beyond them resets the
                    // whole grid and ends that row, but later rows are still copied.
                    if (x <= 15 && y <= 11)
                    {
                        bricks[x, y] = row[x];
                    }
                    else
                    {
                        GameTasks.InitializeBoard(this);
                        break;
                    }
                }
                y++;
            }
        }
    }


    [Serializable()]
    public class SerialBoard
    {
        public bool tested = false;
        public String name = "Unnamed Level";
        public List<int[]> bricks = new List<int[]>();

        public SerialBoard()
        {
        }

        public SerialBoard(Board board)
        {
            name = board.name;
            tested = board.tested;

            foreach (int y in Enumerable.Range(0, Levels.gridHeight))
            {
                int[] row = new int[Levels.gridWidth];

                foreach (int x in Enumerable.Range(0, Levels.gridWidth))
                {
                    row[x] = board.bricks[x, y];
                }

                bricks.Add(row);
            }
        }
    }
}
