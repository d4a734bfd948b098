using System.Xml.Serialization;

namespace Aardvark {
	public class Undo {
		public int x;
		public int y;
		public int colorValue = -1;
		public bool wasTested;
		public bool unsavedLevel;

		/// <summary>
		/// Both the position and the tested and unsaved flags are kept, so undoing a change can
		/// restore the level's saved state too.
		/// </summary>
		public Undo(int x, int y, int colorValue, bool wasTested, bool unsavedLevel) {
			//had to specify the x & y to fix a bug where x&y wouldn't always get initialized correctly
			this.x = x;
			this.y = y;
			this.colorValue = colorValue;
			this.wasTested = wasTested;
			this.unsavedLevel = unsavedLevel;
		}
	}
}
