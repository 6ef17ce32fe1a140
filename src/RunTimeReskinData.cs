/*
 * Shared, process-wide optional colours for the game's screens, buttons and card backs; each
 * starts null, and the tests set all of them back to null before each run.
 */
using UnityEngine;

public static class RunTimeReskinData
{
    public static Color? MemmoryGameColor;
    public static Color? EasyBtnColor;
    public static Color? MediumBtnColor;
    public static Color? HardBtnColor;
    public static Color? WonTextColor;
    public static Color? ScoringColor;
    public static Color? CardBackgroundColor;
    public static Color? Level6BackCardColor;
    public static Color? Level12BackCardColor;
    public static Color? Level20BackCardColor;
}
