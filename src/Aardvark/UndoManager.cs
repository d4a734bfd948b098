/*
 * Keeps a static history of single brick edits; each undo pops the newest entry, restores that
 * brick's color and the board's tested flag, and plays a sound.
 */
using System.Collections.Generic;
using System.Linq;

namespace Aardvark
{
    public static class UndoManager
    {
        private static List<Undo> undos = new List<Undo>();

        public static void AddUndo(int x, int y, int colorValue, bool wasTested, bool unsavedLevel)
        {
            undos.Add(new Undo(x, y, colorValue, wasTested, unsavedLevel));

            // keep at most 99 undos so the history can't grow without limit
            if (undos.Count > 99)
            {
                // Index 0 is the oldest edit, so the hundredth add discards the first one.
                undos.RemoveAt(0);
            }
        }

        public static bool UndoEdit(bool unsavedLevel)
        {
            if (undos.Count > 0)
            {
                Undo u = undos.Last();

                if (u != null)
                {
                    undos.Remove(u);
                    GameObjects.board.bricks[u.x, u.y] = u.colorValue;
                    GameObjects.board.tested = u.wasTested;
                    Resources.Audio.Play(SoundEffects.undo);
                    // The unsaved flag stored with the edit replaces the caller's value.
                    return u.unsavedLevel;
                }

                Resources.Audio.Play(SoundEffects.error);
            }

            // With an empty history the caller's flag comes back unchanged.
            return unsavedLevel;
        }
    }
}
