/*
 * Holds one bonus entry: a value that is either a multiplier or a plain amount, with its label and
 * display text.
 */
namespace Aardvark
{
    public class BonusPoints
    {
        public string text = "";
        public string valueText = "";
        public bool multiplier;
        public int value;

        public BonusPoints(bool multiplier, int value, string text, string valueText)
        {
            this.multiplier = multiplier;
            this.value = value;
            this.text = text;
            this.valueText = valueText;
        }

    }
}
